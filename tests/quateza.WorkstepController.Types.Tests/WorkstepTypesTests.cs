using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using quateza.WorkstepController.Types;
using quateza.WorkstepController.Types.FinalizeWorkstep;
using quateza.WorkstepController.Types.FormFilling;
using quateza.WorkstepController.Types.ParsePdfStrings;
using quateza.WorkstepController.Types.RenderingConfiguration;
using quateza.WorkstepController.Types.SignAnywhere;
using quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods;
using quateza.WorkstepController.Types.SignAnyWhere.AuthenticationMethods;
using quateza.WorkstepController.Types.Signing.ExternalSigningProcess;
using quateza.WorkstepController.Types.Signing.GenericSigningPlugin;
using quateza.WorkstepController.Types.Transaction;
using Xunit;

namespace quateza.WorkstepController.Types.Tests
{
    public class WorkstepTypesTests
    {
        private const string Workstep = "<workstepConfiguration><WorkstepLabel>Contract</WorkstepLabel><Policy version=\"1\"><GeneralPolicies>"
            + "<AllowAdhocSignatures>1</AllowAdhocSignatures></GeneralPolicies><WorkstepTasks SequenceMode=\"NoSequenceEnforced\">"
            + "<Task id=\"t1\" displayName=\"Sign\" type=\"SignField\" required=\"1\" internalAllConcernedDocRefNumbersList=\"4##2#4\" />"
            + "</WorkstepTasks></Policy><timeCreated>2024-01-02T03:04:05Z</timeCreated></workstepConfiguration>";

        private static WorkstepConfiguration Parse(string xml) => new WorkstepConfiguration(XElement.Parse(xml), new ParsingDefinition());

        [Fact] // 047-01: server output keeps the manager parts, client output the viewer parts; server output reads back to itself
        public void WritesAWorkstepPerScope()
        {
            WorkstepConfiguration workstep = Parse(Workstep);
            string server = workstep.ToXml(true), client = workstep.ToXml(false);

            Assert.Contains("skipThirdPartyChecks=\"0\"", server);
            Assert.Contains("<completedActions />", server);
            Assert.DoesNotContain("CurrentPossibleActions", server);
            Assert.Contains("<CurrentPossibleActions>", client);
            Assert.DoesNotContain("skipThirdPartyChecks", client);
            Assert.Equal(server, Parse(server).ToXml(WorkstepConfigurationScope.Manager));
        }

