/*
 * Describes an error as a set of text parts (source, type, caption, content and exception text),
 * plus related data and an exit flag. Every member is a plain get/set with no logic. Exception is
 * stored as a string, not as an exception object, so any stack trace or inner exception must be
 * flattened into text before it is assigned.
 */
using System;

namespace Microsoft.Common.Delegates
{
    /// <summary>
    /// 错误对象。
    /// </summary>
    public class ErrorData
    {
        private string m_source, m_type, m_caption, m_content, m_exception;
        private object m_data;
        /// <summary>
        /// Defaults to false, so an ErrorData built without setting IsExit reads as not requesting
        /// exit.
        /// </summary>
        private bool m_isExit;

        /// <summary>
        /// 获取或设置错误来源。
        /// </summary>
        public string Source
        {
            get { return m_source; }
            set { m_source = value; }
        }

        /// <summary>
        /// 获取或设置错误类型。
        /// </summary>
        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// 获取或设置错误标题。
        /// </summary>
        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value; }
        }

        /// <summary>
        /// 获取或设置错误内容。
        /// </summary>
        public string Content
        {
            get { return m_content; }
            set { m_content = value; }
        }

        /// <summary>
        /// 获取或设置异常。
        /// </summary>
        public string Exception
        {
            get { return m_exception; }
            set { m_exception = value; }
        }

        /// <summary>
        /// 获取或设置关联数据。
        /// </summary>
        public object Data
        {
            get { return m_data; }
            set { m_data = value; }
        }

        /// <summary>
        /// A flag carried with the error. How it is acted on is decided by whoever handles the
        /// ErrorData.
        /// </summary>
        public bool IsExit
        {
            get { return m_isExit; }
            set { m_isExit = value; }
        }
    }
}
