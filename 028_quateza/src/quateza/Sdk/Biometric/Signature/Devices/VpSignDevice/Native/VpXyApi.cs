using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.IO;
using System.ComponentModel;
using Microsoft.Win32;

namespace quateza.Sdk.Biometric.Signature.Devices.VpSignDevice.Native
{
    /// <summary>
    /// Encapsulates all members to interact with the vpxyapi library. Please note that a large subset of 
    /// the members correspond 1-to-1 to the native functions described in the "vPortXY file formats and 
    /// programmers guide".
    /// </summary>
    public static class VpXyApi
    {
        /// <summary>
        /// The callback for digitizer events. It uses the stdcall calling convention.
        /// </summary>
        /// <param name="option">Type of the event. It can be VPAD_SIGN_STARTED, VPAD_SIGN_FINISH, VPAD_STARTED_DOC_PAINTING, VPAD_PREPARE_DATA_FOR_BIO_STORING, VPAD_STARTED_BIO_PAINTING,
        /// VPAD_NEW_COORDINATES_ARRIVED or VPAD_ERROR_XY_TABLET_WAS_NOT_INITIALIZED.
        /// If an invalid value is specified, it is silently ignored.</param>
        /// <param name="par1">This is an integer parameter connected to option. For example if the option is VPAD_NEW_COORDINATES_ARRIVED, 
        /// this parameter is number of arrived coordinates.</param>
        /// <param name="par2">This is an integer parameter connected to option. For example if the option is VPAD_NEW_COORDINATES_ARRIVED, 
        /// this parameter is the raw pressure.</param>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void VPadEventCallback(int option, int par1, int par2);

        /// <summary>
        /// The callback called when data is available. It uses the stdcall calling convention.
        /// </summary>
        /// <param name="buffer">This is the pointer to the buffer.</param>
        /// <param name="bufferSize">Represents the memory size of the buffer.</param>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void VPadBufferCallback(IntPtr buffer, int bufferSize);

        /// <summary>
        /// This is the path to store the vPortxy agent.
        /// </summary>
        public static string VPortAgentPath;

