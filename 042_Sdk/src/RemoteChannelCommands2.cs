/*
 * Wraps single remote calls to the signature pad's interface, each sent through an
 * AbstractRemoteChannel. Every method passes CallMethod a remote method name, an array of argument
 * data types (or null when the call takes no arguments) and an array listing the result types it
 * expects. The method then casts elements of the returned object array to plain .NET values. The
 * class holds no state, so calls can be made in any order; any ordering the pad needs is left to
 * the caller. Most calls pass 2000 as a final argument, while HitTest, QueryRegion, SetLocked,
 * GetDeviceInformation and SetActive leave it off.
 */
using System;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices.RemoteChannelDevice.RemoteChannel.Channel;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Rendering.CubicSpline;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

internal sealed partial class RemoteChannelCommands2
{
   #region Methods
   
   public static bool IsReady(AbstractRemoteChannel channel)
   {
      // Only one result type is declared, so element 0 is the only result and is unboxed straight
      // to bool.
      return (bool)channel.CallMethod("IStepOverSignPad::isInputDataAvailable", null, new Type[] { typeof(BoolDataType) }, 2000)[0];
   }
   
   /// <summary>
   /// The raw array is returned uncast, so the caller must treat element 0 as a bool and element 1
   /// as an int, in the order of the declared result types.
   /// </summary>
   public static object[] ReadBoolAndInt(AbstractRemoteChannel channel)
   {
      return channel.CallMethod("IStepOverSignPad::getSignature", null, new Type[] { typeof(BoolDataType), typeof(SignedInt32DataType) }, 2000);
   }
   
   public static object[] ExecuteCommand(AbstractRemoteChannel channel)
   {
      // A single VoidDataType result is declared, so the returned array carries no useful value;
      // callers need it only to know the call finished.
      return channel.CallMethod("IStepOverSignPad::capturePreviews", null, new Type[] { typeof(VoidDataType) }, 2000);
   }
   
   public static ClockwiseRotation GetRotation(AbstractRemoteChannel channel)
   {
      int orientation = (int)channel.CallMethod("IStepOverSignPad::getDefaultOrientation", null, new Type[] { typeof(SignedInt32DataType) }, 2000)[0];
      // The int is cast to the enum without a range check, so a value outside the defined
      // rotations still comes back as a ClockwiseRotation.
      return (ClockwiseRotation)orientation;
   }
   
   public static void SetRotation(AbstractRemoteChannel channel, ClockwiseRotation orientation)
   {
      // The enum goes out as its underlying int, the same form GetRotation reads back, so the two
      // calls round-trip.
      channel.CallMethod("IStepOverSignPad::setDefaultOrientation", new DataType[] { new SignedInt32DataType((int)orientation) }, new Type[] { typeof(VoidDataType) }, 2000);
   }
   
   public static bool HitTest(AbstractRemoteChannel channel, int feedbackType, int signingParadigm)
   {
      return (bool)channel.CallMethod("IStepOverSignPad::requestFeedback", new DataType[] { new SignedInt32DataType(feedbackType), new SignedInt32DataType(signingParadigm) }, new Type[] { typeof(BoolDataType) })[0];
   }
   
   public static Rectangle QueryRegion(AbstractRemoteChannel channel, int pageNumber, Size maximumBounds)
   {
      object[] objects = channel.CallMethod("IStepOverSignPad::getDocumentImageBounds", new DataType[] { new SignedInt32DataType(pageNumber), new SignedInt32DataType(maximumBounds.Width), new SignedInt32DataType(maximumBounds.Height) }, new Type[] { typeof(SignedInt32DataType), typeof(SignedInt32DataType), typeof(SignedInt32DataType), typeof(SignedInt32DataType) });
      // The four results are read as x, y, width and height, matching the Rectangle constructor.
      // For example, 10, 20, 300 and 400 give a rectangle whose Right is 310 and whose Bottom is
      // 420.
      return new Rectangle((int)objects[0], (int)objects[1], (int)objects[2], (int)objects[3]);
   }
   
   public static int GetInt32Value(AbstractRemoteChannel channel)
   {
      return (int)channel.CallMethod("IStepOverSignPad::getPageCount", null, new Type[] { typeof(SignedInt32DataType) }, 2000)[0];
   }
   
