/*
 * Holds summary facts about a document (its attachments, whether it is signed and its page count).
 * Code outside can only read them, while code in the same assembly fills them through the internal
 * setters.
 */
using System.Collections.Generic;

using quateza.Sdk.Signing.Common.Verification;

#pragma warning disable 1591
namespace quateza.Sdk.Signing.Adobe
{
    public class DocumentInformation
    {
        /// <summary>
        /// Null until SetAttachments is called. The setter stores the caller's list reference, so
        /// later changes to that list show through Attachments.
        /// </summary>
        private List<AttachmentData> m_Attachments;
        public List<AttachmentData> Attachments
        {
            get { return m_Attachments; }
        }

        internal void SetAttachments(List<AttachmentData> attachments)
        {
            m_Attachments = attachments;
        }

        private bool m_IsSigned;
        public bool IsSigned
        {
            get { return this.m_IsSigned; }
        }

        internal void SetIsSigned(bool isSigned)
        {
            this.m_IsSigned = isSigned;
        }

        private int m_PageCount;
        public int PageCount
        {
            get { return this.m_PageCount; }
        }

        internal void SetPageCount(int pageCount)
        {
            this.m_PageCount = pageCount;
        }

    }
}
#pragma warning restore 1591
