/*
 * Plain data carriers for summaries. SummaryEntityData holds a comma-joined display text, a
 * comma-joined value string and the object both were built from. SummaryExpressionInfo holds one
 * parsed filter condition, its field name and value, together with whether parsing succeeded.
 * Neither class has any logic, so whatever fills them decides the format.
 */
namespace Microsoft.Common
{
    /// <summary>
    /// 列表或表格的汇总数据(显示文本与值各以逗号相连)
    /// </summary>
    public class SummaryEntityData
    {
        private string _Text;
        /// <summary>
        /// 汇总的显示文本
        /// </summary>
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
        private string _Value;
        /// <summary>
        /// 汇总的值
        /// </summary>
        public string Value
        {
            get { return _Value; }
            set { _Value = value; }
        }
        /// <summary>
        /// Typed as object so that the summarised list or table can be kept as it is. The tests
        /// store both kinds here.
        /// </summary>
        private object _Source;
        /// <summary>
        /// 来源数据
        /// </summary>
        public object Source
        {
            get { return _Source; }
            set { _Source = value; }
        }
    }

    /// <summary>
    /// 属性合计公式的信息(如 deptTypeExts[type='1'] 中的 type 与 1)
    /// </summary>
    public class SummaryExpressionInfo
    {
        /// <summary>
        /// Defaults to false, so a new instance counts as invalid until whatever parsed the formula
        /// sets it.
        /// </summary>
        private bool _IsValidate;
        /// <summary>
        /// 是否是有效的公式
        /// </summary>
        public bool IsValidate
        {
            get { return _IsValidate; }
            set { _IsValidate = value; }
        }
        private string _FieldName;
        /// <summary>
        /// 条件的字段名称
        /// </summary>
        public string FieldName
        {
            get { return _FieldName; }
            set { _FieldName = value; }
        }
        private string _FieldValue;
        /// <summary>
        /// 条件的字段值
        /// </summary>
        public string FieldValue
        {
            get { return _FieldValue; }
            set { _FieldValue = value; }
        }
    }
}
