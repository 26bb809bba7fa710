namespace quateza.WorkstepController.Types
{
	using System.Xml;
	using System.Xml.Linq;
	using quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.DataFields;

	/// <summary>
	/// Feature information for the generic signing plugin, holding sender, eSealing,
	/// plugin-configuration and meta-information data fields.
	/// </summary>
	public class GenericSigningPluginFeatureInformation : FeatureInformation
	{
		#region ctor

		public GenericSigningPluginFeatureInformation(string type)
			:base(type)
		{
		}

		public GenericSigningPluginFeatureInformation(XElement root)
			: base(root)
		{
			// Each part is built from its child element even when that element is absent, so the
			// constructor receives null in that case.
			this.DataFieldsForSender = new DataFieldsForSender(root.Element("DataFieldsForSender"));
			this.DataFieldsForAutomaticESealingConfiguration =
				new DataFieldsForAutomaticESealingConfiguration(
					root.Element("DataFieldsForAutomaticESealingConfiguration"));
			this.DataFieldsForPluginConfiguration = new DataFieldsForPluginConfiguration(root.Element("DataFieldsForPluginConfiguration"));
			this.MetaInformation = new Signing.GenericSigningPlugin.Types.MetaInformation(root.Element("MetaInformation"));
		}
		#endregion

		#region Properties

		/// <summary>
		/// Data fields for all information regarding the sender
		/// </summary>
		public DataFieldsForSender DataFieldsForSender { get; set; }

		/// <summary>
		/// Data fields for all information regarding the automatic eSealing configuration.
		/// </summary>
		public DataFieldsForAutomaticESealingConfiguration DataFieldsForAutomaticESealingConfiguration { get; set; }

		/// <summary>
		/// Data fields for all information regarding the generic signing plugin configuration.
		/// </summary>
		public DataFieldsForPluginConfiguration DataFieldsForPluginConfiguration { get; set; }

		/// <summary>
		/// Meta informations which can be exchanged between the generic signing plugin and the client.
		/// </summary>
		public Signing.GenericSigningPlugin.Types.MetaInformation MetaInformation { get; set; }

		#endregion

		/// <summary>
		/// Appends all inner elements to the XmlWriter.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="outputDefinition"></param>
		protected override void AppendInnerElementsToDocument(XmlWriter writer, OutputDefinition outputDefinition)
		{
			// Base elements come first. The data-field groups then follow in a fixed order that
			// differs from the order in which they are read, and groups that are null are skipped.
			base.AppendInnerElementsToDocument(writer, outputDefinition);
			if (this.DataFieldsForAutomaticESealingConfiguration != null)
			{
				this.DataFieldsForAutomaticESealingConfiguration.AppendToXmlWriter(writer);
			}

			if (this.DataFieldsForPluginConfiguration != null)
			{
				this.DataFieldsForPluginConfiguration.AppendToXmlWriter(writer);
			}

			if (this.DataFieldsForSender != null)
			{
				this.DataFieldsForSender.AppendToXmlWriter(writer);
			}

			if (this.MetaInformation != null)
			{
				this.MetaInformation.AppendToXmlWriter(writer);
			}
		}
	}
}
