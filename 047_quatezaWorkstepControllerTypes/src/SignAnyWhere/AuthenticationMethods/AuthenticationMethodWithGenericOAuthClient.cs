/*
 * Holds the settings of a generic OAuth authentication method and converts them to XML and back.
 * AppendToDocument writes the inherited inner elements first. It then writes resource URIs, JWT
 * validation, scope, checks, overwrites and the two login-try limits, and FromXElement reads the
 * same element names. While reading, field identifiers from all resource URIs and from the JWT
 * validation are pooled and must be unique. Only those identifiers may be named by checks and
 * overwrites, so both sources must be read before those validations run.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using quatevio.Plugin.GenericSigning.Types.Common;
using quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods;
using XmlUtils = quatevio.Plugin.GenericSigning.Types.Common.XmlUtils;

namespace quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods
{
    public class AuthenticationMethodWithGenericOAuthClient : AuthenticationMethod
    {
        private const string XmlResourceUris = "resourceUris";
        private const string XmlScope = "Scope";
        private const string XmlMaxLoginTryCount = "MaxLoginTryCount";
        private const string XmlMaxLoginTryCountTimeLimitationInSeconds = "MaxLoginTryCountTimeLimitationInSeconds";

        public AuthenticationMethodWithGenericOAuthClient() : base(AuthenticationMethod.Providers.GenericOAuthProvider) { }

        public List<ResourceUri> ResourceUris { get; set; } = new List<ResourceUri>();
        public JwtValidation JwtValidation { get; set; } = new JwtValidation();
        public AuthenticationChecks Checks { get; set; } = new AuthenticationChecks();
        public AuthenticationOverwrites Overwrites { get; set; } = new AuthenticationOverwrites();
        public override bool NeedsToPrepare => false;
        public override bool CanRequestPrepareAuthenticationInformation => false;
        public string Scope { get; set; }
        /// <summary>
        /// A new instance starts both login-try values at 0, while FromXElement stores -1 when the
        /// element is absent.
        /// </summary>
        public int MaxLoginTryCount { get; set; }
        public int MaxLoginTryCountTimeLimitationInSeconds { get; set; }

        /// <summary>
        /// Read from the inherited Parameters dictionary under the key "logoutUri"; an empty string
        /// when that key is missing.
        /// </summary>
        public string LogoutUri => Parameters.ContainsKey("logoutUri") ? Parameters["logoutUri"] : string.Empty;

        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("Authentication method");
                writer.WriteComment("Attribute 'provider': Defines the provider for the authentication");
            }

            writer.WriteStartElement(XmlRoot);

            AppendInnerElementsToDocument(writer, outputDefinition);

            // The resourceUris wrapper is written even when the list is null or empty, which gives
            // an empty element.
            writer.WriteStartElement(XmlResourceUris);
            if (ResourceUris != null)
            {
                foreach (var resourceUri in ResourceUris)
                {
                    resourceUri.AppendToDocument(writer, outputDefinition);
                }
            }

            writer.WriteEndElement();

            // A null JwtValidation, Checks or Overwrites writes no element, while Scope is always
            // handed to the writer.
            JwtValidation?.AppendToDocument(writer, outputDefinition);
            WorkstepConfigurationParser.WriteElement(writer, XmlScope, Scope);
            Checks?.AppendToDocument(writer, outputDefinition);
            Overwrites?.AppendToDocument(writer, outputDefinition);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("MaxLoginTryCount specifies the maximal number of retries allowed during authentication. -1 means unlimited retries are allowed");
            }

            XmlUtils.WriteElement(writer, XmlMaxLoginTryCount, MaxLoginTryCount);

            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("MaxLoginTryCountTimeLimitationInSeconds specifies the delay in seconds necessary for each login attempt after the MaxLoginTryCount has been reached");
            }

            XmlUtils.WriteElement(writer, XmlMaxLoginTryCountTimeLimitationInSeconds, MaxLoginTryCountTimeLimitationInSeconds);

            writer.WriteEndElement();
        }

        public static AuthenticationMethodWithGenericOAuthClient FromXElement(XElement root)
        {
            if (root == null)
            {
                return null;
            }

            var obj = new AuthenticationMethodWithGenericOAuthClient();
            // The fresh instance goes to the base overload and its result is cast back with as. If
            // that result is not of this type, the block below is skipped and null is returned.
            var authenticationMethod = FromXElement(root, obj) as AuthenticationMethodWithGenericOAuthClient;
            if (authenticationMethod != null)
            {
                // Replaces the initializer's list, so a missing resourceUris node leaves the
                // method with no resource URIs.
                authenticationMethod.ResourceUris = new List<ResourceUri>();
                var resourceUriNodes = WorkstepConfigurationParser.HasNode(root, XmlResourceUris) ? WorkstepConfigurationParser.GetNode(root, XmlResourceUris)?.Elements("resourceUri").ToList() : null;
                if (resourceUriNodes != null)
                {
                    authenticationMethod.ResourceUris.AddRange(resourceUriNodes.Select(ResourceUri.FromXElement));
                }

                authenticationMethod.JwtValidation = JwtValidation.FromXElement(root.Element("JwtValidation"));

                // Pools every resource URI field Id with every JWT validation field key. Example:
                // URIs with fields email and name plus a JWT field email give [email, name,
                // email]. Grouping finds email twice and the parse throws, and only the first
                // duplicate found is reported.
                var allFieldIds = authenticationMethod.ResourceUris.SelectMany(ru => ru.Fields).Select(f => f.Id).ToList();
                allFieldIds.AddRange(authenticationMethod.JwtValidation.Fields.Select(f => f.Key));
                var doubleFieldId = allFieldIds.GroupBy(x => x).Where(g => g.Count() > 1).Select(k => k.Key).FirstOrDefault();
                if (doubleFieldId != null)
                {
                    throw WorkstepConfigurationParser.Exceptions.ResourceUriFieldIdentifierMustBeUnique(authenticationMethod.ProviderIdentifier, doubleFieldId);
                }

                // A missing Scope becomes an empty string.
                authenticationMethod.Scope = WorkstepConfigurationParser.GetValue(root, XmlScope, string.Empty);

                authenticationMethod.Checks = WorkstepConfigurationParser.HasNode(root, "Checks") ? AuthenticationChecks.FromXElement(WorkstepConfigurationParser.GetNode(root, "Checks")) : new AuthenticationChecks();
                if (authenticationMethod.Checks?.Checks != null && authenticationMethod.Checks.Checks.Any())
                {
                    // Each check must name an Id from the pooled list. With ids [email, name], a
                    // check on phone throws with the provider identifier and "OAuth".
                    var invalidCheck = authenticationMethod.Checks.Checks.FirstOrDefault(check => !allFieldIds.Contains(check.FieldId));
                    if (invalidCheck != null)
                    {
                        throw WorkstepConfigurationParser.Exceptions.NoResourceUriForFieldIdCheck(invalidCheck.FieldId, authenticationMethod.ProviderIdentifier, "OAuth");
                    }
                }

                authenticationMethod.Overwrites = WorkstepConfigurationParser.HasNode(root, "Overwrites") ? AuthenticationOverwrites.FromXElement(WorkstepConfigurationParser.GetNode(root, "Overwrites")) : new AuthenticationOverwrites();
                if (authenticationMethod.Overwrites?.Overwrites != null && authenticationMethod.Overwrites.Overwrites.Any())
                {
                    // Overwrites follow the same rule as checks but are reported through their own
                    // exception.
                    var overwrite = authenticationMethod.Overwrites.Overwrites.FirstOrDefault(check => !allFieldIds.Contains(check.FieldId));
                    if (overwrite != null)
                    {
                        throw WorkstepConfigurationParser.Exceptions.NoResourceUriForFieldIdOverwrite(overwrite.FieldId, authenticationMethod.ProviderIdentifier, "OAuth");
                    }
                }

                // -1 is used when an element is missing, unlike the 0 a newly constructed instance
                // holds.
                authenticationMethod.MaxLoginTryCount = XmlUtils.GetIntValue(root, XmlMaxLoginTryCount, -1);
                authenticationMethod.MaxLoginTryCountTimeLimitationInSeconds = XmlUtils.GetIntValue(root, XmlMaxLoginTryCountTimeLimitationInSeconds, -1);
            }

            return authenticationMethod;
        }
    }
}
