/*
 * Binds a managed class to a COM object that is created from the CLSID in the Guid attribute, so
 * that constructing the class creates that object and the runtime forwards every method call to
 * it. No method here has a managed body. Each one is an extern that the runtime implements, and
 * arguments are converted at the boundary: strings become BSTRs, bool becomes VARIANT_BOOL, and
 * indices pass as 16-bit shorts or 32-bit ints. The class declares no fields, so any state between
 * calls lives in the COM instance. That includes whatever an image index refers to. A failing
 * HRESULT from any call surfaces as a COMException, while a returned false is an ordinary result.
 */
namespace DYNAMICWEBTWAINCTRLLib
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.ConstrainedExecution;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// ClassInterfaceType.None keeps the runtime from building a class interface, so callers reach
    /// the object through the interfaces it implements. The ComSourceInterfaces string lists event
    /// interfaces separated by null characters, and here it ends with one. Together with
    /// _IDynamicWebTwainEvents_Event, it lets managed handlers attach to the COM object's
    /// connection-point events. FCanCreate marks the coclass as creatable, which is what makes a
    /// plain new expression work.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(("DYNAMICWEBTWAINCTRLLib._IDynamicWebTwainEvents\0"))]
    [Guid("E7DA7F8D-27AB-4EE9-8FC0-3FEC9ECFE758")]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [ComImport]
    public class DynamicWebTwainClass : IDynamicWebTwain, DynamicWebTwain, _IDynamicWebTwainEvents_Event
    {
        /// <summary>
        /// Every extern below has the same shape: InternalCall with MethodCodeType.Runtime means
        /// the runtime supplies the call, and it dispatches into the COM object rather than into
        /// managed code. Because the methods are virtual, a derived class may override them, but
        /// the override then bypasses the COM call unless it calls the base method. A bool result
        /// crosses as a VARIANT_BOOL, where 0 is false and a nonzero value such as -1 is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(1)]
        public virtual extern bool AcquireImage();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(6)]
        public virtual extern bool OpenSourceManager();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(7)]
        public virtual extern bool CloseSourceManager();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(8)]
        public virtual extern bool EnableSource();
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool DisableSource();
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool CancelAllPendingTransfers();
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool SelectSource();
        /// <summary>
        /// The index is a 16-bit short, so only values from -32768 to 32767 can be passed. The
        /// runtime does no range checking of its own, so any bounds check happens on the COM side.
        /// </summary>
        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool SelectSourceByIndex([In] short Index);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x12)]
        public virtual extern bool OpenSource();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x13)]
        public virtual extern bool CloseSource();
        /// <summary>
        /// An enum argument crosses as its underlying integer. C# lets any integer be cast to an
        /// enum type, so a value that matches no named member still reaches the COM method
        /// unchanged.
        /// </summary>
        [DispId(0x25)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool CapIfSupported([In] enumTW_MESSAGETYPE MessageType);
        [DispId(0x27)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool CapGetCurrent();
        /// <summary>
        /// DispIds here are written in a mix of decimal and hex. 40 is 0x28, which sits between
        /// CapGetCurrent at 0x27 and CapGet at 0x29. Comparing IDs means converting both to one
        /// base first.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(40)]
        public virtual extern bool CapGetDefault();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x29)]
        public virtual extern bool CapGet();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x2a)]
        public virtual extern bool CapSet();
        [DispId(0x2b)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool CapReset();
        /// <summary>
        /// get_CapItems and set_CapItems share DispId 0x34, which is 52. That marks them as the get
        /// and put halves of a single indexed COM property, which C# can only show as a pair of
        /// methods. Unlike the frame methods, the index here is a 32-bit int.
        /// </summary>
        [DispId(0x34)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern double get_CapItems([In] int Index);
        /// <summary>
        /// The value argument comes after the index. This matches the usual COM put order for an
        /// indexed property, where the new value is the last parameter.
        /// </summary>
        [DispId(0x34)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void set_CapItems([In] int Index, [In] double pVal);
        /// <summary>
        /// The string result comes back as a BSTR. The marshaler copies it into a managed string
        /// and frees the native one, so the caller owns only the managed copy. get_CapItemsString
        /// and set_CapItemsString share DispId 0x35, which is 53, as one indexed string property.
        /// </summary>
        [DispId(0x35)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string get_CapItemsString([In] int Index);
        [DispId(0x35)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void set_CapItemsString([In] int Index, [In, MarshalAs(UnmanagedType.BStr)] string pVal);
        /// <summary>
        /// The four CapGetFrame methods each return one edge of the frame at a short index, as
        /// 4-byte floats. R4 is already the default marshaling for float, so the attribute only
        /// makes it explicit. Reading a full frame takes four separate calls with the same index.
        /// </summary>
        [return: MarshalAs(UnmanagedType.R4)]
        [DispId(0x39)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern float CapGetFrameLeft([In] short Index);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x3a)]
        [return: MarshalAs(UnmanagedType.R4)]
        public virtual extern float CapGetFrameRight([In] short Index);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x3b)]
        [return: MarshalAs(UnmanagedType.R4)]
        public virtual extern float CapGetFrameTop([In] short Index);
        [return: MarshalAs(UnmanagedType.R4)]
        [DispId(60)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern float CapGetFrameBottom([In] short Index);
        /// <summary>
        /// CapSetFrame writes all four edges in one call, while reading them takes four calls. The
        /// argument order is left, top, right, bottom, which differs from CapGetFrame's method
        /// order of left, right, top, bottom. Callers mapping between the two must reorder the
        /// values.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x3d)]
        public virtual extern bool CapSetFrame([In] short Index, [In] float left, [In] float top, [In] float right, [In] float bottom);
        /// <summary>
        /// FileName is sent as a BSTR. A null managed string crosses as a null BSTR rather than an
        /// empty one.
        /// </summary>
        [DispId(0x56)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool SetFileXferInfo([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In] enumTW_FILEFORMAT FileFormat);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x73)]
        public virtual extern bool RewindPage();
        [DispId(0x74)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool FeedPage();
        [DispId(0x81)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool SaveAllAsMultiPageTIFF([In, MarshalAs(UnmanagedType.BStr)] string FileName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(130)]
        public virtual extern bool SaveAsPNG([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In] short sImageIndex);
        [DispId(0x89)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void RemoveAllImages();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x8a)]
        public virtual extern bool RemoveImage([In] short sImageIndexToBeDeleted);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x83)]
        public virtual extern bool SaveAsBMP([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In] short sImageIndex);
        [DispId(0x84)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool SaveAsJPEG([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In] short sImageIndex);
        [DispId(0x85)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool SaveAsTIFF([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In] short sImageIndex);
        [DispId(140)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool CopyToClipboard([In] short sImageIndex);
        [DispId(0x8d)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool CutToClipboard([In] short sImageIndex);
        /// <summary>
        /// get_hDIB returns a plain 32-bit int. It is a number, not an owned managed object, so
        /// dropping the result releases nothing on either side.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x8e)]
        public virtual extern int get_hDIB([In] short sImageIndex);
        /// <summary>
        /// The picture crosses as a COM interface pointer and arrives wrapped as
        /// stdole.IPictureDisp. The ComAliasName attribute only records the stdole type name for
        /// tools. The wrapper holds a COM reference until it is collected or released explicitly.
        /// </summary>
        [DispId(0x8f)]
        [return: MarshalAs(UnmanagedType.Interface)]
        [return: ComAliasName("stdole.IPictureDisp")]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern stdole.IPictureDisp get_Picture([In] short sImageIndex);
        /// <summary>
        /// The out parameters send nothing into the call; the COM side fills all four floats.
        /// GetDefaultImageLayout below has the same shape, so the two results can be compared field
        /// by field. SetImageLayout takes the same four values as inputs.
        /// </summary>
        [DispId(0x91)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool GetImageLayout(out float pLeft, out float pTop, out float pRight, out float pBottom);
        [DispId(0x92)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool SetImageLayout([In] float left, [In] float top, [In] float right, [In] float bottom);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x93)]
        public virtual extern bool ResetImageLayout();
        [DispId(0x94)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool GetDefaultImageLayout(out float pLeft, out float pTop, out float pRight, out float pBottom);
        /// <summary>
        /// DispId 310 is 0x136, which is why the next method is numbered 0x137. The FTP and HTTP
        /// methods from here on all pass server and file names as BSTRs and image indices as
        /// shorts.
        /// </summary>
        [DispId(310)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool FTPUpload([In, MarshalAs(UnmanagedType.BStr)] string FTPServer, [In] short sImageIndex, [In, MarshalAs(UnmanagedType.BStr)] string FTPRemoteFile);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x137)]
        public virtual extern bool FTPDownload([In, MarshalAs(UnmanagedType.BStr)] string FTPServer, [In, MarshalAs(UnmanagedType.BStr)] string FTPRemoteFile);
        /// <summary>
        /// The form-field methods further down, SetHTTPFormField and ClearAllHTTPFormField, take no
        /// image index and return only a bool. Any fields they set are kept by the COM instance
        /// between calls rather than in this class.
        /// </summary>
        [DispId(0x138)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool HTTPUploadThroughPost([In, MarshalAs(UnmanagedType.BStr)] string HTTPServer, [In] short sImageIndex, [In, MarshalAs(UnmanagedType.BStr)] string ActionPage, [In, MarshalAs(UnmanagedType.BStr)] string FileName);
        [DispId(0x139)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool HTTPUploadThroughPut([In, MarshalAs(UnmanagedType.BStr)] string HTTPServer, [In] short sImageIndex, [In, MarshalAs(UnmanagedType.BStr)] string HTTPRemoteFile);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x13a)]
        public virtual extern bool HTTPDownload([In, MarshalAs(UnmanagedType.BStr)] string HTTPServer, [In, MarshalAs(UnmanagedType.BStr)] string HTTPRemoteFile);
        [DispId(0x13b)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool LoadImage([In, MarshalAs(UnmanagedType.BStr)] string FileName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x13d)]
        public virtual extern bool FTPUploadAllAsMultiPageTIFF([In, MarshalAs(UnmanagedType.BStr)] string FTPServer, [In, MarshalAs(UnmanagedType.BStr)] string FTPRemoteFile);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x13e)]
        public virtual extern bool HTTPUploadAllThroughPostAsMultiPageTIFF([In, MarshalAs(UnmanagedType.BStr)] string HTTPServer, [In, MarshalAs(UnmanagedType.BStr)] string ActionPage, [In, MarshalAs(UnmanagedType.BStr)] string FileName);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x13f)]
        public virtual extern bool HTTPUploadAllThroughPutAsMultiPageTIFF([In, MarshalAs(UnmanagedType.BStr)] string HTTPServer, [In, MarshalAs(UnmanagedType.BStr)] string HTTPRemoteFile);
        [DispId(0x143)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool ShowImageEditor();
        [DispId(0x144)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool RotateLeft([In] short sImageIndex);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x145)]
        public virtual extern bool RotateRight([In] short sImageIndex);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x146)]
        public virtual extern bool Flip([In] short sImageIndex);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x147)]
        public virtual extern bool Mirror([In] short sImageIndex);
        /// <summary>
        /// Crop takes its rectangle as ints in the order left, top, right, bottom. SetImageLayout
        /// and CapSetFrame take float edges in the same order.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x148)]
        public virtual extern bool Crop([In] short sImageIndex, [In] int left, [In] int top, [In] int right, [In] int bottom);
        [DispId(0x149)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool CropToClipboard([In] short sImageIndex, [In] int left, [In] int top, [In] int right, [In] int bottom);
        /// <summary>
        /// DispId 330 is 0x14a. This method takes a width and a height as ints and returns a double
        /// that the COM object computes. The image itself is chosen by the short index.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(330)]
        public virtual extern double GetImageSize([In] short sImageIndex, [In] int iWidth, [In] int iHeight);
        /// <summary>
        /// The interpolation choice crosses as the underlying integer of enumInterpolationMethod.
        /// As with the other enums, an unnamed value is passed through unchecked.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x14b)]
        public virtual extern bool ChangeImageSize([In] short sImageIndex, [In] int iNewWidth, [In] int iNewHeight, [In] enumInterpolationMethod newVal);
        [DispId(0x14c)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool LoadDibFromClipboard();
        /// <summary>
        /// The Ex variants add an enumTW_IMAGE_TYPE argument to the matching non-Ex methods, with
        /// every earlier parameter in the same order. So each call site only needs one extra
        /// trailing argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x14e)]
        public virtual extern bool FTPUploadEx([In, MarshalAs(UnmanagedType.BStr)] string FTPServer, [In] short sImageIndex, [In, MarshalAs(UnmanagedType.BStr)] string FTPRemoteFile, [In] enumTW_IMAGE_TYPE ImageType);
        [DispId(0x14f)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool FTPDownloadEx([In, MarshalAs(UnmanagedType.BStr)] string FTPServer, [In, MarshalAs(UnmanagedType.BStr)] string FTPRemoteFile, [In] enumTW_IMAGE_TYPE ImageType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x150)]
        public virtual extern bool HTTPUploadThroughPostEx([In, MarshalAs(UnmanagedType.BStr)] string HTTPServer, [In] short sImageIndex, [In, MarshalAs(UnmanagedType.BStr)] string ActionPage, [In, MarshalAs(UnmanagedType.BStr)] string FileName, [In] enumTW_IMAGE_TYPE ImageType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x151)]
        public virtual extern bool HTTPUploadThroughPutEx([In, MarshalAs(UnmanagedType.BStr)] string HTTPServer, [In] short sImageIndex, [In, MarshalAs(UnmanagedType.BStr)] string HTTPRemoteFile, [In] enumTW_IMAGE_TYPE ImageType);
        [DispId(0x152)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool HTTPDownloadEx([In, MarshalAs(UnmanagedType.BStr)] string HTTPServer, [In, MarshalAs(UnmanagedType.BStr)] string HTTPRemoteFile, [In] enumTW_IMAGE_TYPE ImageType);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x153)]
        public virtual extern bool LoadImageEx([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In] enumTW_IMAGE_TYPE ImageType);
        /// <summary>
        /// DispId 340 is 0x154. Field names and values are separate BSTRs, and each call passes a
        /// single pair.
        /// </summary>
        [DispId(340)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool SetHTTPFormField([In, MarshalAs(UnmanagedType.BStr)] string FieldName, [In, MarshalAs(UnmanagedType.BStr)] string FieldValue);
        [DispId(0x155)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool ClearAllHTTPFormField();
        /// <summary>
        /// SetViewMode takes two counts as shorts. GetViewMode at DispId 0x167 returns the same
        /// pair through out parameters, in the same horizontal-then-vertical order.
        /// </summary>
        [DispId(0x157)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void SetViewMode([In] short sHorizontalImageCount, [In] short sVerticalImageCount);
        [DispId(0x162)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool SaveAsPDF([In, MarshalAs(UnmanagedType.BStr)] string FileName, [In] short sImageIndex);
        [DispId(0x163)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool SaveAllAsPDF([In, MarshalAs(UnmanagedType.BStr)] string FileName);
        [DispId(0x164)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool FTPUploadAllAsPDF([In, MarshalAs(UnmanagedType.BStr)] string FTPServer, [In, MarshalAs(UnmanagedType.BStr)] string FTPRemoteFile);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x165)]
        public virtual extern bool HTTPUploadAllThroughPostAsPDF([In, MarshalAs(UnmanagedType.BStr)] string HTTPServer, [In, MarshalAs(UnmanagedType.BStr)] string ActionPage, [In, MarshalAs(UnmanagedType.BStr)] string FileName);
        [DispId(0x166)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool HTTPUploadAllThroughPutAsPDF([In, MarshalAs(UnmanagedType.BStr)] string HTTPServer, [In, MarshalAs(UnmanagedType.BStr)] string HTTPRemoteFile);
        /// <summary>
        /// Neither count is read on input, because both parameters are out. The void return means
        /// any COM failure appears only as a COMException.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x167)]
        public virtual extern void GetViewMode(out short sHorizontalImageCount, out short sVerticalImageCount);
        /// <summary>
        /// SwitchImage takes two short indices, so both must fit in the 16-bit range. Passing the
        /// same index twice reaches the COM object unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x16b)]
        public virtual extern bool SwitchImage([In] short sImageIndex1, [In] short sImageIndex2);
        /// <summary>
        /// sImageType is a raw short, while the Ex methods use enumTW_IMAGE_TYPE. Any enum value
        /// passed here has to be cast to short first. The result is a 32-bit int, unlike
        /// GetImageSize, which returns a double.
        /// </summary>
        [DispId(0x16c)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern int GetImageSizeWithSpecifiedType([In] short sImageIndex, [In] short sImageType);
        /// <summary>
        /// IsBlankImage returns a VARIANT_BOOL for the image at the short index. Whether the image
        /// is blank is decided entirely by the COM object.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [DispId(0x16f)]
        public virtual extern bool IsBlankImage([In] short sImageIndex);
    }
}