        /// <summary>
        /// Loads the native library libvpxyapi.
        /// We need the the managed wrapper to help us with identifying the correct path to the 
        /// native library.
        /// </summary>
        /// <param name="lpFileName">The name of the native library.</param>
        /// <returns>IntPtr handle to the native library</returns>
        [DllImport("kernel32", EntryPoint = "LoadLibrary", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibrary(string lpFileName);
        
        /// <summary>
        /// Retrieves the API version.
        /// </summary>
        /// <param name="interfaceVersion">Out parameter version of the native library</param>
        /// <returns>Internal code, must be 0</returns>
        [DllImport("vpxyapi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetApiVersion(ref int interfaceVersion);

        /// <summary>
        /// Determines if at least one digitizer was found.
        /// </summary>
        /// <returns>Number of signature pads detected, 0 if no signature pad was detected.</returns>
        [DllImport("vpxyapi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetVpadStat();

        /// <summary>
        /// Retrieves a amount that is determined by the input parameter.
        /// </summary>
        /// <param name="what">Code used to determine the amount to retrieve.</param>
        /// <param name="result">Will contain the result of the call.</param>
        /// <returns>Internal code or 0.</returns>
        [DllImport("vpxyapi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetInfoInt(int what, ref int result);

        /// <summary>
        /// Retrieves a rectangle represented by left, top right, and bottom. The rectangle is determined by the input
        /// parameter what.
        /// </summary>
        /// <param name="what">Code used to determine the rectangle to retrieve.</param>
        /// <param name="left">Left value of the rectangle.</param>
        /// <param name="right">Right value of the rectangle.</param>
        /// <param name="top">TOp value of the rectangle.</param>
        /// <param name="bottom">Bottom value of the rectangle.</param>
        /// <returns>Internal code or 0.</returns>
        [DllImport("vpxyapi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetInfoRect(int what, ref int left, ref int right, ref int top, ref int bottom);

        /// <summary>
        /// Retrieves a string that is determined by the input parameter.
        /// </summary>
        /// <param name="what">Code used to determine the string to retrieve.</param>
        /// <param name="result">Address of a variable that will contain the result of the call.</param>
        /// <param name="resultLength">Number of TCHARs that point to result.</param>
        /// <returns>Internal code or 0.</returns>
        [DllImport("vpxyapi.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetInfoString(int what, IntPtr result, int resultLength);

        /// <summary>
        /// Sets an option.
        /// </summary>
        /// <param name="what">Code used to determine the option to set.</param>
        /// <param name="value">The value the option code is set to.</param>
        /// <returns>Internal code or 0.</returns>
        [DllImport("vpxyapi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetInfoInt(int what, int value);

        /// <summary>
        /// Sets a handwritten image and gives the file name of the handwritten image file.
        /// </summary>
        /// <param name="filename">Filename of image to display.</param>
        /// <returns>Internal code or 0.</returns>
        [DllImport("vpxyapi.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetImageFile(string filename);

        /// <summary>
        /// Sets a document for electronic electronic preview, also used for the closing window.
        /// </summary>
        /// <param name="filename">Filename of the document to sign.</param>
        /// <returns>Internal code or 0.</returns>
        [DllImport("vpxyapi.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetDocFile(string filename);

        /// <summary>
        /// Sets a visible electronic signature area on the captured document.
        /// </summary>
        /// <param name="visible">FALSE no signature area will be set and the next three parameters will be ignored, TRUE a signature area will be set.</param>
        /// <param name="xTopLeft">Reserved, must be 0.</param>
        /// <param name="yTopLeft">Reserved, must be 0.</param>
        /// <param name="xBottomRight">X position of the bottom right corner of the signature area on the captured document, given in PDF points.</param>
        /// <param name="yBottomRight">Y position of the bottom right corner of the signature area on the captured document, given in PDF points.</param>
        /// <returns>Internal code or 0.</returns>
        [DllImport("vpxyapi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetSignArea(int visible, int xTopLeft, int yTopLeft, int xBottomRight, int yBottomRight);

        /// <summary>
        /// Set callback procedure(s).
        /// </summary>
        /// <param name="eventCallback">Pointer to the callback function for digitizer events.</param>
        /// <param name="bufferCallback">Pointer to the callback function which is called when signature data is available.</param>
        /// <param name="bioBufferCallback">Pointer to the callback function which is called when biometric data is available.</param>
        /// <returns>Internal code or 0.</returns>
        [DllImport("vpxyapi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetCallback(VPadEventCallback eventCallback, VPadBufferCallback bufferCallback, VPadBufferCallback bioBufferCallback);

        /// <summary>
        /// Copies the biometric data into a supplied buffer.
        /// </summary>
        /// <param name="buffer">The buffer to be filled up.</param>
        /// <param name="bufferSize">The size of the buffer.</param>
        /// <returns>Internal code or 0.</returns>
        [DllImport("vpxyapi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetBioData(IntPtr buffer, int bufferSize);

        /// <summary>
        /// Cancels a running signing process.
        /// </summary>
        /// <returns>Internal code or 0.</returns>
        [DllImport("vpxyapi.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int StopSigning();
        
        /// <summary>
        /// Constructor of the VpXyApi class. Retrieves the path to the vPortxy agent installation. 
        /// </summary>
        static VpXyApi()
        {
            // # Step 1: Determine the path to the vPortxy agent. The path is read from the registry.
            string targetDir;

            // Because this is a static constructor, it runs before the first call to any member of
            // the class, including the vpxyapi imports. The library is therefore already loaded
            // from the agent directory when the runtime resolves "vpxyapi.dll" by name. On 64-bit
            // Windows, a 32-bit process reads the redirected 32-bit view of this key.
            var registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Christ\vPortxy Agent");

            // An exception thrown here reaches callers as a TypeInitializationException on their
            // first use of VpXyApi, and the type stays unusable for the rest of the AppDomain.
            if (registryKey == null)
                throw new ApplicationException("Could not read vPortxy installation path from registry.");

            // # Read the installation path from the registry key.
            {
                // A missing value and a value that is not a string both come back as null here, so
                // both are caught by the empty check below.
                var installPath = registryKey.GetValue("DeviceDrivers") as string;

                targetDir = installPath;

                if (string.IsNullOrEmpty(targetDir))
                    throw new ApplicationException("Could not read path of vPortxy agent installation from registry.");
            }

            // # Store this value so that clients of the library can read it.
            VPortAgentPath = targetDir;

            // # Step 2: call LoadLibrary on windows DLL so that it can find the Native DLL in this directory.
            IntPtr success = LoadLibrary(Path.Combine(targetDir, "vpxyapi.dll"));

            // # Check that the DLL loading worked (would be IntPtr.Zero if it fails).
            if (success == IntPtr.Zero)
            {
                // The parameterless Win32Exception takes the last Win32 error, which LoadLibrary
                // records because it is declared with SetLastError = true. It must be created
                // before any other native call can overwrite that error.
                var err = new Win32Exception();

                // # Raise standard exception to inform user of proper setup requirements.
                throw new DllNotFoundException(string.Format("Could not load one of the required dll files for vPortXY from path [{0}] " +
                                                       "Make sure you properly installed the vPortXY agent and that " +
                                                       "the SDK can properly find its installation path.", targetDir), err);
            }
        }

        /// <summary>
        /// Creates a file that contains the original picture and, below it, the COMPLETED SIGNATURE button. This file can
        /// then be used for PDF signing.
        /// </summary>
        /// <param name="image">The signature image to have the button appended.</param>
        /// <param name="appendButton">Whether the button is drawn below the image.</param>
        /// <returns>The path to the new image file with the button with an appended BMP temp file</returns>
        public static string GetPathToCombinedImageForDocSigning(Image image, bool appendButton)
        {
            // # Load the button image from the vPortxy agent installation.
            var button = Image.FromFile(Path.Combine(VpXyApi.VPortAgentPath, "CompButton.png"));

            // # Generate a temp file to put the modified picture into.
            var tempFile = Path.GetTempFileName();

            // # Build the destination image into with button and original.
            using (var target = new Bitmap(image.Width, (image.Height + button.Height), System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {

                // # Draw the image and, below it, the button.
                using (Graphics g = Graphics.FromImage(target))
                {
                    // # Fill the space with white.
                    g.Clear(Color.White);

                    // # Draw the possibly modified data into the image.
                    g.DrawImage(image, 0, 0, image.Width, image.Height);

                    // # Only add button if requested.
                    if (appendButton)
                    {
                        // The button is drawn at its own size from the left edge, directly under
                        // the image. Example: a 400x200 image with a 300x60 button gives a 400x260
                        // bitmap, with the button at x 0-300, y 200-260 and white to its right; a
                        // wider button is cut off at the image width. Without appendButton the
                        // bottom button.Height rows stay white. Transparent parts of either
                        // picture come out white because of the Clear and the 24-bit format.
                        g.DrawImage(button, 0, image.Height, button.Width, button.Height);
                    }
                }

                // # Save the image data into the temporary file and have a complete image.
                target.Save(tempFile, ImageFormat.Bmp);
            }

            // The caller owns this file and nothing here deletes it. It holds BMP data even though
            // GetTempFileName gives it a .tmp extension.
            return tempFile;
        }
    }
}
