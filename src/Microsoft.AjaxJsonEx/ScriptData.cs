using System;
using System.Web.Script.Serialization;

namespace Microsoft.AjaxJsonEx
{
    /// <summary>
    /// JSON 文本数据,可反序列化为指定类型的对象(交由 JavaScriptSerializer 处理)
    /// </summary>
    public class ScriptData
    {
        private string m_json;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="_json">JSON 文本</param>
        public ScriptData(string _json)
        {
            m_json = _json;
        }

        /// <summary>
        /// 将 JSON 反序列化为指定类型的对象
        /// </summary>
        /// <param name="_type">对象类型</param>
        /// <param name="_isTypeHint">是否按 JSON 中的 "__type" 类型提示创建对象</param>
        /// <returns>该类型的对象</returns>
        public object GetObject(Type _type, bool _isTypeHint)
        {
            JavaScriptSerializer l_serializer = _isTypeHint ? new JavaScriptSerializer(new SimpleTypeResolver()) : new JavaScriptSerializer();
            return l_serializer.Deserialize(m_json, _type);
        }
    }
}
