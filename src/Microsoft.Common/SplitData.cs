/*
 * Holds three DataTable references for rows to insert, update and delete, each behind a plain
 * get/set property with no checks.
 */
using System.Data;

/// <summary>
/// 定义分割数据的结构
/// </summary>
namespace Microsoft.Common
{
    /// <summary>
    /// 定义分割数据的结构
    /// </summary>
    public class SplitData
    {
        #region 属性
        /// <summary>
        /// The three backing fields start as null, and nothing here fills or links the tables.
        /// </summary>
        DataTable _insertTable;
        /// <summary>
        /// 需要插入的DataTable对象
        /// </summary>
        public DataTable InsertTable
        {
            get { return _insertTable; }
            set { _insertTable = value; }
        }
        DataTable _updateTable;
        /// <summary>
        /// 需要更新的DataTable对象
        /// </summary>
        public DataTable UpdateTable
        {
            get { return _updateTable; }
            set { _updateTable = value; }
        }
        DataTable _deleteTable;
        /// <summary>
        /// 需要删除的DataTable对象
        /// </summary>
        public DataTable DeleteTable
        {
            get { return _deleteTable; }
            set { _deleteTable = value; }
        }
        #endregion
    }
}
