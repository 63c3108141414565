/*
 * Holds one message's source, type, caption, content and related data as plain get/set properties.
 * It matches ErrorData without the exception text and the exit flag, and it has no logic of its
 * own.
 */
using System;

namespace Microsoft.Common.Delegates
{
    /// <summary>
    /// 消息对象。
    /// </summary>
    public class MessageData
    {
        private string m_source, m_type, m_caption, m_content;
        /// <summary>
        /// Typed as object, so any payload can travel with the message. Receivers cast it to what
        /// they expect.
        /// </summary>
        private object m_data;

        /// <summary>
        /// 获取或设置消息来源。
        /// </summary>
        public string Source
        {
            get { return m_source; }
            set { m_source = value; }
        }

        /// <summary>
        /// 获取或设置消息类型。
        /// </summary>
        public string Type
        {
            get { return m_type; }
            set { m_type = value; }
        }

        /// <summary>
        /// 获取或设置消息标题。
        /// </summary>
        public string Caption
        {
            get { return m_caption; }
            set { m_caption = value; }
        }

        /// <summary>
        /// 获取或设置消息内容。
        /// </summary>
        public string Content
        {
            get { return m_content; }
            set { m_content = value; }
        }

        /// <summary>
        /// 获取或设置消息关联数据。
        /// </summary>
        public object Data
        {
            get { return m_data; }
            set { m_data = value; }
        }
    }
}
