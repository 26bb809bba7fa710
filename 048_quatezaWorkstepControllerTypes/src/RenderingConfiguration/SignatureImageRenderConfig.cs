using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using quateza.Sdk.Utilities.Types;

namespace quateza.WorkstepController.Types.RenderingConfiguration
{
	/// <summary>
	/// Rendering configuration for Workstep Controller.
	/// </summary>
	[DataContract]
	public class SignatureImageRenderConfig
	{
		/// <summary>
		/// Renders the signature image with the dimensions of SignatureImageSize. If not set, the parameter value of Width defines the image size; if failure occurs by using Width, the default SignatureImage dimensions are used.
		/// </summary>
		[DataMember]
		public SizeD? SignatureImageSize { get; set; }

		/// <summary>
		/// The language of the signature image; e.g. DE if the signature image should contain the caption in German.
		/// </summary>
		[DataMember]
		public string RenderingLanguage { get; set; }

		/// <summary>
		/// The IP-Address is used from the SignatureService by storing the vector data.
		/// </summary>
		[DataMember]
		public string SignerIpAddress { get; set; }

		/// <summary>
		/// Translated captions for the signature image.
		/// </summary>
		[DataMember]
		public IDictionary<string, string> TranslatedCaptions { get; set; }

		/// <summary>
		/// The timezone offset to UTC in minutes of the chosen timezone of the signer; 0 is used as the default if no value is set.
		/// </summary>
		[DataMember]
		public Int32? ClientTimezoneOffsetToUtc { get; set; }

		/// <summary>
		/// A unique id for every signature type.
		/// </summary>
		[DataMember]
		public string SignatureType { get; set; }

		/// <summary>
		/// A unique id for every process execution.
		/// <para>This application-specific value can be used for copying the caption template from a storage system or for additional configuration.</para>
		/// </summary>
		[DataMember]
		public string BatchId { get; set; }

		/// <summary>
		/// If needed, there can exist an external signature image which should be integrated into the rendered signature image.
		/// <para>It can contain a base64 string of .png image which will be rendered into the current signature image.</para>
		/// </summary>
		[DataMember]
		public string ExternalSignatureImage { get; set; }
		/// <summary>
		/// If an external signature image is provided, there can be a position that defines, where it needs to be placed.
		/// </summary>
		[DataMember]
		public RectangleD? ExternalSignatureImagePosition { get; set; }

		/// <summary>
		/// If an external signature image is provided, and this property is set to <c>true</c>, the signature image generation will simulate a successfull signature process,
		/// by adding fake vectors to the ExternalSignatureImage.
		/// </summary>
		[DataMember]
		public Boolean SimulateExternalSignatureImage { get; set; }
	}
}
