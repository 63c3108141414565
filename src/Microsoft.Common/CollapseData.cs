/*
 * Holds the settings for collapsing values from child objects into a property of their parent
 * object. It has no logic: each member is a plain get/set over a private field with no validation
 * or defaults, so anything unset stays null. CollapseList lets one setting carry further settings
 * of the same type, which forms a tree. MappingList pairs keys with MappingData entries, and each
 * entry gives a target type and a mapping string.
 */
using System;
using System.Collections.Generic;

namespace Microsoft.Common
{
    /// <summary>
    /// 父对象合并操作设置对象
    /// </summary>
    public class CollapseData
    {
        /// <summary>
        /// 父对象属性或项名称
        /// </summary>
        private string m_propertyName, m_mappingOptionField, m_mapping, m_emptyField, m_emptyValue;
        /// <summary>
        /// The type of the parent property. It is kept only for callers to read back, and nothing
        /// here checks it against PropertyName.
        /// </summary>
        private Type m_propertyType;
        /// <summary>
        /// A comma-separated list of child field names, kept as one raw string. Splitting it on ","
        /// is left to whoever reads it.
        /// </summary>
        private string m_fields;
        /// <summary>
        /// Null until a caller assigns a dictionary, because no instance is created here. Readers
        /// must check for null before looking up keys.
        /// </summary>
        private Dictionary<string, MappingData> m_mappingList;
        /// <summary>
        /// Nested settings of the same type. Null until assigned, and an empty list is not created
        /// by default.
        /// </summary>
        private List<CollapseData> m_collapseList;

        /// <summary>
        /// 父对象属性或项名称。
        /// </summary>
        public string PropertyName
        {
            get { return m_propertyName; }
            set { m_propertyName = value; }
        }
        /// <summary>
        /// 父对象属性或项的类型。
        /// </summary>
        public Type PropertyType
        {
            get { return m_propertyType; }
            set { m_propertyType = value; }
        }
        /// <summary>
        /// 子对象属性或项以“,”号分割，
        /// 当其中的一个或多个属性时就将其转换为父对象的相应值。
        /// 如果为null则默认将所有属性转换为父对象的相应值。
        /// </summary>
        public string Fields
        {
            get { return m_fields; }
            set { m_fields = value; }
        }
        /// <summary>
        /// 基于映射的合并操作，当子对象的该属性值与MappingList中 Key相同时设置父的相关属性为相应的值，
        /// 为null时做为相等操作
        /// </summary>
        public string MappingOptionField
        {
            get { return m_mappingOptionField; }
            set { m_mappingOptionField = value; }
        }
        /// <summary>
        /// 子对象属性当相应的Key等于该对象的时候进行父对象的相应属性的操作
        /// </summary>
        public string Mapping
        {
            get { return m_mapping; }
            set { m_mapping = value; }
        }
        /// <summary>
        /// 基于映射的合并关系
        /// </summary>
        public Dictionary<string, MappingData> MappingList
        {
            get { return m_mappingList; }
            set { m_mappingList = value; }
        }
        /// <summary>
        /// 判断子对象属性是否为null或者（int,long,float,decimal)的0，
        /// 如果为null则该子对象的父对象被设置为null同时将情况归零操作取消
        /// 不为空则做以下判断，
        /// 当子对象为数组时以第一个属性作为判断依据
        /// </summary>
        public string EmptyField
        {
            get { return m_emptyField; }
            set { m_emptyField = value; }
        }
        /// <summary>
        /// 当子对象的EmptyField属性与以下值不同的时候对将父对象的相应属性的归零操作取消。
        /// </summary>
        public string EmptyValue
        {
            get { return m_emptyValue; }
            set { m_emptyValue = value; }
        }
        /// <summary>
        /// Exposes the nested collapse settings, so a reader that walks the tree must stop on null
        /// as well as on an empty list.
        /// </summary>
        public List<CollapseData> CollapseList
        {
            get { return m_collapseList; }
            set { m_collapseList = value; }
        }



    }
    /// <summary>
    /// 合并数据状态值
    /// </summary>
    public class MappingData
    {
        /// <summary>
        /// Each MappingData is the value in CollapseData.MappingList for one key. It holds the type
        /// and the mapping string that go with that key.
        /// </summary>
        private Type m_propertyType;
        private string m_mapping;

        public Type PropertyType
        {
            get { return m_propertyType; }
            set { m_propertyType = value; }
        }
        public string Mapping
        {
            get { return m_mapping; }
            set { m_mapping = value; }
        }
    }
}
