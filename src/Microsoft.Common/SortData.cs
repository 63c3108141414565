/*
 * Holds one sort criterion for a database field: the column name, a display caption, a descending
 * flag and a priority code kept as text. It has no behaviour of its own and only carries these
 * values.
 */
namespace Microsoft.Common
{
    /// <summary>
    /// 数据库字段排序
    /// </summary>
    public class SortData
    {
        private string _FieldName;
        /// <summary>
        /// 数据库字段
        /// </summary>
        public string FieldName
        {
            get { return _FieldName; }
            set { _FieldName = value; }
        }
        private string _FieldCaption;
        /// <summary>
        /// 数据库字段中文名称
        /// </summary>
        public string FieldCaption
        {
            get { return _FieldCaption; }
            set { _FieldCaption = value; }
        }
        /// <summary>
        /// Defaults to false, i.e. ascending.
        /// </summary>
        private bool _IsDesc;
        /// <summary>
        /// 是否降序
        /// </summary>
        public bool IsDesc
        {
            get { return _IsDesc; }
            set { _IsDesc = value; }
        }
        private string _OrderIndex;
        /// <summary>
        /// 优先级号(如:00,01,02,11…,语序为 00>01>02>11…)
        /// </summary>
        public string OrderIndex
        {
            get { return _OrderIndex; }
            set { _OrderIndex = value; }
        }
    }


}
