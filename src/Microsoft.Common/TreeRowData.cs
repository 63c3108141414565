/*
 * Carries one node of a tree list as strings plus an integer order, and keeps the row or object
 * the node came from in Source. The class has no logic. Id and ParentId link the nodes, so a
 * consumer rebuilds the hierarchy by matching each ParentId to another node's Id. Because it is
 * marked [Serializable], binary serialization writes every field, Source included, and then needs
 * whatever Source holds to be serializable as well.
 */
using System;

namespace Microsoft.Common
{
    /// <summary>
    /// 树列表的节点数据(由数据行或实体对象转换而来)
    /// </summary>
    [Serializable]
    public class TreeRowData
    {
        private string _Type;
        /// <summary>
        /// 类型
        /// </summary>
        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
        private string _Id;
        /// <summary>
        /// 节点编号
        /// </summary>
        public string Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        private string _Text;
        /// <summary>
        /// 显示的文字
        /// </summary>
        public string Text
        {
            get { return _Text; }
            set { _Text = value; }
        }
        private string _ParentId;
        /// <summary>
        /// 父节点编号
        /// </summary>
        public string ParentId
        {
            get { return _ParentId; }
            set { _ParentId = value; }
        }
        private string _Tip;
        /// <summary>
        /// 提示信息
        /// </summary>
        public string Tip
        {
            get { return _Tip; }
            set { _Tip = value; }
        }
        /// <summary>
        /// An int, unlike the other members, so it defaults to 0 when never set.
        /// </summary>
        private int _Idx;
        /// <summary>
        /// 节点排序号
        /// </summary>
        public int Idx
        {
            get { return _Idx; }
            set { _Idx = value; }
        }
        /// <summary>
        /// Kept as text rather than a bool. Converters write values such as "True" or "False", so
        /// compare it as a string.
        /// </summary>
        private string _IsFolder;
        /// <summary>
        /// 是否有子层(文件夹)
        /// </summary>
        public string IsFolder
        {
            get { return _IsFolder; }
            set { _IsFolder = value; }
        }
        private string _Checked;
        /// <summary>
        /// 是否勾选
        /// </summary>
        public string Checked
        {
            get { return _Checked; }
            set { _Checked = value; }
        }
        private string _IconExpanded;
        /// <summary>
        /// 展开时显示的图标
        /// </summary>
        public string IconExpanded
        {
            get { return _IconExpanded; }
            set { _IconExpanded = value; }
        }
        private string _IconCollapsed;
        /// <summary>
        /// 收合时显示的图标
        /// </summary>
        public string IconCollapsed
        {
            get { return _IconCollapsed; }
            set { _IconCollapsed = value; }
        }
        /// <summary>
        /// The codes are strings, so compare against "-1", "0", "1" or "2" and not against numbers.
        /// </summary>
        private string _Status;
        /// <summary>
        /// 状态码(-1:待删除,0:单纯的资料,1:单选,2:多选)
        /// </summary>
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }
        /// <summary>
        /// Typed as object so that either the entity made from a data row or the original entity
        /// fits. A converter can also leave it null when the source is not wanted.
        /// </summary>
        private object _Source;
        /// <summary>
        /// 来源资料(数据行转换成的实体或来源实体)
        /// </summary>
        public object Source
        {
            get { return _Source; }
            set { _Source = value; }
        }
    }
}
