using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using log4net.Appender;
using log4net.Config;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using quateza.client.Classes.DeviceHandling;
using quateza.client.Classes.PdfHandling.Types;
using quateza.Sdk.Biometric.Signature.Devices.MouseDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Pdf;
using Xunit;

// Jobs 022-18, 20, 21, 30, 31, 34, 35, 43 and 45: signing, fields, settings and the signing device.
public class SignTests : ClientTest, IDisposable
{
    // The configuration the tests change is put back after each test.
    private readonly AppConfigFile global = AppConfiguration.GlobalConfig, user = AppConfiguration.UserConfig;
    private readonly XmlDocument tablet = AppConfiguration.GlobalTablet;

    public void Dispose()
    {
        AppConfiguration.GlobalConfig = global;
        AppConfiguration.UserConfig = user;
        AppConfiguration.GlobalTablet = tablet;
    }

    static SignatureFieldModel NewField(bool signed = false)
    {
        var field = new SignatureFieldModel(new ParsedSignatureField());
        field.SetSigned(signed);
        return field;
    }

    static void LoadConfig()
    {
        AppConfiguration.LoadGlobalConfig();
        AppConfiguration.LoadUserConfig();
    }

    // Job 022-18: SignDocuments picks the method (ResolveSignMethod) and hands the field to
    // PdfSignController.SignItem → PdfSigningJob; both stop at their first setting (hidden root),
    // the job before it touches the document. The field stays unsigned and pending.
    [Fact]
    public void SigningStopsAtTheMethodAndDigestSettings()
    {
        LoadConfig();
        var field = NewField();
        Assert.Throws<XPathException>(() => SignHelper.ResolveSignMethod(field));
        PdfSignController session = DocumentTests.Opened();
        session.PendingSignatures.Add(field);
        var stop = Assert.Throws<XPathException>(() => session.SignItem(field, new SignatureOptions(), true, null));
        Assert.Contains("getDigestAlgorithm", stop.StackTrace);
        Assert.False(field.IsSigned());
        Assert.Contains(field, session.PendingSignatures);
    }

    // The sign actions of each method come from its name; Ask and POS inline have none.
    [Theory]
    [InlineData(SignMethod.Ask, "")]
    [InlineData(SignMethod.Tablet, "Tablet")]
    [InlineData(SignMethod.Stamp, "Stamp")]
    [InlineData(SignMethod.Stamp_AND_Tablet, "Tablet,Stamp")]
    [InlineData(SignMethod.Stamp_AND_Certificate, "Stamp,Certificate")]
    [InlineData(SignMethod.TabletPOSinline, "")]
    public void SignActionsComeFromTheMethodName(SignMethod method, string actions)
    {
        var allowed = Enum.GetValues(typeof(SignAction)).Cast<SignAction>().Where(a => SignHelper.IsActionAllowed(method, a));
        Assert.Equal(actions, string.Join(",", allowed));
    }

    // The method list of the sign dialogs: Ask and POS inline only when allowed, tablet or stamp
    // methods hidden on request; a method not in the list selects the first (and reports true).
    [Theory]
    [InlineData(false, false, false, false, "Tablet,Stamp,Stamp_AND_Tablet,Stamp_AND_Certificate")]
    [InlineData(true, true, false, false, "Ask,Tablet,Stamp,Stamp_AND_Tablet,Stamp_AND_Certificate,TabletPOSinline")]
    [InlineData(true, true, true, false, "Ask,Stamp,Stamp_AND_Certificate")]
    [InlineData(false, false, false, true, "Tablet")]
    public void MethodListShowsWhatTheDialogOffers(bool ask, bool inline, bool hideTablet, bool hideStamp, string shown)
    {
        var combo = new ComboBox();
        SignMethodItem.FillComboBox(combo, ask, inline, hideTablet, hideStamp);
        Assert.Equal(shown, string.Join(",", combo.Items.Cast<SignMethodItem>().Select(i => i.SignMethod)));
        Assert.Equal(!shown.Contains("Stamp,"), SignMethodItem.SelectMethodInCombo(combo, SignMethod.Stamp));
        Assert.Equal(shown.Contains("Stamp,") ? SignMethod.Stamp : SignMethod.Tablet, ((SignMethodItem)combo.SelectedItem).SignMethod);
    }