        [Theory] // 047-05, 047-07 .. 047-10, 047-13 .. 047-18, 047-20, 047-21: each part reads its XML and writes the same XML back
        [InlineData(typeof(SignaturePluginConfiguration), "<signaturePluginConfiguration><PluginId>p1</PluginId></signaturePluginConfiguration>")]
        [InlineData(typeof(ReadingTaskInfo), "<ReadingTaskInfo positionUnit=\"Millimeters\" positionReferenceCorner=\"Lower_Left\"><ReadingTask id=\"r\" pageNumber=\"1\" DocRefNumber=\"1\"><Position positionX=\"25.4\" positionY=\"0\" width=\"25.4\" height=\"50.8\" /></ReadingTask></ReadingTaskInfo>")]
        [InlineData(typeof(FinalizeActions), "<FinalizeActions><Timestamp DocRefNumbers=\"1\" /><LockForms /></FinalizeActions>")]
        [InlineData(typeof(ReceiverInformation), "<receiverInformation><userInformation><firstName>A</firstName><lastName>B</lastName><eMail>a@b.c</eMail></userInformation><showQuatevioDisposableDisclaimer>0</showQuatevioDisposableDisclaimer></receiverInformation>")]
        [InlineData(typeof(Agreements), "<Agreements><english><Text>I agree</Text><Header>H</Header></english></Agreements>")]
        [InlineData(typeof(AuthenticationMethodCollection), "<AuthenticationMethods><AuthenticationMethod provider=\"Pin\" /><AuthenticationMethod code=\"\" codeGenerationTime=\"\" phonenumber=\"\" transactionId=\"\" provider=\"Sms\" /></AuthenticationMethods>")]
        [InlineData(typeof(AuthenticationMethodWithQuatevioRemoteSignature), "<AuthenticationMethod provider=\"QuatevioRemoteSignature\"><deviceId>d1</deviceId><userId>u1</userId><token>t1</token><expectedCertificateBase64>AAEC</expectedCertificateBase64><expectedDeviceId>d1</expectedDeviceId><expectedUserId>u1</expectedUserId><expectedOtpId>-1</expectedOtpId><hash hashAlgorithm=\"\">h1</hash></AuthenticationMethod>")]
        [InlineData(typeof(FillPdfFormsConfiguration), "<fillPdfFormsConfiguration><textBox id=\"name\" generatedId=\"\" docRefNumber=\"1\"><Value>Jane</Value></textBox><checkBox id=\"ok\" generatedId=\"\" docRefNumber=\"1\"><IsChecked>1</IsChecked></checkBox></fillPdfFormsConfiguration>")]
        [InlineData(typeof(Pdf2ImageConfiguration), "<Pdf2ImageConfiguration><dpi>150</dpi><imageFormat>png</imageFormat><compressionLevel>50</compressionLevel><colorDepth>Color16M</colorDepth><pages><Page docRefNumber=\"1\" number=\"2\" /></pages><clearForms>0</clearForms><enforceReRender>0</enforceReRender><docRefNumber>1</docRefNumber></Pdf2ImageConfiguration>")]
        [InlineData(typeof(WorkstepStatus), "<workstepStatus><appliedSignatures>2</appliedSignatures><appliedAttachments>1</appliedAttachments><appendedDocuments>0</appendedDocuments><appliedPictureAnnotations>0</appliedPictureAnnotations><appliedFreeHandAnnotations>0</appliedFreeHandAnnotations><appliedTextAnnotations>0</appliedTextAnnotations><filledFormGroups>3</filledFormGroups><unsignedFields>1</unsignedFields><finished>0</finished><rejected rejectType=\"Delegation\">1</rejected><rejectAdditionalInformation>late</rejectAdditionalInformation><rejectMessage>No</rejectMessage><errorOnRedirection /><totalNumberOfSignature>3</totalNumberOfSignature><WorkstepModifications /><agreementAccepted>Accepted</agreementAccepted><agreementDeclinedMessage /><policyAndValidityChecksDisabled>0</policyAndValidityChecksDisabled><audittrailEnabled>1</audittrailEnabled><documentIds><documentId>d1</documentId></documentIds><IncludeRevocationInformationFailedRoot><IncludeRevocationInformationRoot>d1</IncludeRevocationInformationRoot></IncludeRevocationInformationFailedRoot><SignaturesWithNegativeVerificationResultRoot /><SignaturesNotVerifiedRoot /></workstepStatus>")]
        [InlineData(typeof(GetPushResultInformation), "<GetPushResultInformation><Status>Pending</Status></GetPushResultInformation>")]
        [InlineData(typeof(ServerInformation), "<ServerInformation><Products /><Features /><ServerTime><TimeZoneStandardName>UTC</TimeZoneStandardName><ServerTimeInUtc>2030-01-02T03:04:05Z</ServerTimeInUtc><ServerTimeLocal>2030-01-02T04:04:05Z</ServerTimeLocal></ServerTime></ServerInformation>")]
        [InlineData(typeof(ProductInformation), "<ProductInformation Name=\"Server\" ShortName=\"S\" Version=\"1.2\" GitHash=\"abc\" IsDemoLicense=\"1\" />")]
        [InlineData(typeof(LicenseInformationForDeviceDriver), "<LicenseInformation><IsLicensed>0</IsLicensed><AccessToken>t</AccessToken><IsDemoLicense>1</IsDemoLicense><UnlicensedInformation><Link>x</Link></UnlicensedInformation></LicenseInformation>")]
        [InlineData(typeof(GetLicenseDetailsForUserResult), "<GetLicenseDetailsForUserResult><MaxDevices>-1</MaxDevices><Licenses><LicenseMetaData><ProductString>P</ProductString><ProductVersionString>1</ProductVersionString><ProductMaxReleaseDate /><ClientIdentifier>c</ClientIdentifier><CreatedDate /><LastUsedDate /><ChangedDate /><Active>1</Active><IpAddress /></LicenseMetaData></Licenses></GetLicenseDetailsForUserResult>")]
        [InlineData(typeof(RejectConfiguration), "<RejectConfiguration><RejectionMessage>No</RejectionMessage><RejectReason>Delegation</RejectReason><AdditionalInformation>to B</AdditionalInformation><UndoAllChanges>0</UndoAllChanges></RejectConfiguration>")]
        [InlineData(typeof(AddAttachmentConfiguration), "<AddAttachmentConfiguration><attachmentName>a.pdf</attachmentName><attachmentId>a1</attachmentId><docRefNumber>2</docRefNumber><localTimeInUtc>2030-01-02T03:04:05Z</localTimeInUtc></AddAttachmentConfiguration>")]
        [InlineData(typeof(PageRotationConfiguration), "<rotationConfiguration><clockwiseAngle>-90</clockwiseAngle><Pages><Page docRefNumber=\"2\" number=\"3\" /><Page docRefNumber=\"1\" rangeFrom=\"1\" rangeTo=\"4\" /></Pages></rotationConfiguration>")]
        [InlineData(typeof(PrepareSendTransactionCodeConfiguration), "<PrepareSendTransactionCodeConfiguration><AdditionalInformation><Information key=\"k\">v</Information></AdditionalInformation><Provider>Sms</Provider></PrepareSendTransactionCodeConfiguration>")]
        [InlineData(typeof(SignatureInformation), "<SignatureInformation><SigFieldId>s1</SigFieldId><UserHostAddress>10.0.0.1</UserHostAddress><SignedDateTime>2030-01-02T03:04:05Z</SignedDateTime><SignatureImage>AAEC</SignatureImage><AdditionalInformations><AdditionalInformation key=\"k\">v</AdditionalInformation></AdditionalInformations></SignatureInformation>")]
        [InlineData(typeof(GeoLocation), "<geoLocation latitude=\"47.07\" longitude=\"15.44\" accuracy=\"10\" timeStamp=\"2030-01-02T03:04:05Z\" />")]
        [InlineData(typeof(WorkstepControllerResult), "<WorkstepControllerResult version=\"0.0.0.0\"><Result>true</Result></WorkstepControllerResult>")]
        [InlineData(typeof(ParsePdfStringsConfiguration), "<ParsePdfStringsConfiguration><entries><StringForParsing><StartPattern>[sig</StartPattern><EndPattern>]</EndPattern><ClearString>1</ClearString><SearchEntireWord>0</SearchEntireWord><ParameterFormat>SigString</ParameterFormat></StringForParsing></entries></ParsePdfStringsConfiguration>")]
        [InlineData(typeof(SigString), "<SigStringsForParsing><StartPattern>[sig</StartPattern><EndPattern>]</EndPattern><ClearSigString>1</ClearSigString><SearchEntireWordOnly>0</SearchEntireWordOnly></SigStringsForParsing>")]
        [InlineData(typeof(PrepareGenericSigningPluginSignatureConfiguration), "<PrepareGenericSigningPluginSignatureConfiguration><PluginId>p1</PluginId><TransactionId>t1</TransactionId><DataFieldValues><Phone>123</Phone></DataFieldValues></PrepareGenericSigningPluginSignatureConfiguration>")]
        [InlineData(typeof(SignGenericSigningPluginSignatureResult), "<SignGenericSigningPluginSignatureResult><SignStatus>Finished</SignStatus><PrepareGenericSigningPluginSignatureResult><TransactionId>t1</TransactionId><NextAction>CallPluginSign</NextAction><LocalizedPrimaryButtonText>Sign</LocalizedPrimaryButtonText><LocalizedTitle /><LocalizedSubtitle /><TransactionExpiration>2030-01-02T03:04:05Z</TransactionExpiration><SignatureImage /><ClientPollingIntervalInSeconds>5</ClientPollingIntervalInSeconds></PrepareGenericSigningPluginSignatureResult></SignGenericSigningPluginSignatureResult>")]
        [InlineData(typeof(StartExternalSigningProcessResult), "<StartExternalSigningProcessResult><RequestId>r1</RequestId></StartExternalSigningProcessResult>")]
        [InlineData(typeof(AuthenticationInformation), "<AuthenticationInformation expiryDateOfAccessToken=\"2030-01-02T03:04:05Z\"><userInformation><firstName>A</firstName><lastName>B</lastName><eMail>a@b.c</eMail></userInformation></AuthenticationInformation>")]
        [InlineData(typeof(PrepareAuthenticationInformation), "<PrepareAuthenticationInformation expirationDateTimeUtc=\"2030-01-02T03:04:05Z\"><AdditionalInformation><Information key=\"k\">v</Information></AdditionalInformation></PrepareAuthenticationInformation>")]
        public void RoundTripsItsXml(Type type, string xml)
        {
            Assert.Equal(xml, Read(type, xml).ToXml(true));
        }

