/*
 * Carries a database result as one serializable object: a DataSet with its first DataTable, a
 * scalar Value, a Data object, a Tag, and an error key and message. DataSet and Table keep each
 * other in step lazily, Row and Value read from the first row of Table, and Data falls back to
 * Table when nothing else was stored.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Data;

namespace Microsoft.Common
{
    /// <summary>
    /// 数据库保存得数据,把他序列化后像,数据库保存得结果数据
    /// 包含了DataTable,DataSet,以及关联的数据主Key
    /// 还有其它的数据不属于主体的数据
    /// </summary>
    [Serializable()]
    public class SQLData
    {
        private object m_data;
        private object m_tag;
        private DataSet m_dataSet = null;
        private DataTable m_table = null;
        private object m_value = null;
        private string m_errKey = null;
        private string m_errMessage = null;

        /// <summary>
        /// 缺省的构造函数
        /// </summary>
        public SQLData()
        {
        }
        /// <summary>
        /// 当前数据包含的DataSet
        /// </summary>
        [DataMember]
        public DataSet DataSet
        {
            set
            {
                m_dataSet = value;
                // Only a DataSet with at least one table replaces m_table; assigning null keeps
                // the previous table.
                if (m_dataSet != null && m_dataSet.Tables.Count > 0)
                {
                    m_table = m_dataSet.Tables[0];
                }
            }
            get
            {
                // Reuse the table's own DataSet, because Tables.Add throws for a table already
                // owned by another DataSet; a created DataSet is cached so later reads return the
                // same instance.
                if (m_dataSet == null && m_table != null && m_table.DataSet != null)
                {
                    m_dataSet = m_table.DataSet;
                }
                if (m_dataSet == null)
                {
                    m_dataSet = new DataSet();
                    if (m_table != null)
                    {
                        m_dataSet.Tables.Add(m_table);
                    }
                }
                return m_dataSet;
            }
        }
        /// <summary>
        /// 当前数据中包含的DataTable
        /// </summary>
        [DataMember]
        public DataTable Table
        {
            get
            {
                if (m_table == null)
                {
                    // The first table of m_dataSet is returned without being stored in m_table.
                    if (m_dataSet != null && m_dataSet.Tables.Count > 0)
                    {
                        return m_dataSet.Tables[0];
                    }
                }
                return m_table;
            }
            set
            {
                m_table = value;
            }
        }

        /// <summary>
        /// 保存的数据记录
        /// </summary>
        [DataMember]
        public DataRow Row
        {
            get
            {
                if (this.Table != null && this.Table.Rows.Count > 0)
                {
                    return this.Table.Rows[0];
                }
                return null;
            }
        }
        /// <summary>
        /// 当前数据中心Value,它是以DbContent得时候,用于保存Content的值
        /// 如果没有Content的值Value将返回DataTable中第一个记录中得Value,若树据中也没Value,什么将返回null
        /// </summary>
        [DataMember]
        public object Value
        {
            get
            {
                // Explicit Value first; otherwise the first cell of the first row, unless it is
                // DBNull, in which case null results.
                if (m_value == null && this.Table != null && this.Table.Rows.Count > 0 && this.Table.Rows[0][0] != DBNull.Value)
                {
                    return this.Table.Rows[0][0];
                }
                else
                {

                    return m_value;
                }

            }
            set
            {
                m_value = value;
            }
        }

        /// <summary>
        /// SQLData中主保存得数据
        /// </summary>
        [DataMember]
        public object Data
        {
            set
            {
                m_data = value;
            }
            get
            {
                // With no Data set, Data returns Table, which may itself be null; setting Data
                // overrides this.
                if (m_data == null)
                {
                    return this.Table;
                }

                return m_data;
            }
        }

        /// <summary>
        /// 标签:可以用于设置给两个层用于交换或保存一些标记
        /// </summary>
        [DataMember]
        public object Tag
        {
            set
            {
                m_tag = value;
            }
            get
            {
                return m_tag;
            }
        }
        /// <summary>
        /// 错误Key
        /// </summary>
        [DataMember]
        public string ErrKey
        {
            get
            {
                return m_errKey;
            }
            set
            {
                m_errKey = value;
            }
        }
        /// <summary>
        /// 错误消息
        /// </summary>
        [DataMember]
        public string ErrMessage
        {
            get
            {
                return m_errMessage;
            }
            set
            {
                m_errMessage = value;
            }
        }

    }
}
