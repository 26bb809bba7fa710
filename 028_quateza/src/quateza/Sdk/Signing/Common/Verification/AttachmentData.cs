using System;

namespace quateza.Sdk.Signing.Common.Verification
{
    /// <summary>
    /// Encapsulates information about a signed attachment in  signed Dcoument
    /// </summary>
    public class AttachmentData
    {
        private string mAttachmentId;
        /// <summary>
        /// Gets or sets the attachment id.
        /// </summary>
        public string AttachmentId
        {
            get { return mAttachmentId; }
            set { mAttachmentId = value; }
        }

        byte[] mData;
        /// <summary>
        /// Gets or sets the actual attachment data
        /// </summary>
        public byte[] Data
        {
            get { return mData; }
            set { mData = value; }
        }

        /// <summary>
        /// creates a new instance of AttachmentData
        /// </summary>
        /// <param name="data">actual attachmetn data</param>
        /// <param name="fileName">the file name as it was signed</param>
        /// <param name="description">user desc</param>
        public AttachmentData(byte[] data, string fileName, string description)
        {
            // Each instance gets a new random GUID, so two attachments with the same data and name
            // still differ. The default format gives 36 characters, 32 hex digits plus 4 hyphens.
            Guid temp = Guid.NewGuid();
            
            AttachmentId = temp.ToString();
            // The array is stored by reference, so later changes by the caller show through Data.
            Data = data;
            Description = description;
            FileName = fileName;
        }

        private string mDescription;
        /// <summary>
        /// Gets or sets the user description
        /// </summary>
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }

        private string mFileName;
        /// <summary>
        /// Gets or sets the file name
        /// </summary>
        public string FileName
        {
            get { return mFileName; }
            set { mFileName = value; }
        }
    }
}