    [Theory]
    [InlineData("stamp_CERTIFICATE", SignMethod.Stamp_AND_Certificate)]
    [InlineData("tabletposinline", SignMethod.TabletPOSinline)]
    [InlineData("pen", SignMethod.Ask)]
    [InlineData(null, SignMethod.Ask)]
    public void SignMethodSettingsParse(string text, SignMethod method)
    {
        Assert.Equal(method, SignMethodParser.ParseSignMethod(text));
    }

    // Job 022-20: "Copy" and "Paste" read their sign method setting before AddSignature, and stop
    // there. Placing fields (SignatureFieldAdder) skips an empty list and stops at the engine else.
    [Fact]
    public void CopyAndPasteStopAtTheirSignMethodSetting()
    {
        LoadConfig();
        Assert.Throws<XPathException>(() => AppConfiguration.GlobalConfig.GetCopySignMethod());
        Assert.Throws<XPathException>(() => AppConfiguration.GlobalConfig.GetPasteSignMethod());
        PdfSignController session = DocumentTests.Opened();
        session.PlaceItems(new SignatureFieldModel[0], false);
        var field = NewField();
        session.PendingSignatures.Add(field);
        Assert.Throws<TypeInitializationException>(() => session.PlaceItem(field, false));
        Assert.Contains(field, session.PendingSignatures);
    }

    // Job 022-21: the field overlay stops at its skin images (their names are hidden); removing a
    // field and turning the pages stop at the engine; a signed field is never removed.
    [Fact]
    public void EditingFieldsStopsAtTheSkinAndTheEngine()
    {
        var skin = Assert.Throws<NullReferenceException>(() => SignatureOverlay.GetInstance());
        Assert.Contains("CreateImageButton", skin.StackTrace);
        PdfSignController session = DocumentTests.Opened();
        var signed = NewField(true);
        session.FileSignatures.Add(signed);
        session.RemoveItem(signed);
        Assert.Contains(signed, session.FileSignatures);
        Assert.Throws<TypeInitializationException>(() => session.RemoveItem(NewField()));
        Assert.Throws<TypeInitializationException>(() => new PageRotationOperation(session).RotatePages(new ReadOnlyCollection<SignatureFieldModel>(new[] { signed })));
    }

    // The field menu: on a user node "sign all" while a field is unsigned, on a field node "sign"
    // unless it is signed. Removing waits for the delete permission, which needs the settings.
    [Theory]
    [InlineData(false, false, true, true)]
    [InlineData(false, true, true, false)]
    [InlineData(true, false, false, true)]
    [InlineData(true, true, false, false)]
    public void FieldMenuOffersWhatTheNodeAllows(bool fieldNode, bool firstSigned, bool secondSigned, bool sign)
    {
        var tree = new SignatureTreeView();
        var user = tree.Nodes.Add("signer");
        user.Nodes.Add(new TreeNode { Tag = NewField(firstSigned) });
        user.Nodes.Add(new TreeNode { Tag = NewField(secondSigned) });
        tree.SelectedNode = fieldNode ? user.Nodes[0] : user;
        var menu = new SignatureFieldMenu(tree);
        menu.SetPermissions(new ControlEnablementManager());
        typeof(SignatureFieldMenu).GetMethod("OnMenuOpening", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, null);
        Assert.Equal(sign, DocumentTests.Field<ToolStripMenuItem>(menu, "SecondMenuItem").Enabled);
        Assert.False(DocumentTests.Field<ToolStripMenuItem>(menu, "FirstMenuItem").Enabled);
    }