        private static ConfigElement Read(Type type, string xml)
        {
            MethodInfo fromXElement = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).FirstOrDefault(m => m.Name == "FromXElement");
            object[] args = new object[] { XElement.Parse(xml), false }.Take(fromXElement?.GetParameters().Length ?? 1).ToArray();
            try
            {
                return (ConfigElement)(fromXElement != null ? fromXElement.Invoke(null, args) : Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, args, null));
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [Fact] // 047-03, 047-04: policy defaults, tasks and their sequence mode
        public void ReadsPoliciesAndTasks()
        {
            Policy policy = Parse(Workstep).WorkstepPolicy;

            Assert.True(policy.GeneralPolicies.AllowAdhocStampings.Value);
            Assert.True(policy.GeneralPolicies.AllowAdhocStampings.NotSetInXml);
            Assert.Equal(Enums.SequenceMode.NoSequenceEnforced, policy.WorkstepTasks.SequenceMode);
            Assert.Equal(new[] { 4, 2 }, policy.WorkstepTasks.Tasks[0].InternalAllConcernedDocRefNumbers);
            Assert.Equal(Enums.SequenceMode.SequenceOnlyRequiredTasks, WorkstepTasks.FromXElement(XElement.Parse("<WorkstepTasks SequenceMode=\"\" />")).SequenceMode);
        }

