/*
 * Carries a query result between layers as one serializable object: a DataSet and its DataTable, a
 * scalar Value, free Data and Tag objects, paging numbers and error details. The DataSet and Table
 * properties keep each other in step lazily, Row and Value read from the first row of Table, and
 * PageCount is derived from RecNum and PageSize. Because the class is [Serializable], every stored
 * object, the Exception included, must itself be serializable for the whole to be written.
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
    public class PaginationData
    {
        private object m_data;
        private object m_tag;
        private DataSet m_dataSet = null;
        private DataTable m_table = null;
        private object m_value = null;
        /// <summary>
        /// -1 marks an unknown total; PageCount then returns 0.
        /// </summary>
        private int m_recNum = -1;
        private int m_pageIndex = 1;
        private int m_pageSize = 10;
        private string m_errMessage = null;
        private Exception m_exception = null;
        /// <summary>
        /// 缺省的构造
        /// </summary>
        public PaginationData()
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
                // A null DataSet, or one with no tables, leaves m_table untouched, so Table may
                // still return a table set earlier.
                if (m_dataSet != null && m_dataSet.Tables.Count > 0)
                {
                    m_table = m_dataSet.Tables[0];
                }
            }
            get
            {
                // A DataTable can belong to only one DataSet and Tables.Add throws for a table
                // already owned by another, so the table's own DataSet is reused first.
                if (m_dataSet == null && m_table != null && m_table.DataSet != null)
                {
                    m_dataSet = m_table.DataSet;
                }
                if (m_dataSet == null)
                {
                    // The new DataSet is cached, so after the first read this property never
                    // returns null and returns the same instance until it is set again.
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
                    // The fallback to the DataSet's first table is not stored, so a later change
                    // to m_dataSet shows on the next read.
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
                // Null when there is no table or it has no rows; otherwise the first row.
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
                // An explicit Value wins; only when it is null does the first cell of the first
                // row serve, and a DBNull cell yields null. Example: with no Value set and a first
                // cell of 42 the result is 42; after Value = "x" it is "x".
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
        /// 取得或设置数据库实际查询记录的总数
        /// </summary>
        [DataMember]
        public int RecNum
        {
            get
            {
                return m_recNum;
            }
            set
            {
                m_recNum = value;
            }
        }

        /// <summary>
        /// 从数据库中分页取数据的时候,取得或设置当前数据分页集的索引号
        /// </summary>
        [DataMember]
        public int PageIndex
        {
            get
            {
                return m_pageIndex;
            }
            set
            {
                m_pageIndex = value;
            }
        }

        /// <summary>
        /// 从数据库中分页取数据的时候,取得或设置当前数据分页集的长度
        /// </summary>
        [DataMember]
        public int PageSize
        {
            get
            {
                return m_pageSize;
            }
            set
            {
                m_pageSize = value;
            }
        }

        /// <summary>
        /// 取得使用PageSize来分页的总分页数量
        /// </summary>
        [DataMember]
        public int PageCount
        {
            get
            {
                if (m_recNum >= 0)
                {
                    // Ceiling of RecNum / PageSize found by comparing the integer and floating
                    // quotients: RecNum 25 with PageSize 10 gives 2 against 2.5, so 3 pages;
                    // RecNum 20 gives 2 against 2.0, so 2; RecNum 0 gives 0. A PageSize of 0
                    // throws DivideByZeroException here.
                    if (m_recNum / m_pageSize == (m_recNum + 0.0) / PageSize)
                    {
                        return m_recNum / m_pageSize;
                    }
                    else
                    {
                        return m_recNum / m_pageSize + 1;
                    }
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// 错误消息
        /// </summary>
        [DataMember]
        public string ErrMessage
        {
            set
            {
                m_errMessage = value;
            }
            get
            {
                return m_errMessage;
            }
        }

        /// <summary>
        /// 异常对象
        /// </summary>
        [DataMember]
        public Exception Exception
        {
            set
            {
                m_exception = value;
            }
            get
            {
                return m_exception;
            }
        }


    }
}
