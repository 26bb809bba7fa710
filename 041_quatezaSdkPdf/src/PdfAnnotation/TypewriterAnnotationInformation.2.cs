/*
 * Carries a typewriter annotation's text and name on top of AnnotationInformation, through plain
 * get and set properties only.
 */
using quateza.Sdk.Utilities.Types;

namespace quateza.Sdk.Pdf.PdfAnnotation
{
	public class TypewriterAnnotationInformation : AnnotationInformation
	{
		private string _text;
		private string _name;

		public string Text
		{
			get
			{
				return _text;
			}

			set
			{
				_text = value;
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}

			set
			{
				_name = value;
			}
		}
	}
}