        [Fact] // 047-02, 047-11: unread XML is written back as it came; once read, per-language configurations are written
        public void ParsesTransactionCodesLazily()
        {
            var codes = TransactionCodeConfigurations.FromXElement(XElement.Parse("<TransactionCodeConfigurations><TransactionCodeConfiguration trConfId=\"\"><Message>Code {Token}</Message>"
                + "</TransactionCodeConfiguration><TransactionCodeConfiguration trConfId=\"\" language=\"de\"><hashAlgorithmIdentifier>sha256</hashAlgorithmIdentifier>"
                + "</TransactionCodeConfiguration><Unknown /></TransactionCodeConfigurations>"));

            Assert.Contains("<Unknown />", codes.ToXml(true));
            Assert.Null(codes.TransactionConfigurations[0].Language);
            Assert.Equal("Code {Token}", codes.TransactionConfigurations[0].MessageParts["Message"]);
            Assert.Equal("de", codes.TransactionConfigurations[1].Language);
            Assert.Equal("<TransactionCodeConfigurations><TransactionCodeConfiguration trConfId=\"\"><Message>Code {Token}</Message></TransactionCodeConfiguration>"
                + "<TransactionCodeConfiguration trConfId=\"\" language=\"de\"><hashAlgorithmIdentifier>Sha256</hashAlgorithmIdentifier></TransactionCodeConfiguration>"
                + "</TransactionCodeConfigurations>", codes.ToXml(true));
        }

        [Theory] // 047-06: a text box's input validation accepts or rejects the user's input
        [InlineData("<type>email</type>", "a.b@example.com", true)]
        [InlineData("<type>email</type>", "no-mail", false)]
        [InlineData("<type>number</type><format decimalPlaces=\"2\" decimalSeparator=\"point\" />", "12.50", true)]
        [InlineData("<type>number</type><format decimalPlaces=\"2\" decimalSeparator=\"point\" /><range from=\"0.00\" to=\"10.00\" />", "12.50", false)]
        [InlineData("<type>number</type><format decimalPlaces=\"2\" decimalSeparator=\"apostrophe\" />", "12'50", true)]
        [InlineData("<type>date</type><format>dd.MM.yyyy</format>", "31.12.2024", true)]
        [InlineData("<type>date</type><format>dd.MM.yyyy</format>", "2024-12-31", false)]
        [InlineData("<type>phone</type><format type=\"internationalLeadingPlus\" />", "+4930123", true)]
        [InlineData("<type>phone</type><format type=\"internationalLeadingPlus\" />", "030 123", false)]
        public void ValidatesFormInput(string validation, string input, bool valid)
        {
            TextBox textBox = TextBox.FromXElement(XElement.Parse("<textBox id=\"f\"><positionPage>1</positionPage><positionX>1</positionX><positionY>2</positionY>"
                + "<width>3</width><height>4</height><inputValidation>" + validation + "</inputValidation></textBox>"), false);

            Exception error = Record.Exception(() => textBox.InputValidation.ValidateInput(input));

            Assert.Equal(valid, error == null);
            Assert.Equal(valid, Record.Exception(() => InputValidationBase.FromOtherElementFactory(textBox.InputValidation).ValidateInput(input)) == null);
            Assert.Contains("<inputValidation>", textBox.ToXml(true));
        }

