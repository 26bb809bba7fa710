/*
 * Declares the managed view of a COM dual interface whose members act on a native image store,
 * with images addressed by 16-bit indexes. Nothing here runs in managed code: a COM object
 * obtained elsewhere is cast to IDynamicWebTwain, the runtime callable wrapper asks it for this
 * interface by GUID, and each call is forwarded through the vtable in declaration order or, for
 * late-bound callers, through IDispatch by DispId. Most members report success as a VARIANT_BOOL,
 * and a failure HRESULT is thrown as COMException. Members such as CapGet, CapSet and CapReset
 * take no arguments, so what they act on lives in the COM object's own state.
 */
namespace DYNAMICWEBTWAINCTRLLib {
    using System;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// ComImport means the runtime never implements this interface; a cast from a COM object
    /// succeeds only if that object answers QueryInterface for the GUID below, otherwise it throws
    /// InvalidCastException. With no InterfaceType attribute, a ComImport interface defaults to
    /// dual, so early-bound calls index the vtable by member position after the IUnknown and
    /// IDispatch slots. Reordering, inserting or removing a member shifts every slot after it and
    /// sends calls to the wrong native method.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeLibTypeAttribute(System.Runtime.InteropServices.TypeLibTypeFlags.FDispatchable | System.Runtime.InteropServices.TypeLibTypeFlags.FDual)]
    [System.Runtime.InteropServices.GuidAttribute("7301B3FF-3C10-4A3D-9416-2D79C286BAED")]
    public interface IDynamicWebTwain {
        
        /// <summary>
        /// DispIds are used only for IDispatch calls, while vtable calls go by position; the two
        /// must both agree with the native type library. Without PreserveSig the native HRESULT is
        /// checked by the marshaler, so the bool here is the [out, retval] value: false is an
        /// ordinary result, while a failing HRESULT raises COMException instead.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(1)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool AcquireImage();
        
