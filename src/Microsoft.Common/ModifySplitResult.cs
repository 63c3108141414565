using System;
using System.Collections.Generic;

namespace Microsoft.Common
{
    /// <summary>
    /// 按编辑状态拆分后的数据:新增、修改、删除三个列表
    /// </summary>
    /// <typeparam name="T">数据类型</typeparam>
    public class ModifySplitResult<T>
    {
        /// <summary>
        /// Each list starts empty rather than null, so callers can add to or loop over NewList,
        /// UpdateList and DeleteList without a null check.
        /// </summary>
        private List<T> _NewList = new List<T>();
        /// <summary>
        /// 需要新增的数据
        /// </summary>
        public List<T> NewList
        {
            get { return _NewList; }
            // The setter replaces the list outright and accepts null, after which readers of the
            // property get null instead of an empty list.
            set { _NewList = value; }
        }
        private List<T> _UpdateList = new List<T>();
        /// <summary>
        /// 需要修改的数据
        /// </summary>
        public List<T> UpdateList
        {
            get { return _UpdateList; }
            set { _UpdateList = value; }
        }
        private List<T> _DeleteList = new List<T>();
        /// <summary>
        /// 需要删除的数据
        /// </summary>
        public List<T> DeleteList
        {
            get { return _DeleteList; }
            set { _DeleteList = value; }
        }
    }

    /// <summary>
    /// 两个数据的差异比较方法
    /// </summary>
    /// <param name="_initData">初始数据</param>
    /// <param name="_srcData">编辑后的数据</param>
    /// <param name="_exFields">比较时排除的列</param>
    /// <returns>两个数据不同时返回true</returns>
    public delegate bool EntityCompareDelegate<T>(T _initData, T _srcData, String _exFields);

    /// <summary>
    /// 标记在属性上,比较对象时不比较该属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class NotCompareAttribute : Attribute
    {
    }
}