        [Theory] // 047-06 error paths: configurations a validation type does not allow
        [InlineData("<type>email</type><format>x</format>")]
        [InlineData("<type>number</type><format decimalPlaces=\"11\" />")]
        [InlineData("<type>date</type><format>dd.MM.yyyy</format><range from=\"02.01.2024\" to=\"01.01.2024\" />")]
        [InlineData("<type>colour</type>")]
        public void RejectsInvalidValidationConfigurations(string validation)
        {
            Assert.ThrowsAny<ApplicationException>(() => InputValidationBase.FromXElementFactory(XElement.Parse("<inputValidation>" + validation + "</inputValidation>")));
        }

        [Theory] // parser rules the jobs rest on: unreadable values, unknown enum names, a date that is no date, a rule of the request (047-13 .. 047-21)
        [InlineData(typeof(Task), "<Task type=\"SignField\" DocRefNumber=\"x\" />")]
        [InlineData(typeof(Task), "<Task type=\"SignField\" enabled=\"maybe\" />")]
        [InlineData(typeof(Task), "<Task type=\"Sign\" />")]
        [InlineData(typeof(WorkstepStatus), "<workstepStatus><appliedSignatures>two</appliedSignatures></workstepStatus>")]
        [InlineData(typeof(LicenseInformation), "<LicenseInformation><IsLicensed>maybe</IsLicensed></LicenseInformation>")]
        [InlineData(typeof(PrepareSendTransactionCodeConfiguration), "<PrepareSendTransactionCodeConfiguration><TaskId>t1</TaskId><Provider>Sms</Provider></PrepareSendTransactionCodeConfiguration>")]
        [InlineData(typeof(SigString), "<SigStringsForParsing><StartPattern>[sig</StartPattern><ClearSigString>maybe</ClearSigString></SigStringsForParsing>")]
        [InlineData(typeof(PrepareGenericSigningPluginSignatureResult), "<PrepareGenericSigningPluginSignatureResult><TransactionExpiration>tomorrow</TransactionExpiration></PrepareGenericSigningPluginSignatureResult>")]
        [InlineData(typeof(AuthenticationInformation), "<AuthenticationInformation expiryDateOfAccessToken=\"soon\" />")]
        public void RejectsUnreadableValues(Type type, string xml)
        {
            Assert.ThrowsAny<ApplicationException>(() => Read(type, xml));
        }

        [Fact] // 047-12: the absolute expiry date is written as UTC text and read back; no element means no expiry
        public void ReadsAndWritesTheExpiryDate()
        {
            var date = new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc);
            Assert.Equal("2030-01-02T03:04:05.0000000Z", AbsoluteExpiryDateHelper.GetAbsoluteExpiryDateForXml(date));
            Assert.Equal(date, AbsoluteExpiryDateHelper.GetAbsoluteExpiryDateFromXml(XElement.Parse("<w><AbsoluteExpiryDate>2030-01-02T03:04:05.0000000Z</AbsoluteExpiryDate></w>")));
            Assert.Null(AbsoluteExpiryDateHelper.GetAbsoluteExpiryDateFromXml(XElement.Parse("<w />")));
        }

        [Fact] // 047-22: the type-to-sign font color is hex text; unreadable text gives the fallback
        public void ReadsTheFontColorOfTypeToSign()
        {
            var config = new Type2SignImageRenderConfig();
            Assert.Equal("000000", config.TextFontColor);
            config.TextFontColor = "#FF8000";
            Assert.Equal(Color.FromArgb(255, 128, 0), config.GetTextFontColor());
            config.TextFontColor = "orange";
            Assert.Equal(Color.Blue, config.GetTextFontColor(Color.Blue));
        }
    }
}
