using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using quateza.WorkstepController.Types;
using quateza.WorkstepController.Types.FinalizeWorkstep;
using quateza.WorkstepController.Types.FormFilling;
using quateza.WorkstepController.Types.RenderingConfiguration;
using quateza.WorkstepController.Types.SignAnywhere;
using quateza.WorkstepController.Types.SignAnywhere.AuthenticationMethods;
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

        [Theory] // 047-05, 047-07 .. 047-10, 047-16, 047-18: each part reads its XML and writes the same XML back
        [InlineData(typeof(SignaturePluginConfiguration), "<signaturePluginConfiguration><PluginId>p1</PluginId></signaturePluginConfiguration>")]
        [InlineData(typeof(ReadingTaskInfo), "<ReadingTaskInfo positionUnit=\"Millimeters\" positionReferenceCorner=\"Lower_Left\"><ReadingTask id=\"r\" pageNumber=\"1\" DocRefNumber=\"1\"><Position positionX=\"25.4\" positionY=\"0\" width=\"25.4\" height=\"50.8\" /></ReadingTask></ReadingTaskInfo>")]
        [InlineData(typeof(FinalizeActions), "<FinalizeActions><Timestamp DocRefNumbers=\"1\" /><LockForms /></FinalizeActions>")]
        [InlineData(typeof(ReceiverInformation), "<receiverInformation><userInformation><firstName>A</firstName><lastName>B</lastName><eMail>a@b.c</eMail></userInformation><showQuatevioDisposableDisclaimer>0</showQuatevioDisposableDisclaimer></receiverInformation>")]
        [InlineData(typeof(Agreements), "<Agreements><english><Text>I agree</Text><Header>H</Header></english></Agreements>")]
        [InlineData(typeof(AuthenticationMethodCollection), "<AuthenticationMethods><AuthenticationMethod provider=\"Pin\" /><AuthenticationMethod code=\"\" codeGenerationTime=\"\" phonenumber=\"\" transactionId=\"\" provider=\"Sms\" /></AuthenticationMethods>")]
        [InlineData(typeof(FillPdfFormsConfiguration), "<fillPdfFormsConfiguration><textBox id=\"name\" generatedId=\"\" docRefNumber=\"1\"><Value>Jane</Value></textBox><checkBox id=\"ok\" generatedId=\"\" docRefNumber=\"1\"><IsChecked>1</IsChecked></checkBox></fillPdfFormsConfiguration>")]
        [InlineData(typeof(Pdf2ImageConfiguration), "<Pdf2ImageConfiguration><dpi>150</dpi><imageFormat>png</imageFormat><compressionLevel>50</compressionLevel><colorDepth>Color16M</colorDepth><pages><Page docRefNumber=\"1\" number=\"2\" /></pages><clearForms>0</clearForms><enforceReRender>0</enforceReRender><docRefNumber>1</docRefNumber></Pdf2ImageConfiguration>")]
        public void RoundTripsItsXml(Type type, string xml)
        {
            MethodInfo fromXElement = type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).FirstOrDefault(m => m.Name == "FromXElement");
            object[] args = new object[] { XElement.Parse(xml), false }.Take(fromXElement?.GetParameters().Length ?? 1).ToArray();
            var part = (ConfigElement)(fromXElement != null ? fromXElement.Invoke(null, args) : Activator.CreateInstance(type, args));
            Assert.Equal(xml, part.ToXml(true));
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

        [Theory] // parser rules the jobs rest on: a missing value without default, unreadable values and unknown enum names
        [InlineData("<Task type=\"SignField\" DocRefNumber=\"x\" />")]
        [InlineData("<Task type=\"SignField\" enabled=\"maybe\" />")]
        [InlineData("<Task type=\"Sign\" />")]
        public void RejectsUnreadableValues(string task)
        {
            Assert.ThrowsAny<ApplicationException>(() => Task.FromXElement(XElement.Parse(task)));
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
