using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods
{
    /// <summary>
    /// Abstract base class for different overwrite methods of authentication.
    /// </summary>
    public abstract class AuthenticationOverwrite : ConfigElement
    {
        private const string XmlLocationType = "locationType";
        /// <summary>
        /// The root name of this element.
        /// </summary>
        public abstract string RootNode { get; }

        /// <summary>
        /// Appends additional comments to an overwrite element.
        /// </summary>
        /// <param name="writer"></param>
        protected abstract void AppendAdditionalComments(XmlWriter writer);

        /// <summary>
        /// Appends additional attributes to an overwrite element.
        /// </summary>
        /// <param name="writer"></param>
        protected abstract void AppendAdditionalAttributes(XmlWriter writer);

        /// <summary>
        /// This fieldId identifies from where the data to overwrite should come from. 
        /// FieldId can be a reference to an 'id' specified in 'JwtValidation.field' or a reference to an 'id' specified in 'resourceuri.field'.
        /// </summary>
        public string FieldId { get; set; }

        /// <summary>
        /// Location where the fieldValue should be overwritten. Depends on the used overwrite type.
        /// </summary>
        public string Location { get; set; }

        protected AuthenticationOverwrite()
        {

        }

        protected AuthenticationOverwrite(XElement root)
        {
            FieldId = WorkstepConfigurationParser.GetAttributeValue(root, "fieldId");
            // The element's text content is the location, and the root is not null-checked here;
            // the FromXElement factories filter null first.
            Location = root.Value;
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                // Subclass comments come first, then the shared ones, all before the start
                // element.
                AppendAdditionalComments(writer);
                writer.WriteComment("Attribute 'fieldId' specifies the fieldId to use for the overwrite, 'fieldId' can be a reference to an 'id' specified in 'resourceUri.field' or a reference to an 'id' specified in 'JwtValidation.field'. The value of this field is taken to overwrite the existing value in ReceiverInformation.");
                writer.WriteComment("The value of this field specifies the exact value within the locationType.");
            }

            writer.WriteStartElement(RootNode);
            // Subclass attributes have to be written before any content; once WriteString runs, no
            // more attributes can be written.
            AppendAdditionalAttributes(writer);
            writer.WriteAttributeString("fieldId", FieldId);
            // The Location goes in as element text, which mirrors root.Value in the constructor.
            writer.WriteString(this.Location);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// A single comparison of a field value against a fixed value, written as a Check element whose
    /// settings are all attributes.
    /// </summary>
    public class AuthenticationCheck : ConfigElement
    {
        public const string XmlRoot = "Check";

        private const string XmlCompareOperationAttribute = "compareOperation";
        private const string XmlValueAttribute = "value";

        public enum CompareOperations
        {
            Equal = 0,
            NotEqual = 1
        }
        
        /// <summary>
        /// Parameter can give the FieldId of either a authentication or a resource in the resourceUri
        /// </summary>
        public string  FieldId { get; set; }
        /// <summary>
        /// At the moment only 'Equal' and 'NotEqual' are possible, defaults to 'Equal'
        /// </summary>
        public CompareOperations CompareOperation { get; set; }
        /// <summary>
        /// This is the second value to compare with (first value is specified in FieldId)
        /// </summary>
        public string Value { get; set; }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Attribute 'fieldId' specifies the fieldId to use for the check, 'fieldId' can be a reference to an 'id' specified in 'resourceUri.field' or a reference to an 'id' specified in 'JwtValidation.field'.");
                writer.WriteComment("Attribute 'compareOperation' specifies how to check the value. Possible values: 'Equal' and 'NotEqual'");
                writer.WriteComment("Attribute 'value' specifies the compare value");
            }

            writer.WriteStartElement(XmlRoot);

            writer.WriteAttributeString("fieldId", this.FieldId);
            // The enum name is written, so it matches what the parser reads back as an enum value.
            writer.WriteAttributeString(XmlCompareOperationAttribute, this.CompareOperation.ToString());
            writer.WriteAttributeString(XmlValueAttribute, this.Value);
            
            writer.WriteEndElement();
        }

        public static AuthenticationCheck FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }
            return new AuthenticationCheck
            {
                FieldId = WorkstepConfigurationParser.GetAttributeValue(root, "fieldId"),
                CompareOperation = WorkstepConfigurationParser.GetAttributeEnumValue<CompareOperations>(root, XmlCompareOperationAttribute, CompareOperations.Equal),
                Value = WorkstepConfigurationParser.GetAttributeValue(root, XmlValueAttribute, string.Empty)
            };
        }
    }

    public class AuthenticationChecks : ConfigElement
    {
        /// <summary>
        /// The root node of xml representation, for use in the settings xml of a workstep.
        /// </summary>
        public const string XmlRoot = "Checks";
  
        /// <summary>
        /// Checks indentified by their fieldId that can be performend on either ReceiverInformation or against claims from the idtoken
        /// </summary>
        public List<AuthenticationCheck> Checks { get; set; }

        public AuthenticationChecks()
        {
            Checks = new List<AuthenticationCheck>();
        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Defines checks that should be performed against fieldsIds during authentication");
            }

            writer.WriteStartElement(XmlRoot);
           
            if (Checks != null)
            {
                foreach (AuthenticationCheck check in this.Checks)
                {
                    // Null entries are skipped, so a list holding nulls still serialises.
                    if (check != null)
                    {
                        check.AppendToDocument(writer, outputDefinition);
                    }
                }
            }
            writer.WriteEndElement();
        }

        public static AuthenticationChecks FromXElement(XElement root)
        {
            if (root == null)
                return null;

            var authenticationChecks = new AuthenticationChecks();

            // Only Check children are taken. Because FromXElement never gets null here, the list
            // contains no nulls.
            authenticationChecks.Checks = root.Elements(AuthenticationCheck.XmlRoot).Select(AuthenticationCheck.FromXElement).ToList();
            return authenticationChecks;
        }
    }

    /// <summary>
    /// This overwrite method can be used to specify that specifc fields in 'genericSigningPluginData' within the node 'receiverInformation' should be overwritten before authentication is performed.
    /// These fields will then be used for the authentication.
    /// </summary>
    public class GenericSigningPluginDataOverwrite : AuthenticationOverwrite
    {
        /// <summary>
        /// XML node name
        /// </summary>
        public const string XmlRoot = "GenericSigningPluginDataOverwrite";

        /// <summary>
        /// Root node of this element.
        /// </summary>
        public override string RootNode => XmlRoot;

        /// <summary>
        /// Specifies the pluginId of the genericSigningPluginData to use for this overwrite.
        /// PluginId can be a reference to a 'id' specified in an 'asyncRequest.genericSigningPluginData.genericSigningPluginAuthentication' or a reference to an 'id' specified in 'receiverInformation.genericSigningPluginData'.
        /// </summary>
        public string PluginId { get; set; }

        public GenericSigningPluginDataOverwrite()
        {

        }

        public GenericSigningPluginDataOverwrite(XElement root) : base(root)
        {
            PluginId = WorkstepConfigurationParser.GetAttributeValue(root, "pluginId");
        }

        protected override void AppendAdditionalComments(XmlWriter writer)
        {
            writer.WriteComment("GenericSigningPluginDataOverwrite defines that 'genericSigningPluginData' within the node 'receiverInformation' should be overwritten by this overwrite.");
            writer.WriteComment("Attribute 'pluginId' specifies the pluginId of the genericSigningPluginData to use for this overwrite.");
        }

        protected override void AppendAdditionalAttributes(XmlWriter writer)
        {
            writer.WriteAttributeString("pluginId", PluginId);
        }

        public static GenericSigningPluginDataOverwrite FromXElement(XElement root)
        {
            // A mismatched element name returns null, which the container would add to its list as
            // a null entry.
            if(root == null || root.Name.LocalName != XmlRoot )
            {
                return null;
            }
            return new GenericSigningPluginDataOverwrite(root);
        }
    }

    /// <summary>
    /// This overwrite method can be used to specify that the holder name within the node 'receiverInformation' should be overwritten before authentication is performed.
    /// This holder name will then be used for the authentication.
    /// </summary>
    public class HolderInformationOverwrite : AuthenticationOverwrite
    {
        /// <summary>
        /// XML node name
        /// </summary>
        public const string XmlRoot = "HolderInformationOverwrite";

        /// <summary>
        /// Root node of this element.
        /// </summary>
        public override string RootNode => XmlRoot;

        public HolderInformationOverwrite()
        {

        }

        public HolderInformationOverwrite(XElement root) : base(root)
        {
           
        }

        protected override void AppendAdditionalComments(XmlWriter writer)
        {
            writer.WriteComment("HolderInformationOverwrite defines that HolderInformation within the node 'receiverInformation' should be overwritten by this overwrite.");
        }

        protected override void AppendAdditionalAttributes(XmlWriter writer)
        {
          
        }

        public static HolderInformationOverwrite FromXElement(XElement root)
        {
            if (root == null || root.Name.LocalName != XmlRoot)
            {
                return null;
            }
            return new HolderInformationOverwrite(root);
        }
    }

    /// <summary>
    /// The authentication can specify that receiver information which was gathered during the authenticationstep should be overwritten within different places.
    /// This is possible with three different overwrite mechanisms (HolderInformationOverwrite, UserInformationOverwrite and GenericSigningPluginDataOverwrite).
    /// The AuthenticationOverwrites element can be used to specify for different locations where the receiver information can be overwritten.
    /// </summary>
    public class AuthenticationOverwrites : ConfigElement
    {
        /// <summary>
        /// XML node name
        /// </summary>
        public const string XmlRoot = "Overwrites";

        /// <summary>
        /// Initialised inline, so parsed and new instances both begin with an empty list.
        /// </summary>
        public List<AuthenticationOverwrite> Overwrites { get; set; } = new List<AuthenticationOverwrite>();

        public AuthenticationOverwrites()
        {

        }

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("XmlRoot can be defined, to overwrite values from receiverInformation with data provided by the AuthenticationMethod.");
            }

            writer.WriteStartElement(XmlRoot);
            if (this.Overwrites != null)
            {
                foreach (AuthenticationOverwrite overwrite in this.Overwrites)
                {
                    // Null entries are skipped on write.
                    if (overwrite != null)
                    {
                        overwrite.AppendToDocument(writer, outputDefinition);
                    }
                }
            }
            writer.WriteEndElement();
        }

        public static AuthenticationOverwrites FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }
            var retVal = new AuthenticationOverwrites();
            // Every child must be one of the three overwrite types; anything else throws.
            foreach (var overwriteElement in root.Elements())
            {
                // The switch has already matched the name, so the FromXElement calls below never
                // return null here.
                switch (overwriteElement.Name.LocalName)
                {
                    case HolderInformationOverwrite.XmlRoot:
                        retVal.Overwrites.Add(HolderInformationOverwrite.FromXElement(overwriteElement));
                        break;
                    case UserInformationOverwrite.XmlRoot:
                        retVal.Overwrites.Add(UserInformationOverwrite.FromXElement(overwriteElement));
                        break;
                    case GenericSigningPluginDataOverwrite.XmlRoot:
                        retVal.Overwrites.Add(GenericSigningPluginDataOverwrite.FromXElement(overwriteElement));
                        break;
                    default:
                        throw WorkstepConfigurationParser.Exceptions.InvalidAuthenticationOverwrite.Invoke(overwriteElement.Name.LocalName);
                }
            }
            return retVal;
        }
    }
}
