/*
 * Pairs a SQL WHERE clause string with the list of DbParameter values it uses. Both are plain
 * read/write properties over private fields, with no validation or SQL building.
 */
using System.Collections.Generic;
using System.Data.Common;

namespace Microsoft.Common
{
    /// <summary>
    /// 查询单条数据所需要的数据帮助你的数据库操作
    /// 可以查询出一行的一个数据
    /// 或查询一行的数据
    /// </summary>
    public class SQLFilterData
    {
        /// <summary>
        /// Stays null until Where is assigned.
        /// </summary>
        private string m_where = null;
        /// <summary>
        /// Starts as an empty list, so callers can Add parameters without assigning one first.
        /// </summary>
        private List<DbParameter> m_parameters = new List<DbParameter>();
        /// <summary>
        /// 缺省的构造函数
        /// </summary>
        public SQLFilterData()
        {

        }
        /// <summary>
        /// Where语言
        /// </summary>
        public string Where
        {
            set
            {
                m_where = value;
            }
            get
            {
                return m_where;
            }
        }
        /// <summary>
        /// 参数组
        /// </summary>
        public List<DbParameter> Parameters
        {
            get
            {
                return m_parameters;
            }
            set
            {
                // Replaces the whole list reference; null is accepted as given.
                m_parameters = value;
            }
        }
    }
}