    // Job 022-30: the settings dialog stops at its first setting (ScreenTests); the certificate
    // picker it opens for the default and fallback certificate lists what it gets, and OK returns
    // the chosen one.
    [Fact]
    public void CertificatePickerReturnsTheChosenCertificate()
    {
        var keys = new RsaKeyPairGenerator();
        keys.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
        AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();
        var generator = new X509V3CertificateGenerator();
        generator.SetSerialNumber(BigInteger.One);
        generator.SetSubjectDN(new X509Name("CN=Signer"));
        generator.SetIssuerDN(new X509Name("CN=Signer"));
        generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
        generator.SetNotAfter(DateTime.UtcNow.AddDays(1));
        generator.SetPublicKey(pair.Public);
        var cert = new X509Certificate2(generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private)).GetEncoded());
        var dialog = new CertificateSelectionDialog(new PendingRequest());
        dialog.SetCertificates(new X509Certificate2Collection(cert));
        var picker = DocumentTests.Field<CertificatePickerControl>(dialog, "picker");
        dialog.Shown += (s, e) => { picker.SelectCertificateByThumbprint(null); DocumentTests.Field<Button>(dialog, "okButton").PerformClick(); };
        Assert.Equal(DialogResult.OK, dialog.ShowDialog());
        Assert.Equal(cert.Thumbprint, dialog.GetSelectedCertificate().Thumbprint);

        // the row chosen and then unselected again: OK returns no certificate
        dialog = new CertificateSelectionDialog(new PendingRequest());
        dialog.SetCertificates(new X509Certificate2Collection(cert));
        picker = DocumentTests.Field<CertificatePickerControl>(dialog, "picker");
        dialog.Shown += (s, e) => { picker.SelectCertificateByThumbprint(null); DocumentTests.Field<ListView>(picker, "lv_CertList").Items[0].Selected = false; DocumentTests.Field<Button>(dialog, "okButton").PerformClick(); };
        Assert.Equal(DialogResult.OK, dialog.ShowDialog());
        Assert.Null(dialog.GetSelectedCertificate());
    }

    // Job 022-31: "reset user settings" (UserConfigNotice → OnResetSettingClicked) stops at its
    // first statement, the user setting under the hidden root.
    [Fact]
    public void ResetUserSettingsStopsAtTheUserSetting()
    {
        LoadConfig();
        var window = (MainForm2)FormatterServices.GetUninitializedObject(typeof(MainForm2));
        GC.SuppressFinalize(window);
        var stop = Assert.Throws<TargetInvocationException>(() => typeof(MainForm2).GetMethod("OnResetSettingClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { null, EventArgs.Empty }));
        Assert.IsType<XPathException>(stop.InnerException);
    }

    static void UseTablet(string connections)
    {
        AppConfiguration.GlobalTablet = new XmlDocument();
        AppConfiguration.GlobalTablet.LoadXml("<Configuration><ConnectionList>" + connections + "</ConnectionList></Configuration>");
    }

    // Job 022-34: device detection (HandleLoad → GetDetectedDeviceProfile) stops at its first
    // setting; without a global config it finds no HID pad, tablet or WinTab here and takes the
    // mouse, whose connection in tablet.config names the profile that StartSession starts.
    [Fact]
    public void DeviceDetectionStopsAtItsSettingElseTakesTheMouse()
    {
        LoadConfig();
        Assert.Throws<XPathException>(() => SignaturePadManager.GetDetectedDeviceProfile(null));
        AppConfiguration.GlobalConfig = null;
        UseTablet("<Connection type='idTablet'><Name>Pen</Name></Connection><Connection type='idCloseFocusMice'><Name>Mouse</Name></Connection>");
        Assert.Equal("Mouse", SignaturePadManager.GetDetectedDeviceProfile(null));
        Assert.IsType<MouseDeviceControl>(SignaturePadManager.StartSession("Mouse").GetDeviceControl());
        Assert.Throws<ArgumentException>(() => SignaturePadManager.StartSession("Other"));
        UseTablet("<Connection type='idTablet'><Name>Pen</Name></Connection>");
        Assert.Throws<ApplicationException>(() => SignaturePadManager.GetDetectedDeviceProfile(null));
    }

    // The device choice: tablet by default; the extra option only for the other kinds, the info
    // row only for "anywhere"; OK closes with OK.
    [Theory]
    [InlineData(null, "Tablet", false, false)]
    [InlineData("rbMobile", "Mobile", true, false)]
    [InlineData("rbAnywhere", "Anywhere", true, true)]
    public void DeviceChoiceShowsWhatTheKindNeeds(string radio, string mode, bool extra, bool info)
    {
        var dialog = new SignOptionsDialog(new PendingRequest());
        bool extraShown = false, infoShown = false;
        dialog.Shown += (s, e) =>
        {
            if (radio != null)
                DocumentTests.Field<RadioButton>(dialog, radio).Checked = true;
            extraShown = DocumentTests.Field<CheckBox>(dialog, "cbExtraOption").Visible;
            infoShown = DocumentTests.Field<Control>(dialog, "flowLayoutPanel1").Visible;
            DocumentTests.Field<Button>(dialog, "btnOK").PerformClick();
        };
        Assert.Equal(DialogResult.OK, dialog.ShowDialog());
        Assert.Equal(mode, dialog.GetSelectedMode().ToString());
        Assert.Equal(extra, extraShown);
        Assert.Equal(info, infoShown);
    }

    // Job 022-35: the pad screens come from the connection's images (ImagePath, ImageId); the
    // mouse has no pad screen, so idle and thank-you show nothing. A text is drawn where the image
    // node has a text attribute. The document on a StepOver pad stops at the engine.
    [Fact]
    public void PadScreensComeFromTheConnectionImages()
    {
        string images = Path.Combine(Home, "pad");
        Directory.CreateDirectory(images);
        foreach (string name in new[] { "idleImage", "retryCancelImage" })
            using (var bmp = new Bitmap(40, 20))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.Clear(Color.White);
                bmp.Save(Path.Combine(images, name), System.Drawing.Imaging.ImageFormat.Png);
            }
        AppConfiguration.GlobalConfig = null;
        UseTablet("<Connection type='idStepColor'><Name>Pad</Name></Connection>");
        var stepOver = (StepOverSignPadDeviceControl)SignaturePadManager.StartSession("Pad").GetDeviceControl();
        var memory = new MemoryAppender();
        BasicConfigurator.Configure(memory);
        SignaturePadManager.ExecutePdfSigning("", 1, stepOver, DocumentTests.Opened().PdfFile);
        Assert.Null(SignaturePadManager.GetPdfSignatureSession());
        Assert.Contains(memory.GetEvents(), e => e.ExceptionObject is pdftron.Common.PDFNetException);

        UseTablet("<Connection type='idCloseFocusMice'><Name>Mouse</Name><ImagePath>" + images + "</ImagePath><ClickableAreaList>" +
            "<ImageId>idleImage</ImageId><ImageId text='1' x='0' y='0' size='12' color='Black'>retryCancelImage</ImageId></ClickableAreaList></Connection>");
        SignaturePadManager pad = SignaturePadManager.StartSession("Mouse");
        pad.ShowIdleInformation();
        pad.ShowThankYouInformation();
        Assert.Equal(40, pad.RenderDeviceImage(ScreenImageKind.idleImage, "ignored").Width);
        Assert.Null(pad.RenderDeviceImage(ScreenImageKind.thankYouImage, null));
        Bitmap retry = pad.RenderDeviceImage(ScreenImageKind.retryCancelImage, "Retry");
        Assert.Contains(Enumerable.Range(0, 40).SelectMany(x => Enumerable.Range(0, 20).Select(y => retry.GetPixel(x, y))), c => c.R < 128);
    }

    // Job 022-35: the pad's retry/cancel and sign areas come from the areas listed under the
    // connection's image entry (each with x, y, width and height); an image that is not listed
    // gives no layout.
    [Fact]
    public void PadAreasComeFromTheConnectionsImageEntries()
    {
        AppConfiguration.GlobalConfig = null;
        string areas = "<ClickableAreaList><ImageId x='10' y='20' width='30' height='40'>sign</ImageId><ImageId x='50' y='20' width='30' height='40'>retry</ImageId>" +
            "<ImageId x='90' y='20' width='30' height='40'>cancel</ImageId><ImageId x='130' y='20' width='30' height='40'>clear</ImageId></ClickableAreaList>";
        UseTablet("<Connection type='idCloseFocusMice'><Name>Mouse</Name><ClickableAreaList><ImageId>retryCancelImage" + areas + "</ImageId>" +
            "<ImageId>signContentImage" + areas + "</ImageId></ClickableAreaList></Connection>");
        SignaturePadManager pad = SignaturePadManager.StartSession("Mouse");

        ClickableAreaPair retryCancel = pad.GetRetryCancelLayout();
        Assert.Equal(new Rectangle(50, 20, 30, 40), retryCancel.GetFirstArea().Area);
        Assert.Equal("cancel", retryCancel.GetSecondArea().Name);
        ClickableAreaSet sign = pad.CreateSignLayout(false);
        Assert.Equal(new Rectangle(10, 20, 30, 40), sign.GetFirstArea().Area);
        Assert.True(sign.GetFirstArea().NeedsSignatureData);
        Assert.Equal(new Rectangle(130, 20, 30, 40), sign.GetFourthArea().Area);
        Assert.Null(pad.CreateSignTimeoutLayout());
    }

    // Job 022-43: both sign dialogs lay out their controls and stop at the session's signing
    // options, which only an opened document sets (the open stops at the engine).
    [Fact]
    public void SignDialogsStopAtTheSessionsOptions()
    {
        var request = new PendingRequest();
        request.SetPayload(DocumentTests.Opened());
        Assert.Null(request.GetPayload().Options);
        Assert.Throws<NullReferenceException>(() => new SignatureDialog(request, NewField(), SignMethod.Tablet, true, null, new X509Certificate2Collection(), AppConfiguration.DisplayScale, Rectangle.Empty));
        Assert.Throws<NullReferenceException>(() => new SignatureDialog2(request, NewField(), null));
    }

    // The stamp image picker of the sign dialog: images of both folders (one folder read once, a
    // file that is no image skipped), the chosen one reported with its path; upload needs the
    // user's folder.
    [Theory]
    [InlineData(false, 2)]
    [InlineData(true, 1)]
    public void ImagePickerListsBothFoldersOnce(bool sameFolder, int count)
    {
        string name = StringResolver.GetString(-378132843);
        string[] folders = { Path.Combine(Home, Guid.NewGuid().ToString("N")), Path.Combine(Home, Guid.NewGuid().ToString("N")) };
        foreach (string folder in folders)
        {
            Directory.CreateDirectory(folder);
            using (var bmp = new Bitmap(4, 4))
                bmp.Save(Path.Combine(folder, name), System.Drawing.Imaging.ImageFormat.Png);
        }
        File.WriteAllText(Path.Combine(folders[0], "x" + name), "no image");
        ImagePicker.DefaultImageFolder = folders[0];
        ImagePicker.UserImageFolder = sameFolder ? folders[0] : folders[1];
        try
        {
            var picker = new ImagePicker();
            var list = DocumentTests.Field<ListBox>(picker, "_fileSelector");
            Assert.Equal(count, list.Items.Count);
            Assert.True(DocumentTests.Field<Button>(picker, "_btnUploadDefaultFile").Enabled);
            string chosen = null;
            picker.AddSelectionHandler((s, e) => chosen = e.GetPayload().Key);
            list.SelectedIndex = count - 1;
            Assert.Equal(Path.Combine(ImagePicker.UserImageFolder, name), chosen);
            Assert.NotNull(picker.GetSelectedImage());
        }
        finally
        {
            ImagePicker.DefaultImageFolder = ImagePicker.UserImageFolder = null;
        }
    }

    // Job 022-45: the sign options form (signer, reason, location, layout) stops at its default
    // sign method setting; the PIN and confirmation dialogs lay out and close with their result,
    // OK only once a PIN is typed.
    [Fact]
    public void DialogsWithoutCallerLayOutAndReturnTheirResult()
    {
        LoadConfig();
        var stop = Assert.Throws<XPathException>(() => new SignOptionsForm(new PendingRequest(), NewField()));
        Assert.Contains("SignOptionsForm", stop.StackTrace);

        var pin = new PinEntryDialog(new PendingRequest());
        var ok = DocumentTests.Field<Button>(pin, "buttonOk");
        bool enabledEmpty = true;
        pin.Shown += (s, e) => { enabledEmpty = ok.Enabled; DocumentTests.Field<TextBox>(pin, "textBox").Text = "1234"; ok.PerformClick(); };
        Assert.Equal(DialogResult.OK, pin.ShowDialog());
        Assert.False(enabledEmpty);
        Assert.Equal("1234", pin.GetPin());

        var confirm = new ConfirmationDialog("Sign?");
        confirm.Shown += (s, e) => DocumentTests.Field<Button>(confirm, "buttonCancelEnh1").PerformClick();
        Assert.Equal(DialogResult.Cancel, confirm.ShowDialog());
        Assert.Equal("Sign?", DocumentTests.Field<Label>(confirm, "labelInstructions").Text);
    }
}
