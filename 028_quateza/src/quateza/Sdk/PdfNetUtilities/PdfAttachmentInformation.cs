/*
 * Carries an attachment's name, raw bytes and description as plain settable values, with no checks
 * on any of them.
 */
namespace quateza.Sdk.PdfNetUtilities
{
	public class PdfAttachmentInformation
	{
		private string m_Name;
		private byte[] m_Data;
		private string m_Description;

		public string Name { get { return m_Name; } set { m_Name = value; } }

		public byte[] Data { get { return m_Data; } set { m_Data = value; } }

		public string Description { get { return m_Description; } set { m_Description = value; } }
	}
}