        [System.Runtime.InteropServices.DispIdAttribute(6)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool OpenSourceManager();
        
        [System.Runtime.InteropServices.DispIdAttribute(7)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool CloseSourceManager();
        
        [System.Runtime.InteropServices.DispIdAttribute(8)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool EnableSource();
        
        [System.Runtime.InteropServices.DispIdAttribute(9)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool DisableSource();
        
        [System.Runtime.InteropServices.DispIdAttribute(10)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool CancelAllPendingTransfers();
        
        [System.Runtime.InteropServices.DispIdAttribute(11)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool SelectSource();
        
        /// <summary>
        /// Index is a short, so callers holding an int must cast, and only values from -32768 to
        /// 32767 can be passed; any range check beyond that is left to the native side.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(13)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool SelectSourceByIndex([System.Runtime.InteropServices.In()] short Index);
        
        [System.Runtime.InteropServices.DispIdAttribute(18)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool OpenSource();
        
        [System.Runtime.InteropServices.DispIdAttribute(19)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool CloseSource();
        
        /// <summary>
        /// MessageType is passed by value as the enum's underlying integer, so the managed enum
        /// values must equal the native constants.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(37)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool CapIfSupported([System.Runtime.InteropServices.In()] DYNAMICWEBTWAINCTRLLib.enumTW_MESSAGETYPE MessageType);
        
        /// <summary>
        /// The capability calls take no arguments and return only a flag; results land in the COM
        /// object's state and are read back through get_CapItems or get_CapItemsString.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(39)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool CapGetCurrent();
        
        [System.Runtime.InteropServices.DispIdAttribute(40)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool CapGetDefault();
        
        [System.Runtime.InteropServices.DispIdAttribute(41)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool CapGet();
        
        [System.Runtime.InteropServices.DispIdAttribute(42)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool CapSet();
        
        [System.Runtime.InteropServices.DispIdAttribute(43)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool CapReset();
        
        /// <summary>
        /// get_CapItems and set_CapItems share DispId 52 because they form one indexed property:
        /// IDispatch tells them apart by the property-get and property-put flags, while in the
        /// vtable they are two separate slots, getter first.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(52)]
        double get_CapItems([System.Runtime.InteropServices.In()] int Index);
        
        /// <summary>
        /// The put accessor takes the index first and the new value last, matching the COM
        /// convention that the property value is the final argument.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(52)]
        void set_CapItems([System.Runtime.InteropServices.In()] int Index, [System.Runtime.InteropServices.In()] double pVal);
        
        /// <summary>
        /// The returned BSTR is converted to a managed string and freed by the marshaler, so the
        /// caller owns only the managed copy.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(53)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
        string get_CapItemsString([System.Runtime.InteropServices.In()] int Index);
        
        /// <summary>
        /// Shares DispId 53 with get_CapItemsString; pVal is converted to a BSTR that exists only
        /// for the duration of the call.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(53)]
        void set_CapItemsString([System.Runtime.InteropServices.In()] int Index, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string pVal);
        
        /// <summary>
        /// Each frame edge comes from its own call, so reading one frame takes four round trips
        /// with the same Index; the float is the [out, retval] value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(57)]
        float CapGetFrameLeft([System.Runtime.InteropServices.In()] short Index);
        
        [System.Runtime.InteropServices.DispIdAttribute(58)]
        float CapGetFrameRight([System.Runtime.InteropServices.In()] short Index);
        
        [System.Runtime.InteropServices.DispIdAttribute(59)]
        float CapGetFrameTop([System.Runtime.InteropServices.In()] short Index);
        
        [System.Runtime.InteropServices.DispIdAttribute(60)]
        float CapGetFrameBottom([System.Runtime.InteropServices.In()] short Index);
        
        /// <summary>
        /// Sets all four edges in one call, unlike the four separate getters above; arguments go in
        /// left, top, right, bottom order, which differs from the getters' declaration order.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(61)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool CapSetFrame([System.Runtime.InteropServices.In()] short Index, [System.Runtime.InteropServices.In()] float left, [System.Runtime.InteropServices.In()] float top, [System.Runtime.InteropServices.In()] float right, [System.Runtime.InteropServices.In()] float bottom);
        
        /// <summary>
        /// FileFormat travels as the enum's underlying integer; FileName is marshaled as a BSTR for
        /// the call only.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(86)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool SetFileXferInfo([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName, [System.Runtime.InteropServices.In()] DYNAMICWEBTWAINCTRLLib.enumTW_FILEFORMAT FileFormat);
        
        [System.Runtime.InteropServices.DispIdAttribute(115)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool RewindPage();
        
        [System.Runtime.InteropServices.DispIdAttribute(116)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool FeedPage();
        
        /// <summary>
        /// Takes no image index, unlike SaveAsPNG and the other single-image savers, so it writes
        /// the whole image set to one file.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(129)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool SaveAllAsMultiPageTIFF([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        /// <summary>
        /// sImageIndex selects one image; its short type limits the addressable range to 32767 as
        /// with every other image index here.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(130)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool SaveAsPNG([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName, [System.Runtime.InteropServices.In()] short sImageIndex);
        
        /// <summary>
        /// One of the few void members: with no retval the only failure signal is a COMException
        /// from a failing HRESULT.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(137)]
        void RemoveAllImages();
        
        /// <summary>
        /// Returns a VARIANT_BOOL like the savers; removing an image may change which image later
        /// indexes refer to, so indexes read before the call should not be reused without checking.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(138)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool RemoveImage([System.Runtime.InteropServices.In()] short sImageIndexToBeDeleted);
        
        /// <summary>
        /// Declared after RemoveImage although its DispId is lower; the order follows the vtable,
        /// not the DispIds, so members must not be sorted.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(131)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool SaveAsBMP([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName, [System.Runtime.InteropServices.In()] short sImageIndex);
        
        [System.Runtime.InteropServices.DispIdAttribute(132)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool SaveAsJPEG([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName, [System.Runtime.InteropServices.In()] short sImageIndex);
        
        [System.Runtime.InteropServices.DispIdAttribute(133)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool SaveAsTIFF([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName, [System.Runtime.InteropServices.In()] short sImageIndex);
        
        [System.Runtime.InteropServices.DispIdAttribute(140)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool CopyToClipboard([System.Runtime.InteropServices.In()] short sImageIndex);
        
        [System.Runtime.InteropServices.DispIdAttribute(141)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool CutToClipboard([System.Runtime.InteropServices.In()] short sImageIndex);
        
        /// <summary>
        /// The handle comes back as a plain 32-bit int with no marshaling conversion; the caller
        /// gets the raw value.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(142)]
        int get_hDIB([System.Runtime.InteropServices.In()] short sImageIndex);
        
        /// <summary>
        /// The picture is marshaled as a COM interface pointer and wrapped in a runtime callable
        /// wrapper; ComAliasName only records the type library name for tools and does not change
        /// marshaling.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(143)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [return: System.Runtime.InteropServices.ComAliasNameAttribute("stdole.IPictureDisp")]
        stdole.IPictureDisp get_Picture([System.Runtime.InteropServices.In()] short sImageIndex);
        
        /// <summary>
        /// The four out floats are written by the native side before return; the bool tells whether
        /// the values are meaningful.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(145)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool GetImageLayout(out float pLeft, out float pTop, out float pRight, out float pBottom);
        
        /// <summary>
        /// Inputs mirror GetImageLayout's outputs in the same order, so a value read by one can be
        /// passed straight to the other.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(146)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool SetImageLayout([System.Runtime.InteropServices.In()] float left, [System.Runtime.InteropServices.In()] float top, [System.Runtime.InteropServices.In()] float right, [System.Runtime.InteropServices.In()] float bottom);
        
        [System.Runtime.InteropServices.DispIdAttribute(147)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool ResetImageLayout();
        
        /// <summary>
        /// Same out-parameter shape as GetImageLayout, so callers can compare current and default
        /// layouts field by field.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(148)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool GetDefaultImageLayout(out float pLeft, out float pTop, out float pRight, out float pBottom);
        
        /// <summary>
        /// Three BSTR-or-short arguments in server, image index, remote file order; swapping the
        /// two strings compiles fine but sends the wrong values.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(310)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool FTPUpload([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FTPServer, [System.Runtime.InteropServices.In()] short sImageIndex, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FTPRemoteFile);
        
        [System.Runtime.InteropServices.DispIdAttribute(311)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool FTPDownload([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FTPServer, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FTPRemoteFile);
        
        /// <summary>
        /// ActionPage and FileName are separate BSTRs after the image index; the server string
        /// comes first.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(312)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool HTTPUploadThroughPost([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string HTTPServer, [System.Runtime.InteropServices.In()] short sImageIndex, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string ActionPage, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        [System.Runtime.InteropServices.DispIdAttribute(313)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool HTTPUploadThroughPut([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string HTTPServer, [System.Runtime.InteropServices.In()] short sImageIndex, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string HTTPRemoteFile);
        
        [System.Runtime.InteropServices.DispIdAttribute(314)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool HTTPDownload([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string HTTPServer, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string HTTPRemoteFile);
        
        [System.Runtime.InteropServices.DispIdAttribute(315)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool LoadImage([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        /// <summary>
        /// The All variants drop the image index and take the whole set, so each has one argument
        /// fewer than its single-image counterpart.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(317)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool FTPUploadAllAsMultiPageTIFF([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FTPServer, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FTPRemoteFile);
        
        [System.Runtime.InteropServices.DispIdAttribute(318)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool HTTPUploadAllThroughPostAsMultiPageTIFF([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string HTTPServer, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string ActionPage, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        [System.Runtime.InteropServices.DispIdAttribute(319)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool HTTPUploadAllThroughPutAsMultiPageTIFF([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string HTTPServer, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string HTTPRemoteFile);
        
        [System.Runtime.InteropServices.DispIdAttribute(323)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool ShowImageEditor();
        
        [System.Runtime.InteropServices.DispIdAttribute(324)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool RotateLeft([System.Runtime.InteropServices.In()] short sImageIndex);
        
        [System.Runtime.InteropServices.DispIdAttribute(325)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool RotateRight([System.Runtime.InteropServices.In()] short sImageIndex);
        
        [System.Runtime.InteropServices.DispIdAttribute(326)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool Flip([System.Runtime.InteropServices.In()] short sImageIndex);
        
        [System.Runtime.InteropServices.DispIdAttribute(327)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool Mirror([System.Runtime.InteropServices.In()] short sImageIndex);
        
        /// <summary>
        /// Crop coordinates are ints while the image index stays a short; a rectangle with left 10,
        /// top 20, right 110, bottom 220 is passed in exactly that order.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(328)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool Crop([System.Runtime.InteropServices.In()] short sImageIndex, [System.Runtime.InteropServices.In()] int left, [System.Runtime.InteropServices.In()] int top, [System.Runtime.InteropServices.In()] int right, [System.Runtime.InteropServices.In()] int bottom);
        
        /// <summary>
        /// Same argument list as Crop, so the two calls can share one rectangle.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(329)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool CropToClipboard([System.Runtime.InteropServices.In()] short sImageIndex, [System.Runtime.InteropServices.In()] int left, [System.Runtime.InteropServices.In()] int top, [System.Runtime.InteropServices.In()] int right, [System.Runtime.InteropServices.In()] int bottom);
        
        /// <summary>
        /// Returns a double rather than a flag, so this call has no VARIANT_BOOL success value;
        /// failures show only as COMException.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(330)]
        double GetImageSize([System.Runtime.InteropServices.In()] short sImageIndex, [System.Runtime.InteropServices.In()] int iWidth, [System.Runtime.InteropServices.In()] int iHeight);
        
        /// <summary>
        /// The interpolation choice is passed as the enum's underlying integer after the new width
        /// and height.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(331)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool ChangeImageSize([System.Runtime.InteropServices.In()] short sImageIndex, [System.Runtime.InteropServices.In()] int iNewWidth, [System.Runtime.InteropServices.In()] int iNewHeight, [System.Runtime.InteropServices.In()] DYNAMICWEBTWAINCTRLLib.enumInterpolationMethod newVal);
        
        [System.Runtime.InteropServices.DispIdAttribute(332)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool LoadDibFromClipboard();
        
        /// <summary>
        /// The Ex members repeat their base member's arguments and add an enumTW_IMAGE_TYPE last;
        /// each occupies its own vtable slot, so they are not overloads at the COM level.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(334)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool FTPUploadEx([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FTPServer, [System.Runtime.InteropServices.In()] short sImageIndex, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FTPRemoteFile, [System.Runtime.InteropServices.In()] DYNAMICWEBTWAINCTRLLib.enumTW_IMAGE_TYPE ImageType);
        
        [System.Runtime.InteropServices.DispIdAttribute(335)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool FTPDownloadEx([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FTPServer, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FTPRemoteFile, [System.Runtime.InteropServices.In()] DYNAMICWEBTWAINCTRLLib.enumTW_IMAGE_TYPE ImageType);
        
        [System.Runtime.InteropServices.DispIdAttribute(336)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool HTTPUploadThroughPostEx([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string HTTPServer, [System.Runtime.InteropServices.In()] short sImageIndex, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string ActionPage, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName, [System.Runtime.InteropServices.In()] DYNAMICWEBTWAINCTRLLib.enumTW_IMAGE_TYPE ImageType);
        
        [System.Runtime.InteropServices.DispIdAttribute(337)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool HTTPUploadThroughPutEx([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string HTTPServer, [System.Runtime.InteropServices.In()] short sImageIndex, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string HTTPRemoteFile, [System.Runtime.InteropServices.In()] DYNAMICWEBTWAINCTRLLib.enumTW_IMAGE_TYPE ImageType);
        
        [System.Runtime.InteropServices.DispIdAttribute(338)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool HTTPDownloadEx([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string HTTPServer, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string HTTPRemoteFile, [System.Runtime.InteropServices.In()] DYNAMICWEBTWAINCTRLLib.enumTW_IMAGE_TYPE ImageType);
        
        /// <summary>
        /// Same Ex pattern: the plain LoadImage keeps its own slot and DispId, and this one adds
        /// only the trailing ImageType.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(339)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool LoadImageEx([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName, [System.Runtime.InteropServices.In()] DYNAMICWEBTWAINCTRLLib.enumTW_IMAGE_TYPE ImageType);
        
        /// <summary>
        /// Form fields are set on the COM object's state by separate calls before an upload;
        /// ClearAllHTTPFormField takes no arguments and acts on that same state.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(340)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool SetHTTPFormField([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FieldName, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FieldValue);
        
        [System.Runtime.InteropServices.DispIdAttribute(341)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool ClearAllHTTPFormField();
        
        /// <summary>
        /// Takes two shorts for the horizontal and vertical counts and returns nothing, so bad
        /// values surface only as a COMException.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(343)]
        void SetViewMode([System.Runtime.InteropServices.In()] short sHorizontalImageCount, [System.Runtime.InteropServices.In()] short sVerticalImageCount);
        
        [System.Runtime.InteropServices.DispIdAttribute(354)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool SaveAsPDF([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName, [System.Runtime.InteropServices.In()] short sImageIndex);
        
        /// <summary>
        /// Follows the same single-image and whole-set split as the TIFF savers, with only a file
        /// name.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(355)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool SaveAllAsPDF([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        [System.Runtime.InteropServices.DispIdAttribute(356)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool FTPUploadAllAsPDF([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FTPServer, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FTPRemoteFile);
        
        [System.Runtime.InteropServices.DispIdAttribute(357)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool HTTPUploadAllThroughPostAsPDF([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string HTTPServer, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string ActionPage, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string FileName);
        
        [System.Runtime.InteropServices.DispIdAttribute(358)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool HTTPUploadAllThroughPutAsPDF([System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string HTTPServer, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string HTTPRemoteFile);
        
        /// <summary>
        /// Counterpart of SetViewMode that returns its two counts through out shorts; the HRESULT
        /// is the only result.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(359)]
        void GetViewMode(out short sHorizontalImageCount, out short sVerticalImageCount);
        
        /// <summary>
        /// Takes two image indexes, both shorts, and reports success as a VARIANT_BOOL.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(363)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool SwitchImage([System.Runtime.InteropServices.In()] short sImageIndex1, [System.Runtime.InteropServices.In()] short sImageIndex2);
        
        /// <summary>
        /// Unlike the other members taking an image type, sImageType is a plain short, so an
        /// enumTW_IMAGE_TYPE value must be cast; the result is an int rather than a flag.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(364)]
        int GetImageSizeWithSpecifiedType([System.Runtime.InteropServices.In()] short sImageIndex, [System.Runtime.InteropServices.In()] short sImageType);
        
        /// <summary>
        /// The final vtable slot in this declaration: a member added after it is reached only if
        /// the native interface has a matching slot in that position.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(367)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        bool IsBlankImage([System.Runtime.InteropServices.In()] short sImageIndex);
    }
}