   public static Bitmap RenderBitmap(AbstractRemoteChannel channel, int page, Bitmap preferredBitmap, Rectangle relativeBounds, int samplingRateHint, PressureMode pressureMode, Color pressureColor)
   {
      // The preferred bitmap is turned into PNG bytes by RemoteChannelCommands3.ImageToPngBytes
      // and sent zlib-wrapped. The bounds go as Left, Top, Width and Height, and the colour goes
      // as four separate 0–255 ints in A, R, G, B order. The returned bytes are read as an encoded
      // image.
      using (var bitmapMemoryStream = new System.IO.MemoryStream((byte[])channel.CallMethod("IStepOverSignPad::getDocumentImage", new DataType[] { new SignedInt32DataType(page), new ZlibCompressedByteArrayDataType(RemoteChannelCommands3.ImageToPngBytes(channel, preferredBitmap)), new SignedInt32DataType(relativeBounds.Left), new SignedInt32DataType(relativeBounds.Top), new SignedInt32DataType(relativeBounds.Width), new SignedInt32DataType(relativeBounds.Height), new SignedInt32DataType(samplingRateHint), new SignedInt32DataType((int)pressureMode), new SignedInt32DataType(pressureColor.A), new SignedInt32DataType(pressureColor.R), new SignedInt32DataType(pressureColor.G), new SignedInt32DataType(pressureColor.B) }, new Type[] { typeof(ByteArrayDataType) }, 2000)[0]))
      {
         // GDI+ needs the source stream to stay open for the life of an image loaded with
         // Image.FromStream. Copying it into a new Bitmap lets the using block dispose the stream
         // safely.
         return new Bitmap(Image.FromStream(bitmapMemoryStream));
      }
   }
   
   public static bool GetBoolFlag(AbstractRemoteChannel channel)
   {
      return (bool)channel.CallMethod("IStepOverSignPad::hasPhysicalSignature", null, new Type[] { typeof(BoolDataType) }, 2000)[0];
   }
   
   public static void SetEnabled(AbstractRemoteChannel channel, bool useVirtualPad)
   {
      channel.CallMethod("IStepOverSignPad::setUseVirtualPad", new DataType[] { new BoolDataType(useVirtualPad) }, new Type[] { typeof(VoidDataType) }, 2000);
   }
   
   public static bool GetStatusFlag(AbstractRemoteChannel channel)
   {
      return (bool)channel.CallMethod("IStepOverSignPad::getUseAndroidVirtualPad", null, new Type[] { typeof(BoolDataType) }, 2000)[0];
   }
   
   public static void SetVisible(AbstractRemoteChannel channel, bool useAndroidVirtualPad)
   {
      channel.CallMethod("IStepOverSignPad::setUseAndroidVirtualPad", new DataType[] { new BoolDataType(useAndroidVirtualPad) }, new Type[] { typeof(VoidDataType) }, 2000);
   }
   
   public static void Reset(AbstractRemoteChannel channel)
   {
      channel.CallMethod("IStepOverSignPad::activateVirtualPad", null, new Type[] { typeof(VoidDataType) }, 2000);
   }
   
   public static void ConfigureMode(AbstractRemoteChannel channel, bool useWindow, int windowTitleId)
   {
      channel.CallMethod("IStepOverSignPad::startSignature", new DataType[] { new BoolDataType(useWindow), new SignedInt32DataType(windowTitleId) }, new Type[] { typeof(VoidDataType) }, 2000);
   }
   
   public static UserClicked GetUserClick(AbstractRemoteChannel channel)
   {
      // The int is narrowed to byte before the enum cast. In an unchecked context only the low 8
      // bits survive, so 257 would become 1.
      return (UserClicked)(byte)(int)channel.CallMethod("IStepOverSignPad::getClickedButton", null, new Type[] { typeof(SignedInt32DataType) }, 2000)[0];
   }
   
   public static void SetLocked(AbstractRemoteChannel channel, bool isPairingEnabled)
   {
      channel.CallMethod("IStepOverSignPad::pairingEnabled", new DataType[] { new BoolDataType(isPairingEnabled) }, new Type[] { typeof(VoidDataType) });
   }
   
   public static DeviceInformation GetDeviceInformation(AbstractRemoteChannel channel)
   {
      // The null is cast explicitly to DataType[] to send no arguments. The single UTF-8 string
      // result is handed to DeviceInformation.FromXmlString for parsing.
      DeviceInformation deviceInformation = DeviceInformation.FromXmlString((string)channel.CallMethod("IStepOverSignPad::getDeviceInformationXML", (DataType[])null, new Type[] { typeof(Utf8StringDataType) })[0]);
      return deviceInformation;
   }
   
   public static void SetActive(AbstractRemoteChannel channel, bool isWelcomeScreenEnabled)
   {
      channel.CallMethod("IStepOverSignPad::setWelcomeScreenEnabled", new DataType[] { new BoolDataType(isWelcomeScreenEnabled) }, new Type[] { typeof(VoidDataType) });
   }
   
   #endregion
}
