/*
 * Carries a single feature flag, whether a custom stamp imprint configuration is used, written and
 * read as one boolean child of a FeaturePolicies element.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types
{    
    public class FeaturePolicies : ConfigElement
    {
        /// <summary>
        /// True both here and as the parse fallback, so a new instance and an element without this
        /// child both give true.
        /// </summary>
        public bool UseCustomStampImprintConfiguration { get; set; } = true;


        #region Xml creation

        public const String XmlRoot = "FeaturePolicies";
        public const String XmlUseCustomStampImprintConfiguration = "UseCustomStampImprintConfiguration";

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Allows to define features which are allowed to be used. Mainly used for eSignAnyWhere integration to transfer information about enabled feature flags of an organization.");
            }

            writer.WriteStartElement(XmlRoot);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines if a customized signature imprint configuration should be used (default: true).");
            }
            // Written even when true, so the output always states the flag.
            WorkstepConfigurationParser.WriteElement(writer, XmlUseCustomStampImprintConfiguration, UseCustomStampImprintConfiguration);

            writer.WriteEndElement();
        }

        internal static FeaturePolicies FromXElement(XElement root)
        {
            // A missing element gives null rather than a default instance, so callers must handle
            // null, unlike with CurrentPossibleActions.
            if (root == null)
                return null;

            return new FeaturePolicies
            {
                UseCustomStampImprintConfiguration = WorkstepConfigurationParser.GetBoolValue(root, XmlUseCustomStampImprintConfiguration, true)
            };
        }
        #endregion
    }
}
