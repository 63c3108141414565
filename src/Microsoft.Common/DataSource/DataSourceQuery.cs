/*
 * Carries the parts of a data-source query: the caller, a service proxy, the query entity, a
 * method name and the related search fields. The class is marked Serializable and holds only plain
 * fields with get/set properties. For binary serialization to succeed, whatever objects are placed
 * in Proxy and Query must be serializable too, since they are stored as fields.
 */
using System;

namespace Microsoft.Common.DataSource
{
    /// <summary>
    /// 数据源查询通用类。
    /// </summary>
    [Serializable]
    public class DataSourceQuery
    {
        private string m_caller;
        /// <summary>
        /// Typed as object, so any proxy instance fits. Callers must cast it back to the type they
        /// expect.
        /// </summary>
        private object m_proxy;
        private object m_query;
        /// <summary>
        /// Backing field for Method. It holds a method name as a string, and nothing here checks
        /// it.
        /// </summary>
        private string method;
        private string m_searchFields;

        /// <summary>
        /// 构造函数。
        /// </summary>
        public DataSourceQuery() { }

        /// <summary>
        /// 获取或设置访问数据的调用者。
        /// </summary>
        public string Caller
        {
            get { return m_caller; }
            set { m_caller = value; }
        }

        /// <summary>
        /// 获取或设置服务代理。
        /// </summary>
        public object Proxy
        {
            get { return m_proxy; }
            set { m_proxy = value; }
        }

        /// <summary>
        /// 获取或设置数据源查询实体。
        /// </summary>
        public object Query
        {
            get { return m_query; }
            set { m_query = value; }
        }

        /// <summary>
        /// 获取或设置数据源查询方法。
        /// </summary>
        public string Method
        {
            get { return method; }
            set { method = value; }
        }

        /// <summary>
        /// 查询中的关联字段。
        /// </summary>
        public string SearchFields
        {
            get { return m_searchFields; }
            set { m_searchFields = value; }
        }    
    }
}
