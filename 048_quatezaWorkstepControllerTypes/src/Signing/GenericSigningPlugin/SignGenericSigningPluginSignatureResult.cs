namespace quateza.WorkstepController.Types.Signing.GenericSigningPlugin
{
    using System;
    using System.Xml;
    using System.Xml.Linq;
    using quatevio.Utility;
    using Enums = quateza.WorkstepController.Types.Signing.GenericSigningPlugin.Types.Enums;
    
    /// <summary>
    /// Represents the result of the signature operation.
    /// </summary>
    public class SignGenericSigningPluginSignatureResult : ConfigElement
    {
        /// <summary>
        /// XML root element
        /// </summary>
        public const string XmlRoot = "SignGenericSigningPluginSignatureResult";

        /// <summary>
        /// Gets or sets the status
        /// </summary>
        public Enums.SignStatus SignStatus { get; set; }

        /// <summary>
        /// Gets or sets the Workstep return values
        /// </summary>
        public IWorkstepInformation WorkstepInformation { get; set; }

        /// <summary>
        /// Gets or sets the PrepareGenericSigningPluginSignatureResult object of the latest signing process within the requested client identification session
        /// </summary>
        public PrepareGenericSigningPluginSignatureResult PrepareGenericSigningPluginSignatureResult { get; set; }

        /// <summary>
        /// Parses an <see cref="SignGenericSigningPluginSignatureResult"/> from an <see cref="XElement"/> that
        /// is usually read from an configuration XML file.
        /// </summary>
        /// <param name="root">The root configuration node that must have an local name
        /// equals to "<see cref="XmlRoot"/>"</param>
        /// <returns></returns>
        public static SignGenericSigningPluginSignatureResult FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            if (!root.Name.LocalName.Equals(XmlRoot))
            {
                return null;
            }

            // The TryParse result is ignored, so an unknown or missing status falls back to the
            // default SignStatus value.
            Enum.TryParse<Enums.SignStatus>(XmlUtils.GetValue(root, nameof(SignStatus), false), out var authenticationStatus);

            var instance = new SignGenericSigningPluginSignatureResult
            {
                SignStatus = authenticationStatus,
            };

            // WorkstepInformation is always read back as ClientWorkstepInformation, whatever
            // IWorkstepInformation type was written, so the written element must use that root
            // name to be found again.
            var workstepInformationElement = root.Element(ClientWorkstepInformation.XmlRoot);
            if (workstepInformationElement != null)
            {
                instance.WorkstepInformation = new ClientWorkstepInformation(workstepInformationElement);
            }

            // The nested prepare result is parsed with its own rules, including returning null
            // when its root name does not match.
            var prepareGenericSigningPluginSignatureResultElement = root.Element(PrepareGenericSigningPluginSignatureResult.XmlRoot);
            if (prepareGenericSigningPluginSignatureResultElement != null)
            {
                instance.PrepareGenericSigningPluginSignatureResult = PrepareGenericSigningPluginSignatureResult.FromXElement(prepareGenericSigningPluginSignatureResultElement);
            }

            return instance;
        }

        /// <inheritdoc />
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            writer.WriteStartElement(XmlRoot);
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("The status if the operation");
            }

            // SignStatus is always written; a value outside the enum makes Enum.GetName return
            // null.
            XmlUtils.WriteElement(writer, nameof(SignStatus), Enum.GetName(typeof(Enums.SignStatus), SignStatus));

            if (WorkstepInformation != null)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Contains all relevant error und warning information so that they may be avaiable on client-side");
                }

                WorkstepInformation.AppendToDocument(writer, outputDefinition);
            }

            if (PrepareGenericSigningPluginSignatureResult != null)
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("See PrepareGenericSigningPluginSignatureResult for more information.");
                }

                // The nested result writes its own root element inside this one, which is the
                // shape the parser expects.
                PrepareGenericSigningPluginSignatureResult.AppendToDocument(writer, outputDefinition);
            }

            writer.WriteEndElement();
        }
    }
}
