/*
 * Holds one item's text, value, data type, checked state and an arbitrary tag as plain properties
 * with no logic. Checked is a string rather than a bool, so the values it accepts are up to
 * callers.
 */
namespace Microsoft.Common.ShareModel
{
    public class ComItemData
    {
        private string m_text, m_value, m_dataType, m_checked;
        private object m_tag;

        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public string Value
        {
            get { return m_value; }
            set { m_value = value; }
        }

        public string DataType
        {
            get { return m_dataType; }
            set { m_dataType = value; }
        }

        public string Checked
        {
            get { return m_checked; }
            set { m_checked = value; }
        }

        /// <summary>
        /// Typed as object so any extra data can ride along with the item. Readers cast it to what
        /// they expect.
        /// </summary>
        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }
    }
}
