/*
 * Carries one page of query results together with the paging numbers (record total, page index
 * starting at 1 by default, page size) and an error message, for transport through DataContract
 * serialization. PageCount is recomputed from RecNum and PageSize on every read rather than
 * stored.
 */
using System;
using System.Runtime.Serialization;

namespace Microsoft.Common
{
    /// <summary>
    /// 分页数据实体
    /// </summary>
    /// <typeparam name="M"></typeparam>
    [DataContract]
    public class PaginationResult<M>
    {
        private object m_tag;
        private M m_data = default(M);
        /// <summary>
        /// The value -1 marks the record total as not yet known, and PageCount reports 0 while it
        /// is negative.
        /// </summary>
        private Int32 m_recNum = -1;
        private Int32 m_pageIndex = 1;
        private Int32 m_pageSize = 10;
        private String m_errMessage = null;
        private Exception m_exception = null;

        public PaginationResult() { }

        public PaginationResult(Int32 _pageIndex, Int32 _pageSize)
        {
            this.PageIndex = _pageIndex;
            this.PageSize = _pageSize;
        }

        [DataMember]
        public M Data
        {
            get { return m_data; }

            set
            {
                m_data = value;
            }
        }

        [DataMember]
        public object Tag
        {
            get { return m_tag; }

            set
            {
                m_tag = value;
            }
        }

        [DataMember]
        public Int32 RecNum
        {
            get { return m_recNum; }

            set
            {
                m_recNum = value;
            }
        }

        [DataMember]
        public Int32 PageIndex
        {
            get { return m_pageIndex; }

            set
            {
                m_pageIndex = value;
            }
        }

        [DataMember]
        public Int32 PageSize
        {
            get { return m_pageSize; }

            set
            {
                m_pageSize = value;
            }
        }
        [DataMember]
        public Int32 PageCount
        {
            get
            {
                if (m_recNum < 0)
                {
                    return 0;
                }
                // Rounds up by comparing the integer quotient with the exact quotient. For
                // example, 25 records at 10 per page gives 2 against 2.5, so 3 pages, while 20
                // records gives 2 against 2.0, so 2 pages. A page size of 0 throws
                // DivideByZeroException.
                if (m_recNum / m_pageSize == (m_recNum + 0.0) / this.PageSize)
                    return m_recNum / m_pageSize;
                return m_recNum / m_pageSize + 1;
            }
            // The empty setter lets the serializer assign the member on deserialization while the
            // value stays computed.
            set { }

        }
        [DataMember]
        public String ErrMessage
        {
            get { return m_errMessage; }

            set
            {
                m_errMessage = value;
            }
        }


        /// <summary>
        /// This property is not marked DataMember, so it is left out of serialization and only
        /// ErrMessage travels.
        /// </summary>
        public Exception Exception
        {
            get { return m_exception; }

            set
            {
                m_exception = value;
            }
        }
    }
}
