/*
 * Selects, builds and drives the signature-capture device for the client from the tablet XML
 * configuration. A connection name is either given by the caller or found by probing attached
 * hardware. It is then matched to a Connection node whose type attribute keys ConnectionMappings,
 * which gives the device-control class to create. The result becomes the shared active instance,
 * and the static helpers for cancel, PDF signing and the signature miniature act on shared state,
 * some from background threads. Instance methods read per-connection settings, screen images and
 * button areas from the selected node and forward signing calls to the device control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Xml;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.SignotecDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.TopazDevice;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice;
using quateza.Sdk.Biometric.Signature.Devices.QuatevioDevice;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.BezierSpline;
using quateza.Sdk.Biometric.Signature.Rendering.StepOver;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using System.IO;
using quateza.Sdk.Biometric.Signature.Devices.AxiomDevice;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Utilities.Types;
using quateza.Sdk.Biometric.Signature.Devices.WinTabDevice;
using quateza.Sdk.Biometric.Signature.Devices.MouseDevice;
using quateza.Sdk.Biometric.Signature.Devices.TabletPcDevice;
using quateza.client.Classes.DeviceHandling;
using quateza.client.Classes.Utils;
using quateza.client.Classes.Pdf;
using System.Windows.Forms;

/// <summary>
/// Each instance pairs one Connection configuration node with the device control built for it. The
/// constructor is private, so instances come only from CreateForConnection. Most other state is
/// static and shared across the process.
/// </summary>
internal sealed class SignaturePadManager
{
    private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(SignaturePadManager));

    /// <summary>
    /// Maps a connection type attribute to the device-control class to create and, optionally, the
    /// well-known devices that class handles. A null list skips the detection-permission check in
    /// CreateForConnection. Some classes appear under more than one key, so a reverse lookup by
    /// type in GetDetectedDeviceProfile gets whichever matching key the dictionary enumerates
    /// first.
    /// </summary>
    private static readonly Dictionary<string, Tuple<Type, List<WellKnownDevice>>> ConnectionMappings = new Dictionary<string, Tuple<Type, List<WellKnownDevice>>>()
    {
        { "idCloseFocusTablet", new Tuple<Type, List<WellKnownDevice>>(typeof(TabletPcDeviceControl), new List<WellKnownDevice>() { WellKnownDevices.GenericTabletPc }) },
        { "idCloseFocusMice", new Tuple<Type, List<WellKnownDevice>>(typeof(MouseDeviceControl), null) },
        { "idTablet", new Tuple<Type, List<WellKnownDevice>>(typeof(WinTabDeviceControl), null) },
        { "idSigplusStu540", new Tuple<Type, List<WellKnownDevice>>(typeof(WacomStu540DeviceControl), new List<WellKnownDevice>() { WellKnownDevices.WacomStu540 }) },
        { "idSigplusStu530", new Tuple<Type, List<WellKnownDevice>>(typeof(WacomStu530DeviceControl), new List<WellKnownDevice>() { WellKnownDevices.WacomStu530 }) },
        { "idSigplusStu520", new Tuple<Type, List<WellKnownDevice>>(typeof(WacomStu520DeviceControl), new List<WellKnownDevice>() { WellKnownDevices.WacomStu520 }) },
        { "idSigplusStu500", new Tuple<Type, List<WellKnownDevice>>(typeof(WacomStu500DeviceControl), new List<WellKnownDevice>() { WellKnownDevices.WacomStu500 }) },
        { "idSigplusStu430", new Tuple<Type, List<WellKnownDevice>>(typeof(WacomStu430DeviceControl), new List<WellKnownDevice>() { WellKnownDevices.WacomStu430 }) },
        { "idSigplusStu300", new Tuple<Type, List<WellKnownDevice>>(typeof(WacomStu300DeviceControl), new List<WellKnownDevice>() { WellKnownDevices.WacomStu300 }) },
        { "idSigplusUsb", new Tuple<Type, List<WellKnownDevice>>(typeof(WinTabDeviceControl), null) },
        { "idStepColor", new Tuple<Type, List<WellKnownDevice>>(typeof(StepOverNaturaSignPadColourDeviceControl), new List<WellKnownDevice>() { WellKnownDevices.StepOverColor, WellKnownDevices.StepOverColorSignificantPad }) },
        { "idStepMobile", new Tuple<Type, List<WellKnownDevice>>(typeof(StepOverNaturaSignPadMobileDeviceControl), new List<WellKnownDevice>() { WellKnownDevices.StepOverMobile }) },
        { "idStepStandard2", new Tuple<Type, List<WellKnownDevice>>(typeof(StepOverNaturaSignPadStandard2DeviceControl), new List<WellKnownDevice>() { WellKnownDevices.StepOverStandard2_Firmware_1X, WellKnownDevices.StepOverStandard2_Firmware_311, WellKnownDevices.StepOverStandard2_Firmware_311_2, WellKnownDevices.StepOverStandard2_Firmware_311plus }) },
        { "idStepFlawless", new Tuple<Type, List<WellKnownDevice>>(typeof(StepOverNaturaSignPadFlawlessDeviceControl), new List<WellKnownDevice>() { WellKnownDevices.StepOverFlawless, WellKnownDevices.StepOverFlawlessSignificantPad }) },
        { "idStepComfort", new Tuple<Type, List<WellKnownDevice>>(typeof(StepOverNaturaSignPadComfortDeviceControl), new List<WellKnownDevice>() { WellKnownDevices.StepOverComfort, WellKnownDevices.StepOverComfortSignificantPad }) },
        { "idOmega", new Tuple<Type, List<WellKnownDevice>>(typeof(SignotecOmegaDeviceControl), new List<WellKnownDevice>() { WellKnownDevices.SignotecOmega }) },
        { "idSigmaHid", new Tuple<Type, List<WellKnownDevice>>(typeof(SignotecSigmaDeviceControl), new List<WellKnownDevice>() { WellKnownDevices.SignotecSigma}) },
        { "idAxiom", new Tuple<Type, List<WellKnownDevice>>(typeof(AxiomDeviceControl), new List<WellKnownDevice>() { WellKnownDevices.Axiom }) },
        { "idUsbCape", new Tuple<Type, List<WellKnownDevice>>(typeof(PadDeviceReader), null) },
        {
            "idSigGemColor57"
            , new Tuple<Type, List<WellKnownDevice>>(typeof(TopazSigGemColor57DeviceControl),
                new List<WellKnownDevice>()
                {
                    WellKnownDevices.TopazHidDevice1,
                    WellKnownDevices.TopazHidDevice2
                }
            )
        },
        {
            "idSigGemLCD4x5SE"
            , new Tuple<Type, List<WellKnownDevice>>(typeof(TopazSigGemLcd4x5SeDeviceControl),
                new List<WellKnownDevice>()
                {
                    WellKnownDevices.TopazHidDevice1,
                    WellKnownDevices.TopazHidDevice2
                }
            )
        },
        {
            "idSigGemLCD1x5"
            , new Tuple<Type, List<WellKnownDevice>>(typeof(TopazSigGemLcd1x5DeviceControl),
                new List<WellKnownDevice>()
                {
                    WellKnownDevices.TopazHidDevice1,
                    WellKnownDevices.TopazHidDevice2
                }
            )
        },
        {
            "idViewSonicNT5010", new Tuple<Type, List<WellKnownDevice>>(typeof(NT5010DeviceControl
                ),
                new List<WellKnownDevice>()
                {
                    WellKnownDevices.QuatevioNT5010
                }
            )
        },
        {
            "idViewSonicPD0521", new Tuple<Type, List<WellKnownDevice>>(typeof(ViewSonicPD0521DeviceControl
                ),
                new List<WellKnownDevice>()
                {
                    WellKnownDevices.ViewSonicPD0521
                }
            )
        },
        {
            "idViewSonicPD0523", new Tuple<Type, List<WellKnownDevice>>(typeof(ViewSonicPD0524DeviceControl
                ),
                new List<WellKnownDevice>()
                {
                    WellKnownDevices.ViewSonicPD0524
                }
            )
        },
    };

    /// <summary>
    /// Set to false after the first open-connection call in InitializeSession, so that call happens
    /// once per process even though sessions are rebuilt many times.
    /// </summary>
    private static bool isFirstAxiomConnection = true;

    /// <summary>
    /// Connection name stored by StartSession. InitializeSession rebuilds the active instance from
    /// it, so it must be set before any session or cancel helper runs; otherwise
    /// CreateForConnection throws for the empty name.
    /// </summary>
    private static string currentProfileName;

    /// <summary>
    /// The single PDF page-listening session; ExecutePdfSigning closes any existing one before
    /// replacing it.
    /// </summary>
    private static SignPadDocumentViewer pdfSignatureSession;

    /// <summary>
    /// Page snapshot with the miniature frame drawn in, produced by CaptureSignatureImage and
    /// disposed by ClearSignatureImage.
    /// </summary>
    private static Bitmap signatureBitmap;

    /// <summary>
    /// Position of the miniature frame inside signatureBitmap, in bitmap pixels; Rectangle.Empty
    /// means no area is captured.
    /// </summary>
    private static Rectangle signatureBounds;

    /// <summary>
    /// Instance most recently built by InitializeSession; every call to that method replaces it.
    /// </summary>
    private static SignaturePadManager activeInstance;

    /// <summary>
    /// Held only for callers, through the static getter and setter.
    /// </summary>
    private static Image backgroundImage;

    /// <summary>
    /// Connection node of the tablet configuration this instance was built from; the relative XPath
    /// lookups for images, areas and timeouts start here.
    /// </summary>
    private XmlNode configNode;

    /// <summary>
    /// Control created from the ConnectionMappings type. It is also a WinForms control, which
    /// FitDeviceControl places into a container.
    /// </summary>
    private DeviceControlBase deviceControl;

    /// <summary>
    /// Lock shared by CancelSigningLocked and WaitBriefly, so WaitBriefly blocks until a running
    /// locked cancel finishes.
    /// </summary>
    private static readonly object SyncRoot = new object();

    private SignaturePadManager()
    {
    }

    public static string GetCurrentProfileName() => currentProfileName;

    public static void SetCurrentProfileName(string value) => currentProfileName = value;

    public static SignaturePadManager StartSession(string connectionName)
    {
        Log.Info("Selected connection is " + connectionName);

        // The instance built here is not kept; it only proves the name resolves to a connection
        // with a device control. InitializeSession below builds the instance that stays active.
        var currentDevice = CreateForConnection(connectionName, SkinDocument.Ink);
        if (currentDevice == null || currentDevice.GetDeviceControl() == null)
            throw new ApplicationException("Connection with name \"" + connectionName + "\" was not found or device not available. Please verify your configuration.");

        // The name must be stored first because InitializeSession reads it back through
        // GetCurrentProfileName.
        SetCurrentProfileName(connectionName);
        return InitializeSession(SkinDocument.Ink);
    }

    /// <summary>
    /// Probes attached hardware and returns the Name of the first configured connection whose type
    /// matches the detected device control. Probing prefers a well-known HID device, then a tablet
    /// PC, then a Wintab device, and finally falls back to the mouse. Throws when no control is
    /// built, when its class has no ConnectionMappings key, or when no Connection node with that
    /// type and a Name child exists.
    /// </summary>
    public static string GetDetectedDeviceProfile(Form parentForm)
    {
        string connectionName = string.Empty;

        Log.Debug("Detecting devices...");
        DeviceControl deviceControlBase;
        // Only HID devices are probed; other USB devices and USB-attached Android devices are
        // excluded by these parameters.
        var foundHidDevices = DeviceDetector.DetectWellKnownHidDevices(
            new DeviceDetectionParameters
            {
                DetectNonHidUsbDevices = false,
                DetectAndroidDevicesConnectedViaUsb = false
            }
        );

        // Flag passed to control constructors. It is true when the global setting is absent;
        // otherwise the setting's boolean value is used, with a null value read as false.
        // CreateForConnection computes it the same way.
        var allowWconvUsage = (AppConfiguration.GlobalConfig?.__n4040efa73718e7474261fbc0())?.__naf360cd32634503095855556() != null ? (AppConfiguration.GlobalConfig?.__n4040efa73718e7474261fbc0())?.__naf360cd32634503095855556().Value_AsBool ?? false : true;
        // When several HID devices are found, only the first one is used.
        if (foundHidDevices.Length > 0)
        {
            Log.Debug("Detected device: " + foundHidDevices[0].WellKnownDevice?.ToString());
            // Controls without the factory overload that takes the flag raise
            // MissingMethodException, and the call is repeated without it.
            try
            {
                deviceControlBase = foundHidDevices[0].WellKnownDevice.CreateDeviceControl(parentForm, allowWconvUsage);
            }
            catch (MissingMethodException)
            {
                deviceControlBase = foundHidDevices[0].WellKnownDevice.CreateDeviceControl(parentForm);
            }
        }
        else
        {
            Log.Debug("No HID device detected.");
            if (DeviceDetector.TabletPcIsAvailable())
            {
                Log.Debug("Creating tablet device.");
                deviceControlBase = new TabletPcDeviceControl(allowWconvUsage);
            }
            else
            {
                Log.Debug("No tablet PC available.");
                if (DeviceDetector.WintabDeviceIsAvailable())
                {
                    Log.Debug("Creating wintab device.");
                    deviceControlBase = new WinTabDeviceControl(allowWconvUsage);
                }
                else
                {
                    Log.Debug("Creating mouse device.");
                    deviceControlBase = new MouseDeviceControl(allowWconvUsage);
                }
            }
        }

        // Only a factory call can leave this null, since the other branches construct a control
        // directly.
        if (deviceControlBase == null)
            throw new ApplicationException("Mouse and keyboard initialization failed. Unable to find a locally attached input device.");

        string deviceTypeName = null;
        // Reverse lookup by exact runtime type, so a subclass of a mapped class finds no key. The
        // Wintab control is mapped under two keys; whichever the dictionary enumerates first is
        // used.
        foreach (var devicePair in ConnectionMappings)
        {
            if (devicePair.Value.Item1 == deviceControlBase.GetType())
            {
                deviceTypeName = devicePair.Key;
                Log.Info("Device of type " + deviceTypeName + " found: " + deviceControlBase.GetType().FullName + ".");
                break;
            }
        }

        if (string.IsNullOrEmpty(deviceTypeName))
            throw new ApplicationException("No mapping for device control " + deviceControlBase.GetType().FullName + " found.");

        // Nodes without a type attribute are skipped, and type comparison ignores case. A matching
        // node without a Name child does not end the search, so a later match can still supply the
        // name.
        foreach (XmlNode connectionNode in AppConfiguration.GlobalTablet.SelectNodes("Configuration/ConnectionList/Connection"))
        {
            if (connectionNode.Attributes["type"] != null)
            {
                if (connectionNode.Attributes["type"].Value.Equals(deviceTypeName, StringComparison.InvariantCultureIgnoreCase))
                {
                    XmlNode nameNode = connectionNode.SelectSingleNode("Name");
                    if (nameNode != null)
                    {
                        connectionName = nameNode.InnerText;
                        break;
                    }
                }
            }
        }

        if (string.IsNullOrEmpty(connectionName))
            throw new ApplicationException("No valid configuration node for device type " + deviceTypeName);

        return connectionName;
    }

    public static SignPadDocumentViewer GetPdfSignatureSession() => pdfSignatureSession;

    private static void SetPdfSignatureSession(SignPadDocumentViewer value) => pdfSignatureSession = value;

    public static Bitmap GetSignatureBitmap() => signatureBitmap;

    private static void SetSignatureBitmap(Bitmap value) => signatureBitmap = value;

    public static Rectangle GetSignatureBounds() => signatureBounds;

    private static void SetSignatureBounds(Rectangle value) => signatureBounds = value;

    /// <summary>
    /// Resets the miniature state. Bounds go to Empty and the bitmap is disposed and cleared, so
    /// HasSignatureArea reports false afterwards.
    /// </summary>
    public static void ClearSignatureImage()
    {
        SetSignatureBounds(Rectangle.Empty);

        if (GetSignatureBitmap() != null)
        {
            GetSignatureBitmap().Dispose();
            SetSignatureBitmap(null);
        }
    }

    /// <summary>
    /// True only when an active instance with a device control exists and
    /// SignPadDocumentViewer.IsSupportedControl accepts that control. Because the cast uses as, any
    /// other control type reaches that check as null.
    /// </summary>
    public static bool IsStepOverSignPad()
    {
        return GetActiveInstance() != null &&
               GetActiveInstance().GetDeviceControl() != null &&
               SignPadDocumentViewer.IsSupportedControl(GetActiveInstance().GetDeviceControl() as
                                                       StepOverSignPadDeviceControl);
    }

    /// <summary>
    /// True between a CaptureSignatureImage call and the next ClearSignatureImage, provided the
    /// active control still passes the pad check above.
    /// </summary>
    public static bool HasSignatureArea()
    {
        return IsStepOverSignPad() &&
               GetSignatureBitmap() != null &&
               GetSignatureBounds() != Rectangle.Empty;
    }

    /// <summary>
    /// Builds the miniature shown on the pad: a crop of the PDF page around the signature field,
    /// scaled so the field appears centred and framed in red. The field gets 70 percent of the pad
    /// image, with margins equal to the pad's leftover size. Those margins are then trimmed
    /// wherever the field sits too close to a page edge. The result goes to the static bitmap and
    /// bounds read by HasSignatureArea.
    /// </summary>
    public static void CaptureSignatureImage(SignatureFieldModel field, PdfViewer viewer, StepOverSignPadDeviceControl deviceControl)
    {
        // Clears any earlier miniature first, so an exception below leaves no earlier bitmap
        // behind.
        ClearSignatureImage();
        if (!SignPadDocumentViewer.IsSupportedControl(deviceControl))
            throw new ApplicationException("Device of type " + deviceControl.GetType().FullName +
                                           " is not derived from " +
                                           typeof(StepOverSignPadDeviceControl).FullName + "!");
        SizeD pdfPageSize = viewer.GetPageSize(field.GetPage());
        deviceControl.StepOverSetNextSignatureDefaultMode();
        deviceControl.PerformGetDeviceInformation();
        Size size = deviceControl.ExpectedImageSize;
        // reduce "Miniatur size"
        double pdfAspectRatio = field.GetBounds().Width / field.GetBounds().Height;
        Size preferredMiniatureSize, absoluteMiniatureSize;
        // First tries 70 percent of the pad height; if the matching width overflows the pad, 70
        // percent of the pad width is used instead. Example: a 640x480 pad and a field twice as
        // wide as high give 672x336, which is too wide, so the miniature becomes 448x224.
        preferredMiniatureSize =
            new Size((int)(size.Height * pdfAspectRatio * 0.7), (int)(size.Height * 0.7));
        if (preferredMiniatureSize.Width > size.Width)
            preferredMiniatureSize =
                new Size((int)(size.Width * 0.7), (int)((size.Width) / pdfAspectRatio * 0.7));
        /* since the miniature should appear in the center, we have to keep for both sides an area at least as high as the miniature itself */
        absoluteMiniatureSize = new Size(preferredMiniatureSize.Width + 2 * (size.Width - preferredMiniatureSize.Width),
            preferredMiniatureSize.Height + 2 * (size.Height - preferredMiniatureSize.Height));
        // The miniature sits at an offset equal to the pad's leftover size. The canvas built above
        // is twice the pad size minus the miniature, so both sides get equal margins. Continuing
        // the example: leftover 192x256, canvas 832x736, miniature at (192, 256).
        Rectangle miniaturePosition = new Rectangle(size.Width - preferredMiniatureSize.Width,
            size.Height - preferredMiniatureSize.Height, preferredMiniatureSize.Width,
            preferredMiniatureSize.Height);
        // Converts the pixel margins around the miniature into page units using field size against
        // miniature size, so they can be compared with the room the page has around the field.
        double requiredWidth = viewer.UnscaleValue(size.Width - preferredMiniatureSize.Width,
            field.GetBounds().Width, preferredMiniatureSize.Width);
        double requiredHeight = viewer.UnscaleValue(size.Height - preferredMiniatureSize.Height,
            field.GetBounds().Height, preferredMiniatureSize.Height);
        // Room between the field and each page edge. Top is measured from zero and bottom from the
        // page height. The code later pairs the page bottom with the bitmap's top margin, matching
        // the flipped Y axis used when cropping.
        double spaceLeft = field.GetBounds().Left;
        double spaceRight = pdfPageSize.Width - field.GetBounds().Right;
        double spaceTop = field.GetBounds().Top;
        double spaceBottom = pdfPageSize.Height - field.GetBounds().Bottom;
        RectangleD usedMiniaturePosition;
        // Where the page lacks room on the left, the excess is turned back into pixels. Both the
        // miniature and the canvas then shift left by it, capped at the current left margin so the
        // miniature never passes the canvas edge.
        if (requiredWidth > spaceLeft)
        {
            int diff = Math.Min(
                (int)Math.Floor(viewer.ScaleValue((int)(requiredWidth - spaceLeft), field.GetBounds().Width,
                    preferredMiniatureSize.Width)), miniaturePosition.Left);
            miniaturePosition = new Rectangle(
                new Point(miniaturePosition.X - diff, miniaturePosition.Y),
                miniaturePosition.Size);
            absoluteMiniatureSize = new Size(absoluteMiniatureSize.Width - diff, absoluteMiniatureSize.Height);
        }

        // A shortfall on the right only narrows the canvas, capped at the right margin so the
        // miniature stays inside.
        if (requiredWidth > spaceRight)
        {
            int diff = Math.Min(
                (int)Math.Floor(viewer.ScaleValue((int)(requiredWidth - spaceRight), field.GetBounds().Width,
                    preferredMiniatureSize.Width)),
                absoluteMiniatureSize.Width - miniaturePosition.Right);
            absoluteMiniatureSize = new Size(absoluteMiniatureSize.Width - diff, absoluteMiniatureSize.Height);
        }

        // The page bottom corresponds to the bitmap's top margin. A shortfall there moves the
        // miniature up and shortens the canvas, capped at the top margin.
        if (requiredHeight > spaceBottom)
        {
            int diff = Math.Min(
                (int)Math.Floor(viewer.ScaleValue((int)(requiredHeight - spaceBottom), field.GetBounds().Height,
                    preferredMiniatureSize.Height)), miniaturePosition.Top);
            miniaturePosition = new Rectangle(
                new Point(miniaturePosition.X, miniaturePosition.Y - diff), miniaturePosition.Size);
            absoluteMiniatureSize = new Size(absoluteMiniatureSize.Width, absoluteMiniatureSize.Height - diff);
        }

        // A shortfall at the page top trims only the bitmap's bottom margin, capped so the
        // miniature stays inside.
        if (requiredHeight > spaceTop)
        {
            int diff = Math.Min(
                (int)Math.Floor(viewer.ScaleValue((int)(requiredHeight - spaceTop), field.GetBounds().Height,
                    preferredMiniatureSize.Height)),
                absoluteMiniatureSize.Height - miniaturePosition.Bottom);
            absoluteMiniatureSize = new Size(absoluteMiniatureSize.Width, absoluteMiniatureSize.Height - diff);
        }

        // Recomputes the page-unit margins from the trimmed pixel margins, so the page region
        // below matches the final canvas.
        spaceLeft = viewer.UnscaleValue(miniaturePosition.Left, field.GetBounds().Width, preferredMiniatureSize.Width);
        spaceRight = viewer.UnscaleValue(absoluteMiniatureSize.Width - miniaturePosition.Right, field.GetBounds().Width,
            preferredMiniatureSize.Width);
        spaceTop = viewer.UnscaleValue(absoluteMiniatureSize.Height - miniaturePosition.Bottom, field.GetBounds().Height,
            preferredMiniatureSize.Height);
        spaceBottom = viewer.UnscaleValue(miniaturePosition.Top, field.GetBounds().Height, preferredMiniatureSize.Height);

        // Page region to crop: the field grown by the four final margins.
        usedMiniaturePosition = new RectangleD(field.GetBounds().Left - (float)spaceLeft, field.GetBounds().Top - (float)spaceTop,
            field.GetBounds().Width + (float)spaceLeft + (float)spaceRight,
            field.GetBounds().Height + (float)spaceTop + (float)spaceBottom);

        // Renders the page at twice the pad width in pixels; the page-unit region is then mapped
        // into this bitmap.
        using (Bitmap deviceImage = viewer.RenderPageBitmap(field.GetPage(), size.Width * 2, false))
        {
            int imgXOld = (int)viewer.ScaleValue(usedMiniaturePosition.Left,
                pdfPageSize.Width, deviceImage.Width);
            // Y is measured from the region's bottom because the page and bitmap Y axes run in
            // opposite directions.
            int imgYOld = (int)viewer.ScaleValue(
                pdfPageSize.Height - usedMiniaturePosition.Bottom, pdfPageSize.Height, deviceImage.Height);
            int imgWidthOld =
                (int)viewer.ScaleValue(usedMiniaturePosition.Width,
                    pdfPageSize.Width, deviceImage.Width);
            int imgHeightOld = (int)viewer.ScaleValue(
                usedMiniaturePosition.Height, pdfPageSize.Height, deviceImage.Height);

            // Clamps the crop to the rendered bitmap so a region reaching past the page edge does
            // not ask Clone for outside pixels.
            imgXOld = Math.Max(imgXOld, 0);
            imgYOld = Math.Max(imgYOld, 0);
            imgWidthOld = Math.Min(imgWidthOld, deviceImage.Width - imgXOld);
            imgHeightOld = Math.Min(imgHeightOld, deviceImage.Height - imgYOld);

            using (Bitmap clonedDeviceImage = deviceImage.Clone(
                new Rectangle(imgXOld, imgYOld, imgWidthOld, imgHeightOld), deviceImage.PixelFormat))
            {
                // The canvas bitmap is held by the static field and freed by the next
                // ClearSignatureImage.
                SetSignatureBitmap(new Bitmap(absoluteMiniatureSize.Width, absoluteMiniatureSize.Height));
                using (Graphics gfx = Graphics.FromImage(GetSignatureBitmap()))
                {
                    // The crop is stretched over the whole canvas, then the frame is drawn at the
                    // miniature's pixel position with a 2-pixel pen.
                    gfx.DrawImage(clonedDeviceImage, 0, 0, absoluteMiniatureSize.Width,
                        absoluteMiniatureSize.Height);


                    using (Pen pen = new Pen(SkinDocument.Red, 2f))
                        gfx.DrawRectangle(pen, miniaturePosition);
                }

                // Bounds are set after drawing, so HasSignatureArea turns true only once the
                // bitmap is complete.
                SetSignatureBounds(miniaturePosition);
            }
        }
    }

    public static SignaturePadManager GetActiveInstance() => activeInstance;

    private static void SetActiveInstance(SignaturePadManager value) => activeInstance = value;

    /// <summary>
    /// Every call returns a binding with the same fixed transaction identifier.
    /// </summary>
    public static IBinding CreateTransactionBinding()
    {
        return new TransactionBinding
        {
            TransactionIdentifier = "96F23F42-C4DF-42bd-89B2-EE3F5CCE6F96"
        };
    }

    /// <summary>
    /// Hashes the whole array with SHA-512; a null array throws when its length is read.
    /// </summary>
    public static IBinding CreateHashBinding(byte[] data)
    {
        return HashBinding.FromData(data, Digest.DigestAlgorithms.Sha512, 0, data.Length);
    }

    public static Image GetBackgroundImage() => backgroundImage;

    public static void SetBackgroundImage(Image value) => backgroundImage = value;

    public XmlNode GetConfigNode() => configNode;

    private void SetConfigNode(XmlNode value) => configNode = value;

    public DeviceControlBase GetDeviceControl() => deviceControl;

    private void SetDeviceControl(DeviceControlBase value) => deviceControl = value;

    /// <summary>
    /// True only for the two control types checked here; ShowIdleInformation uses it to skip those
    /// devices.
    /// </summary>
    public bool IsSignotecDevice()
    {
        if (GetDeviceControl() == null)
            return false;
        return GetDeviceControl() is SignotecOmegaDeviceControl ||
               GetDeviceControl() is SignotecSigmaDeviceControl;
    }

    /// <summary>
    /// Groups the control families that get tablet-screen handling: the idle and thank-you images
    /// and the configured confirmation mode. Returns false when there is no control.
    /// </summary>
    public bool IsTabletSignPad()
    {
        if (GetDeviceControl() == null)
            return false;
        return (GetDeviceControl() is WacomSignPadDeviceControl ||
                GetDeviceControl() is SignotecOmegaDeviceControl ||
                GetDeviceControl() is SignotecSigmaDeviceControl ||
                GetDeviceControl() is TopazSignPadDeviceControl) ||
               GetDeviceControl() is AbstractViewSonicDeviceControl;
    }

    /// <summary>
    /// No null check is needed because the is test yields false for null.
    /// </summary>
    public bool IsGxDevice()
    {
        return GetDeviceControl() is PadDeviceReader;
    }

    public bool HasScreenDevice()
    {
        if (GetDeviceControl() == null)
            return false;
        return GetDeviceControl().IsScreenDevice;
    }

    /// <summary>
    /// Only tablet sign pads read BioAuthConfirm; other controls, and an instance without a
    /// control, confirm in the client. An absent or empty node means retryCancelOnTablet. Any other
    /// text is parsed ignoring case, and an unknown name makes Enum.Parse throw.
    /// </summary>
    public BioAuthConfirmEnum GetBioAuthConfirmMode()
    {
        if (GetDeviceControl() == null)
            return BioAuthConfirmEnum.inClient;
        if (IsTabletSignPad())
        {
            XmlNode bioAuthConfirmNode = GetConfigNode().SelectSingleNode("BioAuthConfirm");
            if (bioAuthConfirmNode == null || string.IsNullOrEmpty(bioAuthConfirmNode.InnerText))
                return BioAuthConfirmEnum.retryCancelOnTablet;
            return (BioAuthConfirmEnum)Enum.Parse(typeof(BioAuthConfirmEnum), bioAuthConfirmNode.InnerText, true);
        }

        return BioAuthConfirmEnum.inClient;
    }

    /// <summary>
    /// Reads SignConfirmation the same way and defaults to waitForTimeout. Unlike
    /// GetBioAuthConfirmMode, this applies to every device type.
    /// </summary>
    public SignConfirmationEnum GetSignConfirmation()
    {
        if (GetDeviceControl() == null)
            return SignConfirmationEnum.waitForTimeout;
        XmlNode signConfirmationNode = GetConfigNode().SelectSingleNode("SignConfirmation");
        if (signConfirmationNode == null || string.IsNullOrEmpty(signConfirmationNode.InnerText))
            return SignConfirmationEnum.waitForTimeout;
        return (SignConfirmationEnum)Enum.Parse(typeof(SignConfirmationEnum), signConfirmationNode.InnerText, true);
    }

    /// <summary>
    /// Reads MinimalDwellTimeMs, defaulting to 30000 when absent or empty; text that is not an
    /// unsigned integer makes uint.Parse throw. Needs the config node that CreateForConnection
    /// sets.
    /// </summary>
    public uint GetSignTimeout()
    {
        XmlNode minimalDwellTimeMsNode = GetConfigNode().SelectSingleNode("MinimalDwellTimeMs");
        if (minimalDwellTimeMsNode == null || string.IsNullOrEmpty(minimalDwellTimeMsNode.InnerText))
            return 30000;
        return uint.Parse(minimalDwellTimeMsNode.InnerText);
    }

    /// <summary>
    /// Reads MaximalNoDataAvailableTimeMs, defaulting to 2000 when absent or empty, with the same
    /// parsing rule as GetSignTimeout.
    /// </summary>
    public uint GetConfirmTimeout()
    {
        XmlNode maximalNoDataAvailableTimeMsNode = GetConfigNode().SelectSingleNode("MaximalNoDataAvailableTimeMs");
        if (maximalNoDataAvailableTimeMsNode == null || string.IsNullOrEmpty(maximalNoDataAvailableTimeMsNode.InnerText))
            return 2000;
        return uint.Parse(maximalNoDataAvailableTimeMsNode.InnerText);
    }

    /// <summary>
    /// Builds a ClickableArea named after imageId from the first ImageId element whose text equals
    /// imageId. Its rectangle comes from the x, y, width and height attributes; a missing attribute
    /// or non-numeric value throws. NeedsSignatureData starts false.
    /// </summary>
    private static ClickableArea GetClickableArea(XmlNode areaListNode, string imageId)
    {
        // Callers pass the area node itself, and a null result yields a null area.
        string cXpath = "ClickableAreaList/ImageId[text()=\"" + imageId + "\"]";
        if (areaListNode.SelectSingleNode(cXpath) != null)
        {
            XmlNode buttonNode = areaListNode.SelectSingleNode(cXpath);
            int cx = int.Parse(buttonNode.Attributes["x"].Value);
            int cy = int.Parse(buttonNode.Attributes["y"].Value);
            int cwidth = int.Parse(buttonNode.Attributes["width"].Value);
            int cheight = int.Parse(buttonNode.Attributes["height"].Value);
            ClickableArea c = new ClickableArea
            {
                Name = imageId,
                NeedsSignatureData = false,
                Area = new Rectangle(cx, cy, cwidth, cheight)
            };
            return c;
        }

        return null;
    }

    /// <summary>
    /// Rebuilds the active instance from the stored profile name on each call, discarding the
    /// previous one. For the one control type that needs an open-connection call, that call is made
    /// only on the first such build in the process. Returns the new active instance.
    /// </summary>
    public static SignaturePadManager InitializeSession(Color inkColor)
    {
        SetActiveInstance(CreateForConnection(GetCurrentProfileName(), inkColor));
        if (GetActiveInstance() != null && GetActiveInstance().GetDeviceControl() != null &&
            (GetActiveInstance().GetDeviceControl() is AxiomDeviceControl))
        {
            if (isFirstAxiomConnection)
            {
                (GetActiveInstance().GetDeviceControl() as
                    AxiomDeviceControl).AxiomPadOpenConnection();
                isFirstAxiomConnection = false;
            }
        }

        return GetActiveInstance();
    }

    /// <summary>
    /// Resolves a connection name to its Connection node, creates the mapped device-control class
    /// and attaches a realtime ink renderer in the given colour. Throws for an empty name, an
    /// unknown name, or a class that is not a DeviceControlBase.
    /// </summary>
    private static SignaturePadManager CreateForConnection(string connectionName, Color inkColor)
    {
        if (string.IsNullOrEmpty(connectionName))
            throw new ArgumentNullException("selectedConnection");

        XmlNode selectedConnectionNode = null;
        // Name comparison ignores case, and the first match wins.
        foreach (XmlNode nameNode in AppConfiguration.GlobalTablet.SelectNodes("Configuration/ConnectionList/Connection/Name"))
        {
            if (nameNode.InnerText.Equals(connectionName, StringComparison.InvariantCultureIgnoreCase))
            {
                selectedConnectionNode = nameNode.ParentNode;
                break;
            }
        }

        if (selectedConnectionNode == null)
            throw new ArgumentException("No node with name \"" + connectionName);

        DeviceControlBase t = null;
        // A type with no ConnectionMappings key makes the dictionary indexer throw
        // KeyNotFoundException.
        string connectionType = selectedConnectionNode.Attributes["type"].Value;
        Type deviceType = ConnectionMappings[connectionType].Item1;
        if (deviceType == null)
            throw new ApplicationException("No device mapping for type " + connectionType);

        // When the mapping lists well-known devices, each non-null entry must permit detection;
        // one that does not aborts creation.
        var allowedDevices = ConnectionMappings[connectionType].Item2;
        if (allowedDevices != null &&
            allowedDevices.Any(ok => ok != null && !ok.IsAllowedToBeDetected()))
            throw new ApplicationException(
                "Can not create device control for type " + connectionType + ". Device is not allowed to get detected - " +
                "this could be caused if the CreateDeviceControl method is being used incorrectly - use " +
                "DeviceDetector.DetectWellKnownHidDevices and try to detect only one device.");

        var allowWconvUsage = (AppConfiguration.GlobalConfig?.__n4040efa73718e7474261fbc0())?.__naf360cd32634503095855556() != null ? (AppConfiguration.GlobalConfig?.__n4040efa73718e7474261fbc0())?.__naf360cd32634503095855556().Value_AsBool ?? false : true;
        object objectInstanceHolder;
        try
        {
            // Prefers a constructor taking the flag; a class without one raises
            // MissingMethodException and is built with its parameterless constructor.
            objectInstanceHolder = Activator.CreateInstance(deviceType, new object[] { allowWconvUsage });
        }
        catch (MissingMethodException)
        {
            objectInstanceHolder = Activator.CreateInstance(deviceType);
        }

        if (!(objectInstanceHolder is DeviceControlBase))
            throw new ApplicationException("Device control is not derived from DeviceControlBase for type " + connectionType);
        t = objectInstanceHolder as DeviceControlBase;

        // One pad family gets a bitmap-based renderer with its waiting indicator turned off; every
        // other control gets the Bezier spline renderer. Both draw in inkColor.
        if (t is StepOverSignPadDeviceControl)
        {
            (t as StepOverSignPadDeviceControl).StepOverDisplaySandwatch = false;
            t.RealtimeSignatureRenderer = new StepOverBitmapRealtimeSignatureRenderer(inkColor);
        }
        else
        {
            t.RealtimeSignatureRenderer =
                new BezierSplineRealtimeSignatureRenderer(inkColor);
        }

        SignaturePadManager d = new SignaturePadManager();
        d.SetConfigNode(selectedConnectionNode);
        d.SetDeviceControl(t);
        // Every control built here gets the same Name.
        d.GetDeviceControl().Name = "defaultDeviceControl";
        return d;
    }

    /// <summary>
    /// Shows the configured idle image on tablet sign pads other than the two types
    /// IsSignotecDevice checks. A failure to show it is logged, not rethrown, and the rendered
    /// image is disposed after the call.
    /// </summary>
    public void ShowIdleInformation()
    {
        if (IsTabletSignPad() && !IsSignotecDevice())
        {
            using (Image i = RenderDeviceImage(ScreenImageKind.idleImage, null))
            {
                try
                {
                    GetDeviceControl().PerformShowInformation(i);
                }
                catch (Exception x)
                {
                    Log.Warn("re-init errored", x);
                }
            }
        }
    }

    /// <summary>
    /// Same as ShowIdleInformation but with the thank-you image and without the device exclusion.
    /// </summary>
    public void ShowThankYouInformation()
    {
        if (IsTabletSignPad())
        {
            using (Image i = RenderDeviceImage(ScreenImageKind.thankYouImage, null))
            {
                try
                {
                    GetDeviceControl().PerformShowInformation(i);
                }
                catch (Exception x)
                {
                    Log.Warn("re-init errored", x);
                }
            }
        }
    }

    /// <summary>
    /// Fire-and-forget: runs CancelSigningLocked on a new thread and discards every exception,
    /// whether raised when starting the thread or inside it.
    /// </summary>
    public static void CancelSigningAsync()
    {
        Log.Debug("PerformCancelCaptureAsyncOnPreviouslySelectedConnection called");
        try
        {
            new Thread(() => { try { CancelSigningLocked(); } catch { } }).Start();
        }
        catch { }
    }

    /// <summary>
    /// Starts ExecutePdfSigning on a new thread and returns at once. Errors inside are logged by
    /// that method, and a failure to start the thread is discarded.
    /// </summary>
    public static void StartPdfSigning(string leftBottomContent, int signingProcessCount, StepOverSignPadDeviceControl deviceControl, FileHandler pdfFile)
    {
        Log.Debug("StartPdfSigning called");
        try
        {
            new Thread(() => ExecutePdfSigning(leftBottomContent, signingProcessCount, deviceControl, pdfFile)).Start();
        }
        catch { }
    }

    /// <summary>
    /// Runs CancelSession on a new thread; a failure to start it is discarded.
    /// </summary>
    public static void CancelSessionAsync()
    {
        Log.Debug("PerformStopPollingIfConnectionIsStepOverNaturaSignPadAsync called");
        try
        {
            new Thread(CancelSession).Start();
        }
        catch { }
    }

    /// <summary>
    /// Replaces the PDF signing session. The previous viewer stops listening and closes its
    /// document, then a new viewer is built from the file bytes and password and starts listening
    /// with signingProcessCount. Any exception is logged, so the background thread never sees it.
    /// </summary>
    public static void ExecutePdfSigning(string leftBottomContent, int signingProcessCount, StepOverSignPadDeviceControl deviceControl, FileHandler pdfFile)
    {
        Log.Debug("ExecutePdfSigning called");
        Log.InfoFormat("leftBottomContent = {0}", leftBottomContent ?? string.Empty);
        try
        {
            if (GetPdfSignatureSession() != null)
            {
                GetPdfSignatureSession().EndPageListen(false);
                GetPdfSignatureSession().CloseDocument();
            }

            SetPdfSignatureSession(new SignPadDocumentViewer(deviceControl, pdfFile.Data, pdfFile.GetPassword()));
            GetPdfSignatureSession().StartPageListen(signingProcessCount);
        }
        catch (Exception exception)
        {
            Log.Error("error on starting capture in background thread", exception);
        }

        Log.Debug("ExecutePdfSigning ended");
    }

    /// <summary>
    /// For the two control types checked, loads the CapturingSignatureImage file and draws it
    /// centred in an 800 by 480 area; for example, a 400x200 image goes to (200, 140). Every
    /// exception, including a failed image load, is swallowed.
    /// </summary>
    public void ShowSignatureImage()
    {
        Log.Debug("PerformAxiomIndicateInProgress called");
        try
        {
            if (GetDeviceControl() is WacomStu540DeviceControl ||
                GetDeviceControl() is WacomStu530DeviceControl)
            {
                XmlNode capturingSignatureimageNode = GetConfigNode().SelectSingleNode("CapturingSignatureImage");
                if (capturingSignatureimageNode != null && !string.IsNullOrEmpty(capturingSignatureimageNode.InnerText))
                {
                    using (Bitmap capturingSignImgBmpResized = LoadDeviceImage(capturingSignatureimageNode.InnerText))
                    {
                        (GetDeviceControl() as IDeviceImplementationWacomSignPadExtension).ShowImagePartial(
                            capturingSignImgBmpResized,
                            new Point((800 - capturingSignImgBmpResized.Width) / 2,
                                (480 - capturingSignImgBmpResized.Height) / 2));
                    }
                }
            }
        }
        catch
        {
        }

        Log.Debug("PerformAxiomIndicateInProgress ended");
    }

    /// <summary>
    /// Rebuilds the active session from the stored profile and asks its control to cancel, but only
    /// when SingleInstanceGuard grants access. The guard is released only after it was acquired. A
    /// PerformCancel failure is logged, and anything else is discarded.
    /// </summary>
    public static void CancelSession()
    {
        Log.Debug("PerformCancelCaptureAsyncOnPreviouslySelectedConnection_Thread called");
        try
        {
            var currentDh = InitializeSession(SkinDocument.Ink);
            if (currentDh != null && currentDh.GetDeviceControl() != null &&
                SingleInstanceGuard.TryAcquire())
            {
                try
                {
                    currentDh.GetDeviceControl().PerformCancel();
                }
                catch (Exception exc)
                {
                    Log
                           .Error(
                               "PerformCancelCaptureAsyncOnPreviouslySelectedConnection_Thread Lambda Expression PerformCancel got exception ",
                               exc);
                }
                finally
                {
                    SingleInstanceGuard.Release();
                }
            }
        }
        catch { }


        Log.Debug("PerformCancelCaptureAsyncOnPreviouslySelectedConnection_Thread ended");
    }

    /// <summary>
    /// Sleeps 10 ms while holding SyncRoot, so it waits for any running CancelSigningLocked and
    /// holds off a new one for that time.
    /// </summary>
    public static void WaitBriefly()
    {
        lock (SyncRoot)
        {
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// Like CancelSession but under SyncRoot, and it depends on the device. Tablet sign pads cancel
    /// and then show the idle image, the pad family in the else branch only cancels, and any other
    /// control is left alone.
    /// </summary>
    public static void CancelSigningLocked()
    {
        Log.Debug("PerformStopPollingIfConnectionIsStepOverNaturaSignPadAsync_Thread called");
        try
        {
            lock (SyncRoot)
            {
                var currentDh = InitializeSession(SkinDocument.Ink);
                if (currentDh != null && currentDh.GetDeviceControl() != null &&
                    SingleInstanceGuard.TryAcquire())
                {
                    try
                    {
                        if (currentDh.IsTabletSignPad())
                        {
                            currentDh.GetDeviceControl().PerformCancel();
                            currentDh.ShowIdleInformation();
                        }
                        else if (currentDh
                                     .GetDeviceControl() is
                                 StepOverSignPadDeviceControl)
                        {
                            currentDh.GetDeviceControl().PerformCancel();
                        }
                    }
                    catch (Exception ex)
                    {
                        Log
                            .Error(
                                "PerformStopPollingIfConnectionIsStepOverNaturaSignPadAsync_Thread Lambda Expression PerformCancel got exception ",
                                ex);
                    }
                    finally
                    {
                        SingleInstanceGuard.Release();
                    }
                }
            }
        }
        catch { }

        Log.Debug("PerformStopPollingIfConnectionIsStepOverNaturaSignPadAsync_Thread ended");
    }

    /// <summary>
    /// Looks up the retryCancelImage entry and builds the retry and cancel areas from it, returning
    /// null when no entry is configured. Neither area needs signature data.
    /// </summary>
    public ClickableAreaPair GetRetryCancelLayout()
    {
        XmlNode clickableAreaListNode = GetConfigNode().SelectSingleNode("ClickableAreaList/ImageId[text()=\"" + ScreenImageKind.retryCancelImage.ToString() + "\"]");
        if (clickableAreaListNode == null || string.IsNullOrEmpty(clickableAreaListNode.InnerText))
            return null;
        ClickableAreaPair pair = new ClickableAreaPair();
        pair.SetFirstArea(GetClickableArea(clickableAreaListNode, "retry"));
        pair.SetSecondArea(GetClickableArea(clickableAreaListNode, "cancel"));
        pair.GetFirstArea().NeedsSignatureData = false;
        pair.GetSecondArea().NeedsSignatureData = false;
        return pair;
    }

    /// <summary>
    /// Gx devices get five named areas with empty rectangles and no configuration lookup. Otherwise
    /// the entry is positiveCancelImage when withPadCancel is set and signContentImage when not,
    /// and the padCancel area is read only in the first case. Net effect of the flags below: sign
    /// needs signature data, while retry and cancel do not.
    /// </summary>
    public ClickableAreaSet CreateSignLayout(bool withPadCancel)
    {
        if (IsGxDevice())
        {
            var areas = new ClickableAreaSet();
            areas.SetFirstArea(new ClickableArea() { Name = "sign" });
            areas.SetSecondArea(new ClickableArea() { Name = "retry" });
            areas.SetThirdArea(new ClickableArea() { Name = "cancel" });
            areas.SetFourthArea(new ClickableArea() { Name = "clear" });
            areas.SetFifthArea(new ClickableArea() { Name = "padCancel" });
            return areas;
        }

        XmlNode clickableAreaListNode = GetConfigNode().SelectSingleNode("ClickableAreaList/ImageId[text()=\"" +
                                                                         (withPadCancel ? ScreenImageKind.positiveCancelImage : ScreenImageKind.signContentImage)
                                                                         .ToString() + "\"]");
        if (clickableAreaListNode == null || string.IsNullOrEmpty(clickableAreaListNode.InnerText))
            return null;
        ClickableAreaSet r = new ClickableAreaSet();
        r.SetFirstArea(GetClickableArea(clickableAreaListNode, "sign"));
        r.SetSecondArea(GetClickableArea(clickableAreaListNode, "retry"));
        r.SetThirdArea(GetClickableArea(clickableAreaListNode, "cancel"));
        r.SetFourthArea(GetClickableArea(clickableAreaListNode, "clear"));
        if (withPadCancel)
            r.SetFifthArea(GetClickableArea(clickableAreaListNode, "padCancel"));
        r.GetFirstArea().NeedsSignatureData = true;
        r.GetSecondArea().NeedsSignatureData = true;
        r.GetThirdArea().NeedsSignatureData = false;
        r.GetSecondArea().NeedsSignatureData = false;
        return r;
    }

    /// <summary>
    /// The timeout screen configures only the clear area, stored in the fourth slot; the other
    /// slots stay unset.
    /// </summary>
    public ClickableAreaSet CreateSignTimeoutLayout()
    {
        XmlNode clickableAreaListNode = GetConfigNode().SelectSingleNode("ClickableAreaList/ImageId[text()=\"" + ScreenImageKind.signTimeoutImage.ToString() + "\"]");
        if (clickableAreaListNode == null || string.IsNullOrEmpty(clickableAreaListNode.InnerText))
            return null;
        ClickableAreaSet ret = new ClickableAreaSet();
        ret.SetFourthArea(GetClickableArea(clickableAreaListNode, "clear"));
        ret.GetFourthArea().NeedsSignatureData = false;
        return ret;
    }

    /// <summary>
    /// Resolves fileName under the configured ImagePath, which sits under the application
    /// directory, and loads it. Returns null when no ImagePath is set, and the caller owns and must
    /// dispose the bitmap. Path.Combine drops the earlier parts when a later part is rooted.
    /// </summary>
    public Bitmap LoadDeviceImage(string fileName)
    {
        XmlNode imageBaseDirNode = GetConfigNode().SelectSingleNode("ImagePath");
        if (imageBaseDirNode == null || string.IsNullOrEmpty(imageBaseDirNode.InnerText))
            return null;
        string p = Path.Combine(ClientConstants.DirApp, Path.Combine(imageBaseDirNode.InnerText, fileName));
        return new Bitmap(p);
    }

    /// <summary>
    /// Loads the image configured for imageKind and, when text is given, returns a copy with the
    /// text drawn on it. The unmodified bitmap is disposed once the copy exists, so only one bitmap
    /// reaches the caller. Returns null when no image entry exists.
    /// </summary>
    public Bitmap RenderDeviceImage(ScreenImageKind imageKind, string text)
    {
        var imgNode = GetConfigNode().SelectSingleNode("ClickableAreaList/ImageId[text()=\"" + imageKind.ToString() + "\"]");
        if (imgNode == null || string.IsNullOrEmpty(imgNode.InnerText))
            return null;
        Bitmap imgClean = LoadDeviceImage(imgNode.InnerText);
        if (!string.IsNullOrEmpty(text))
        {
            // Text is drawn only when the image node has a text attribute; its x, y, size and
            // color attributes place the text.
            imgNode = GetConfigNode().SelectSingleNode("ClickableAreaList/ImageId[text()=\"" + imageKind.ToString() + "\"][@text]");
            if (imgNode != null)
            {
                int x = int.Parse(imgNode.Attributes["x"].Value);
                int y = int.Parse(imgNode.Attributes["y"].Value);
                // The size attribute gives the font size, and a missing x, y or size attribute
                // throws. A missing color attribute passes null to GetColorOrDefault, with the ink
                // colour as the default.
                int s = int.Parse(imgNode.Attributes["size"].Value);
                Color c = SkinDocument.GetColorOrDefault(imgNode.Attributes["color"]?.Value, SkinDocument.Ink);
                Bitmap imgModified = new Bitmap(imgClean);
                using (Graphics gfx = Graphics.FromImage(imgModified))
                {
                    using (Font font = new Font("Calibri", s, FontStyle.Regular))
                    {
                        using (SolidBrush s1 = new SolidBrush(c))
                        {
                            gfx.DrawString(text, font, s1, x, y);
                        }
                    }
                }

                imgClean.Dispose();
                imgClean = imgModified;
            }
        }

        return imgClean;
    }

    /// <summary>
    /// Builds a caller-owned bitmap the size of the device image and paints three layers, each
    /// stretched to full size. First comes the background colour, taken from the entry's bgcolor
    /// attribute as an HTML colour or white if absent. The optional background image goes next,
    /// then the device image on top.
    /// </summary>
    public Bitmap RenderImageOverlay(ScreenImageKind img, string text, Image background)
    {
        using (Bitmap a = RenderDeviceImage(img, text))
        {
            Bitmap bmpCleanBg = new Bitmap(a.Width, a.Height);
            using (Graphics gfxCleanBg = Graphics.FromImage(bmpCleanBg))
            {
                Color bgColor = SkinDocument.White;
                XmlNode imgNode = GetConfigNode().SelectSingleNode("ClickableAreaList/ImageId[text()=\"" + img.ToString() + "\"]/@bgcolor");
                if (imgNode != null && !string.IsNullOrEmpty(imgNode.InnerText))
                    bgColor = ColorTranslator.FromHtml(imgNode.InnerText);

                gfxCleanBg.Clear(bgColor);
                if (background != null)
                {
                    gfxCleanBg.DrawImage(background, 0, 0, bmpCleanBg.Width, bmpCleanBg.Height);
                }

                gfxCleanBg.DrawImage(a, 0, 0, bmpCleanBg.Width, bmpCleanBg.Height);
            }

            return bmpCleanBg;
        }
    }

    /// <summary>
    /// Returns the device's FinishSigning result. On inconsistent signature data, the data
    /// container, if present, is saved as XML to a temp file whose path is logged. The original
    /// exception is then rethrown with its stack, even if saving fails.
    /// </summary>
    public int FinishSignatureCapture()
    {
        try
        {
            return GetDeviceControl().FinishSigning();
        }
        catch (SignatureDataIsInconsistentException v)
        {
            Log.Error("Signature data is inconsistent", v);
            try
            {
                if (v.SignatureDataContainer != null)
                {
                    string tempFileName = Path.GetTempFileName();
                    v.SignatureDataContainer.ToXmlDocument().Save(tempFileName);
                    Log
                        .Info("The signature data has been stored to " + tempFileName +
                              " in order to help with analysing the data inconsistency issue. " +
                              "Please contact the developers and attach the file to your request.");
                }
            }
            catch (Exception x)
            {
                Log.Error("Could not save inconsistent signature data", x);
            }

            throw;
        }
    }

    /// <summary>
    /// Captured signatures are cleared before the type check, so a wrong control type still loses
    /// them before the exception.
    /// </summary>
    public void StartSigningOnGx(Image image, Rectangle rect, ClickableArea[] clickableAreas, IBinding binding)
    {
        GetDeviceControl().ClearCapturedSignatures();
        PadDeviceReader padDeviceReader = GetDeviceControl() as PadDeviceReader;
        if (padDeviceReader == null)
            throw new ApplicationException("This method may only be used with a TabletPc device. It is not supported for real signature devices.");
        padDeviceReader.PerformStartSigning(image, rect, clickableAreas, binding);
    }

    /// <summary>
    /// Clears earlier signatures so only this capture's data is held, then starts signing with the
    /// image, areas and binding.
    /// </summary>
    public void StartSigning(Image image, ClickableArea[] clickableAreas, IBinding binding)
    {
        GetDeviceControl().ClearCapturedSignatures();
        GetDeviceControl().PerformStartSigning(image, clickableAreas, binding);
    }

    /// <summary>
    /// Same as StartSigning, but also passes the device an inactivity timeout and a finish timeout
    /// in milliseconds.
    /// </summary>
    public void StartSigningWithTimeouts(Image image, ClickableArea[] clickableAreas, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding)
    {
        GetDeviceControl().ClearCapturedSignatures();
        GetDeviceControl().PerformStartSigningUsingTimeouts(image, clickableAreas, noUserInteractionTimeoutInMilliseconds, signatureFinishedTimeoutInMilliseconds, binding);
    }

    /// <summary>
    /// Places the device control inside container a. Screen devices, and the pad family when b is
    /// set, fill the container. Others keep the pad's physical aspect ratio, filling the height
    /// unless that overflows the width, and are centred. Example: a 400x300 container and a 200x100
    /// pad give a width of 600, too wide, so the result is 400x200 at (0, 50).
    /// </summary>
    public void FitDeviceControl(Control a, bool b)
    {
        GetDeviceControl().Dock = DockStyle.None;
        a.Padding = new Padding(0);
        GetDeviceControl().Margin = new Padding(0);
        GetDeviceControl().Padding = new Padding(0);
        if (HasScreenDevice() ||
            (b && IsStepOverSignPad()))
        {
            GetDeviceControl().Location = new Point(0, 0);
            GetDeviceControl().Size = a.Size;
        }
        else
        {
            DeviceInformation deviceInfo = GetDeviceControl().PerformGetDeviceInformation();
            double aspectRatio = (double)deviceInfo.PhysicalSizeInMetricUnit.Width / deviceInfo.PhysicalSizeInMetricUnit.Height;
            int height = a.Height;
            int width = (int)(aspectRatio * height);
            if (width > a.Width)
            {
                width = a.Width;
                height = (int)(width / aspectRatio);
            }

            // Sizes are kept at least 1 pixel for very small containers.
            width = width <= 0 ? 1 : width;
            height = height <= 0 ? 1 : height;
            GetDeviceControl().Location = new Point((int)((a.Width - width) / 2.0), (int)((a.Height - height) / 2.0));
            GetDeviceControl().Size = new Size(width, height);
        }

        // The control is added only after its bounds are set.
        a.Controls.Add(GetDeviceControl());
    }
}
