using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace quateza.WorkstepController.Types.RenderingConfiguration
{
	/// <summary>
	/// Rendering configuration for Workstep Controller used for BankID signature renderings.
	/// </summary>
	[DataContract]
	public class BankIdImageRenderConfig : PictureSignatureImageRenderConfig
	{
		/// <summary>
		/// The transaction ID used in collecting task. 
		/// </summary>
		[DataMember]
		public String BankIdTransactionId { get; set; }

		/// <summary>
		/// Document renderings are not supported yet. This feature will be included in an upcoming release.
		/// </summary>
		[DataMember]
		public List<KeyValuePair<String, Int32>> DocumentInformation { get; set; }

		#region securedSign metadata

		/// <summary>
		/// Signer metadata that is serialized with the rendering configuration.
		/// </summary>
		[DataMember]
		public String FirstName { get; set; }

		[DataMember]
		public String LastName { get; set; }

		[DataMember]
		public String PersonalNumber { get; set; }

		#endregion
	}
}
