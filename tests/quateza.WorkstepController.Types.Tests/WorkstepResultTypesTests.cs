using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Xml.Linq;
using quateza.WorkstepController.Types.Auditing;
using quateza.WorkstepController.Types.Exceptions;
using quateza.WorkstepController.Types.FormFilling;
using quateza.WorkstepController.Types.SignAnywhere.Auditing;
using Xunit;

namespace quateza.WorkstepController.Types.Tests
{
    public class WorkstepResultTypesTests
    {
        [Theory] // 047-23: positions become points from the upper left corner (the unit is scaled before the corner is moved)
        [InlineData("Millimeters", "Upper_Left", 72, 0, 72, 144)]
        [InlineData("Millimeters", "Lower_Left", 72, 698, 72, 144)]
        [InlineData("PdfUnits", "Lower_Right", 544.2, 791.2, 25.4, 50.8)]
        public void ConvertsReadingTaskPositionsToUpperLeftPoints(string unit, string corner, double x, double y, double width, double height)
        {
            var workstep = new WorkstepConfiguration(XElement.Parse("<workstepConfiguration><ReadingTaskInfo positionUnit=\"" + unit + "\" positionReferenceCorner=\"" + corner + "\">"
                + "<ReadingTask id=\"r\" pageNumber=\"1\" DocRefNumber=\"1\"><Position positionX=\"25.4\" positionY=\"0\" width=\"25.4\" height=\"50.8\" /></ReadingTask></ReadingTaskInfo></workstepConfiguration>"), new ParsingDefinition());

            workstep.UpdatePositionsToUpperLeft(new Dictionary<int, List<SizeF>> { { 1, new List<SizeF> { new SizeF(595, 842) } } });

            RectangleFloat position = workstep.ReadingTaskInformation.ReadingTasks[0].Position;
            Assert.Equal(new[] { x, y, width, height }, new[] { position.X, position.Y, position.Width, position.Height }.Select(v => Math.Round(v, 1)));
            Assert.Equal(Enums.ReferenceCorners.Upper_Left, workstep.ReadingTaskInformation.ReferenceCorner);
            Assert.Equal(Enums.PositionUnits.PdfUnits, workstep.ReadingTaskInformation.PositionUnit);
        }

        [Fact] // 047-19: an audit trail event is written under its class name and read back by GeneralAuditTrailEvent
        public void WritesAndReadsAuditTrailEvents()
        {
            var header = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("X-Forwarded-For", "not a host!") };
            var written = new BasicAuditTrailEvent("Server", "Signed", "signed page 1", "not a host!", "agent", "1.5", "2.5", "Graz", "", "10", "de", null, new List<int> { 1, 3 }, header);

            var read = (BasicAuditTrailEvent)GeneralAuditTrailEvent.FromXElement(XElement.Parse(written.ToXml(true)));

            Assert.Equal(new[] { "Signed", "signed page 1", "Graz", "de" }, new[] { read.EventType, read.Description, read.GeolocationCity, read.UsedLanguage });
            Assert.Equal(new[] { 1, 3 }, read.DocRefNumbers);
            Assert.True(read.UserHostAddressValidationFailed);
            Assert.Null(GeneralAuditTrailEvent.FromXElement(XElement.Parse("<Other />")));
        }

        [Fact] // 047-15, 047-19: the checkbox texts of a disposable certificate disclaimer are kept in its audit text and through its XML
        public void KeepsDisclaimerCheckboxTexts()
        {
            var info = new AuditTrailDisposableDisclaimerInfo { CheckboxesTexts = new[] { "I agree", "I consent" } };
            var texts = new DisposableCertificateDisclaimerTexts { Text = "Terms", CheckboxesTexts = new[] { "I agree, fully", "", "Yes" } };

            Assert.Equal("\nCheckbox-Nr. 1: I agree,\nCheckbox-Nr. 2: I consent", info.GetDisposableCertificateDisclaimerCheckboxesAsString());
            Assert.Equal(texts.CheckboxesTexts, DisposableCertificateDisclaimerTexts.FromXElement(XElement.Parse(texts.ToXml(true))).CheckboxesTexts);
            Assert.Contains("<CheckboxesTexts>I agree,Yes</CheckboxesTexts>", new DisposableCertificateDisclaimerTexts { Text = "Terms", CheckboxesTexts = new[] { "I agree", "Yes" } }.ToXml(true));
        }

        [Fact] // 047-13: a workstep information of an older server (no envelope) is read into one document and written so that it reads back the same
        public void RoundTripsClientWorkstepInformation()
        {
            string written = new ClientWorkstepInformation(XElement.Parse("<WorkStepInformation><NumPages>2</NumPages><DocumentName>a.pdf</DocumentName><AuthenticationNecessary>1</AuthenticationNecessary><Policy />"
                + "<AuthenticationInformation expiryDateOfAccessToken=\"2030-01-02T03:04:05Z\"><userInformation><firstName>A</firstName><lastName>B</lastName><eMail>a@b.c</eMail></userInformation></AuthenticationInformation></WorkStepInformation>")).ToXml(true);

            var read = new ClientWorkstepInformation(XElement.Parse(written));

            Assert.Equal(new object[] { 2, "a.pdf", true, "A" }, new object[] { read.NumberOfPages, read.DocumentName, read.AuthenticationNecessary, read.AuthenticationInformation.UserInformation.FirstName });
            Assert.Equal(written, read.ToXml(true));
        }

        [Fact] // 047-24: once configured, parse errors come as WorkstepConfigurationException and wrong input as GeneralWorkstepException
        public void ConfiguredParserRaisesWorkstepExceptions()
        {
            SspWorkstepConfigurationParser.Configure();

            Assert.Throws<WorkstepConfigurationException>(() => InputValidationBase.FromXElementFactory(XElement.Parse("<inputValidation><type>email</type><format>x</format></inputValidation>")));
            var error = Assert.Throws<GeneralWorkstepException>(() => new InputValidationEmail(XElement.Parse("<inputValidation><type>email</type></inputValidation>")).ValidateInput("no-mail"));
            Assert.False(string.IsNullOrEmpty(error.SupportId));
        }
    }
}
