/*
 * Hosts a COM ActiveX control inside a Windows Forms AxHost so .NET code can place it on a form,
 * read and write its properties, call its methods and handle its events. AxHost creates the COM
 * object from the class ID passed to the constructor. AttachInterfaces then stores the object's
 * IDynamicWebTwain interface in ocx, and CreateSink advises an event multicaster on the
 * _IDynamicWebTwainEvents connection point. Each property accessor and public method checks ocx,
 * throws InvalidActiveXStateException while it is null, and otherwise forwards the call unchanged.
 * The internal RaiseOn* methods raise the public .NET events, and DetachSink disconnects the
 * advise cookie at teardown.
 */
namespace AxDYNAMICWEBTWAINCTRLLib
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;
    using DYNAMICWEBTWAINCTRLLib;

    /// <summary>
    /// The class ID in this attribute is the same literal the constructor hands to AxHost, so the
    /// two must stay identical. DefaultEvent makes OnPostTransfer the event a designer wires up on
    /// double-click. DesignTimeVisible lets the control appear on design surfaces.
    /// </summary>
    [AxHost.Clsid("{e7da7f8d-27ab-4ee9-8fc0-3fec9ecfe758}")]
    [DefaultEvent("OnPostTransfer"), DesignTimeVisible(true)]
    public class AxDynamicWebTwain : AxHost
    {
        /// <summary>
        /// Stays null until AttachInterfaces succeeds in casting the object returned by GetOcx.
        /// Every property and public method in the methods region tests this field and throws
        /// InvalidActiveXStateException instead of dereferencing it. As a result, touching the
        /// wrapper before the control exists fails with a descriptive error rather than a
        /// NullReferenceException. A failed cast also leaves it null, with the same outcome for
        /// every later call.
        /// </summary>
        private IDynamicWebTwain ocx = null;
        /// <summary>
        /// Sink object that CreateSink constructs with a reference back to this wrapper and passes
        /// to the connection point. It remains null if its construction in CreateSink throws,
        /// because CreateSink's empty catch swallows the exception.
        /// </summary>
        private AxDynamicWebTwainEventMulticaster eventMulticaster = null;
        /// <summary>
        /// Handle for the connection point advise made in CreateSink; DetachSink calls Disconnect
        /// on it. If CreateSink threw before assigning it, it stays null, and DetachSink's catch
        /// then absorbs the resulting exception.
        /// </summary>
        private ConnectionPointCookie cookie;

        #region Event Handler delegates.

        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.OnPostTransfer"]/*' />
        public event EventHandler OnPostTransfer;
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.OnPreTransfer"]/*' />
        public event EventHandler OnPreTransfer;
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.OnPreAllTransfers"]/*' />
        public event EventHandler OnPreAllTransfers;
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.OnPostAllTransfers"]/*' />
        public event EventHandler OnPostAllTransfers;
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.OnTransferError"]/*' />
        public event EventHandler OnTransferError;
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.OnTransferCancelled"]/*' />
        public event EventHandler OnTransferCancelled;
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.OnMouseClick"]/*' />
        public event _IDynamicWebTwainEvents_OnMouseClickEventHandler OnMouseClick;
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.OnMouseMove"]/*' />
        public event _IDynamicWebTwainEvents_OnMouseMoveEventHandler OnMouseMove;
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.OnInternetTransferPercentage"]/*' />
        public event _IDynamicWebTwainEvents_OnInternetTransferPercentageEventHandler OnInternetTransferPercentage;
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.OnMouseRightClick"]/*' />
        public event _IDynamicWebTwainEvents_OnMouseRightClickEventHandler OnMouseRightClick;
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.OnMouseDoubleClick"]/*' />
        public event _IDynamicWebTwainEvents_OnMouseDoubleClickEventHandler OnMouseDoubleClick;
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.OnTopImageInTheViewChanged"]/*' />
        public event _IDynamicWebTwainEvents_OnTopImageInTheViewChangedEventHandler OnTopImageInTheViewChanged;
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.OnImageAreaSelected"]/*' />
        public event _IDynamicWebTwainEvents_OnImageAreaSelectedEventHandler OnImageAreaSelected;
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.OnImageAreaDeselected"]/*' />
        public event _IDynamicWebTwainEvents_OnImageAreaDeselectedEventHandler OnImageAreaDeselected;
        #endregion
        /// <summary>
        /// AxHost keeps this class ID string and uses it to create the COM control later, when the
        /// control is actually needed. Nothing else happens here, so ocx is null and no event sink
        /// exists when the constructor returns. AxHost requires a single-threaded apartment thread,
        /// so the wrapper has to be constructed on an STA thread such as a Windows Forms UI thread.
        /// </summary>
        public AxDynamicWebTwain() : base("e7da7f8d-27ab-4ee9-8fc0-3fec9ecfe758")
        {
        }

        #region Methods and Properties.

        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.Manufacturer"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(2)]
        public virtual string Manufacturer
        {
            // Every read is a COM call on the live control. The wrapper caches nothing, so the
            // result reflects the control's state at the moment of the call.
            get 
            { 
                // This guard runs before any COM access. Without it, a read before
                // AttachInterfaces succeeds would dereference null and throw a bare
                // NullReferenceException instead of the ActiveX state error.
                if (ocx == null)
                {
                    // The first argument is only the name shown in the exception message.
                    // PropertyGet records that a read, not a write or a method call, was
                    // attempted.
                    throw new AxHost.InvalidActiveXStateException("Manufacturer", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.Manufacturer;
            }
            set 
            { 
                // Writes are guarded the same way. PropertySet is passed so the exception reports
                // that the failure happened on assignment.
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Manufacturer", AxHost.ActiveXInvokeKind.PropertySet);
                }
                // The value is passed on exactly as received. The wrapper performs no null, length
                // or content check, so any validation happens inside the control.
                ocx.Manufacturer = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ProductFamily"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(3)]
        public virtual string ProductFamily
        {
            // Read-through string like Manufacturer. DispId(3) on the property binds it to
            // dispatch member 3 of the control's interface, and that number must match the
            // control's definition.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ProductFamily", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ProductFamily;
            }
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ProductFamily", AxHost.ActiveXInvokeKind.PropertySet);
                }
                // A null string assigned here reaches the COM call unchanged; how it is stored is
                // decided by the control, not this code.
                ocx.ProductFamily = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ProductName"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(4)]
        public virtual string CtlProductName
        {
            // Control already declares a ProductName property. This member therefore uses a
            // different .NET name, while its getter and setter still read and write the control's
            // ProductName.
            get 
            { 
                if (ocx == null)
                {
                    // The exception text uses CtlProductName, the name callers see in .NET, rather
                    // than the control's own member name, so messages match the caller's code.
                    throw new AxHost.InvalidActiveXStateException("CtlProductName", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ProductName;
            }
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CtlProductName", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.ProductName = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.VersionInfo"]/*' />
        [DispId(5), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string VersionInfo
        {
            // Read-write string forwarded on every access. No copy is kept in the wrapper, so two
            // reads perform two COM calls.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("VersionInfo", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.VersionInfo;
            }
            // The wrapper forwards this assignment without checking whether the control accepts
            // it. Any rejection comes from the COM call, not from this code.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("VersionInfo", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.VersionInfo = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.DefaultSourceName"]/*' />
        [DispId(14), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string DefaultSourceName
        {
            // Get-only: no setter is declared, so an assignment to this property fails at compile
            // time instead of reaching the control.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("DefaultSourceName", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.DefaultSourceName;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CurrentSourceName"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(15)]
        public virtual string CurrentSourceName
        {
            // Get-only string read on demand. Because nothing is cached, two reads separated by a
            // call that changes the control's state can return different values.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CurrentSourceName", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.CurrentSourceName;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.SourceCount"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(16)]
        public virtual short SourceCount
        {
            // The count is typed short, so values seen here lie within the short range (at most
            // 32767). get_SourceNameItems also takes a short index, so both use the same numeric
            // range.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("SourceCount", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.SourceCount;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ImageXResolution"]/*' />
        [DispId(20), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual float ImageXResolution
        {
            // Read-only float forwarded unchanged. The wrapper does no rounding or unit
            // conversion, so the value is exactly what the control returns.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageXResolution", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ImageXResolution;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ImageYResolution"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(21)]
        public virtual float ImageYResolution
        {
            // Vertical counterpart of ImageXResolution, fetched with its own COM call. Reading
            // both takes two calls, and the two values are not captured as a single snapshot.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageYResolution", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ImageYResolution;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ImageWidth"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(22)]
        public virtual int ImageWidth
        {
            // Read-only int with no image index parameter. Which image it describes is decided
            // inside the control, not by the wrapper.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageWidth", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ImageWidth;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ImageLength"]/*' />
        [DispId(23), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int ImageLength
        {
            // Read-only int fetched separately from ImageWidth. Reading the pair means two COM
            // calls with no shared snapshot.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageLength", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ImageLength;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ImageBitsPerPixel"]/*' />
        [DispId(26), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short ImageBitsPerPixel
        {
            // Returned as a short with no conversion. BitDepth is also a short but, unlike this
            // property, has a setter.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageBitsPerPixel", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ImageBitsPerPixel;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ImagePixelType"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(28)]
        public virtual enumTW_PIXEL_TYPE ImagePixelType
        {
            // Typed as the interop enum enumTW_PIXEL_TYPE. If the control returns a number with no
            // named member, C# still carries it as that enum type with its raw value, so switch
            // statements need a default branch.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImagePixelType", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ImagePixelType;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ImageLayoutFrameLeft"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(30)]
        public virtual float ImageLayoutFrameLeft
        {
            // The four frame-edge properties are separate get-only reads, so collecting all four
            // costs four COM calls. GetImageLayout returns four floats through out parameters in a
            // single call.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageLayoutFrameLeft", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ImageLayoutFrameLeft;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ImageLayoutFrameRight"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(31)]
        public virtual float ImageLayoutFrameRight
        {
            // Right edge of the same frame, read on its own. Like the other edges it has no setter
            // and throws InvalidActiveXStateException while ocx is null.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageLayoutFrameRight", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ImageLayoutFrameRight;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ImageLayoutFrameTop"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(32)]
        public virtual float ImageLayoutFrameTop
        {
            // Top edge, another independent read. Nothing here checks that top and bottom are
            // ordered; the float is returned as the control gives it.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageLayoutFrameTop", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ImageLayoutFrameTop;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ImageLayoutFrameBottom"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(33)]
        public virtual float ImageLayoutFrameBottom
        {
            // Bottom edge. Together with the three reads above, this gives four separate calls
            // whose values may come from different moments.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageLayoutFrameBottom", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ImageLayoutFrameBottom;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ImageLayoutDocumentNumber"]/*' />
        [DispId(34), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int ImageLayoutDocumentNumber
        {
            // Read-only int. No setter exists in the wrapper, so this number can only be observed,
            // never assigned from .NET.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageLayoutDocumentNumber", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ImageLayoutDocumentNumber;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ImageLayoutPageNumber"]/*' />
        [DispId(35), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int ImageLayoutPageNumber
        {
            // Read-only int forwarded like ImageLayoutDocumentNumber, under dispatch member 35.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageLayoutPageNumber", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ImageLayoutPageNumber;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ImageLayoutFrameNumber"]/*' />
        [DispId(36), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int ImageLayoutFrameNumber
        {
            // Read-only int under dispatch member 36, which finishes the three layout numbers.
            // Each is fetched with its own call.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageLayoutFrameNumber", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ImageLayoutFrameNumber;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.Capability"]/*' />
        [DispId(38), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual enumTW_CAP Capability
        {
            // Read-write enum property. The getter returns the control's current enumTW_CAP value
            // each time it is read.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Capability", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.Capability;
            }
            // Assignments forward an enumTW_CAP value. C# allows any integer to be cast to an
            // enum, so numbers outside the named members also reach the control unchecked:
            // (enumTW_CAP)12345 compiles and is sent as 12345.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Capability", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.Capability = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapType"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(44)]
        public virtual enumTW_CAPTYPE CapType
        {
            // Read-write enum like Capability. The wrapper keeps no link between the two; each is
            // its own dispatch member (38 and 44).
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapType", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.CapType;
            }
            // The assigned enumTW_CAPTYPE is passed through without range checks, for the same
            // enum-cast reason as Capability.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapType", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.CapType = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapMinValue"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(45)]
        public virtual double CapMinValue
        {
            // Read-write double. The wrapper never compares it with CapMaxValue, so setting a
            // minimum of 10 and a maximum of 5 forwards both numbers as given.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapMinValue", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.CapMinValue;
            }
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapMinValue", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.CapMinValue = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapMaxValue"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(46)]
        public virtual double CapMaxValue
        {
            // Upper counterpart of CapMinValue. It is forwarded unchanged, including NaN or
            // infinity, since a double can hold those values.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapMaxValue", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.CapMaxValue;
            }
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapMaxValue", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.CapMaxValue = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapStepSize"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(47)]
        public virtual double CapStepSize
        {
            // Step size as a double. A zero or negative step is not rejected here; 0.0 is
            // forwarded like any other value.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapStepSize", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.CapStepSize;
            }
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapStepSize", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.CapStepSize = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapDefaultValue"]/*' />
        [DispId(48), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual double CapDefaultValue
        {
            // Get-only double. No setter is declared, so the default can be read but not assigned
            // through this wrapper.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapDefaultValue", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.CapDefaultValue;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapCurrentValue"]/*' />
        [DispId(49), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual double CapCurrentValue
        {
            // Read-write double fetched live from the control on each access.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapCurrentValue", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.CapCurrentValue;
            }
            // Assigning forwards the double directly. Nothing here checks it against CapMinValue,
            // CapMaxValue or CapStepSize.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapCurrentValue", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.CapCurrentValue = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapCurrentIndex"]/*' />
        [DispId(50), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int CapCurrentIndex
        {
            // The index is an int. The wrapper does not check it against CapNumItems, so -1 or a
            // value past the item count is passed straight to the control.
            get
            {
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapCurrentIndex", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.CapCurrentIndex;
            }
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapCurrentIndex", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.CapCurrentIndex = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapDefaultIndex"]/*' />
        [DispId(51), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int CapDefaultIndex
        {
            // Get-only int counterpart of CapCurrentIndex. It has no setter, so only the control
            // changes it.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapDefaultIndex", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.CapDefaultIndex;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapNumItems"]/*' />
        [DispId(54), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int CapNumItems
        {
            // Read-write int. Reading it is one COM call that returns the control's current count.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapNumItems", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.CapNumItems;
            }
            // Writing a count does not resize anything on the .NET side. The number is only handed
            // to the control, and the index-based get_CapItems and set_CapItems keep their own
            // unchecked int index.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapNumItems", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.CapNumItems = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapValue"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(55)]
        public virtual double CapValue
        {
            // Read-write double under dispatch member 55, forwarded in both directions without
            // conversion.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapValue", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.CapValue;
            }
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapValue", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.CapValue = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapValueString"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(56)]
        public virtual string CapValueString
        {
            // String counterpart of CapValue under dispatch member 56. In this wrapper, setting
            // one does not touch the other; any link between them exists only inside the control.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapValueString", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.CapValueString;
            }
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CapValueString", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.CapValueString = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ErrorCode"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(62)]
        public virtual int ErrorCode
        {
            // Read-only int fetched on every access. The wrapper itself never sets or clears it,
            // and its own null-check failures throw rather than change it.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ErrorCode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ErrorCode;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ErrorString"]/*' />
        [DispId(63), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string ErrorString
        {
            // Read-only string read live from the control. Like ErrorCode, it is not affected by
            // the wrapper's InvalidActiveXStateException checks.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ErrorString", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ErrorString;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.TransferMode"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(68)]
        public virtual enumTW_TRANSFERMODE TransferMode
        {
            // Read-write enum of type enumTW_TRANSFERMODE. The getter returns whatever the control
            // currently holds.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TransferMode", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.TransferMode;
            }
            // The enum value is forwarded unchecked, so a cast integer outside the named members
            // is sent as its raw number.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TransferMode", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.TransferMode = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.PendingXfers"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(70)]
        public virtual short PendingXfers
        {
            // Get-only short. The wrapper declares no setter, so the count is observable but not
            // assignable from .NET.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PendingXfers", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PendingXfers;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.JPEGQuality"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(83)]
        public virtual short JPEGQuality
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("JPEGQuality", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.JPEGQuality;
            }
            // The value is a short with no range check here. Assigning 75 sends 75, and 500 is
            // forwarded unchanged, leaving any limit to the control.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("JPEGQuality", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.JPEGQuality = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.FTPUserName"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(73)]
        public virtual string FTPUserName
        {
            // Read-write string. Reads return the control's current value rather than the last
            // value assigned through this wrapper.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("FTPUserName", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.FTPUserName;
            }
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("FTPUserName", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.FTPUserName = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.FTPPassword"]/*' />
        [DispId(74), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string FTPPassword
        {
            // Returned exactly as the control reports it; the wrapper holds no copy of its own.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("FTPPassword", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.FTPPassword;
            }
            // The assigned string is forwarded as given, with no trimming or encoding applied in
            // this code.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("FTPPassword", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.FTPPassword = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.FTPPort"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(75)]
        public virtual int FTPPort
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("FTPPort", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.FTPPort;
            }
            // Typed int, so any value compiles and is forwarded, including negatives or numbers
            // above 65535, the top of the port range. The wrapper does no range check.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("FTPPort", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.FTPPort = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ProxyServer"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(76)]
        public virtual string ProxyServer
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ProxyServer", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ProxyServer;
            }
            // Server string forwarded verbatim. The wrapper neither parses nor validates the host
            // or port text.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ProxyServer", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.ProxyServer = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.HTTPUserName"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(78)]
        public virtual string HTTPUserName
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HTTPUserName", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.HTTPUserName;
            }
            // Read-write string forwarded in both directions like FTPUserName, but through its own
            // dispatch member (78).
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HTTPUserName", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.HTTPUserName = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.HTTPPassword"]/*' />
        [DispId(79), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string HTTPPassword
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HTTPPassword", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.HTTPPassword;
            }
            // Forwarded unchanged to the control; reads come back from the control, not from a
            // field in this class.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HTTPPassword", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.HTTPPassword = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.HTTPPort"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(80)]
        public virtual int HTTPPort
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HTTPPort", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.HTTPPort;
            }
            // Same int forwarding as FTPPort. Values such as 0 or 70000 are passed through with no
            // check in the wrapper.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HTTPPort", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.HTTPPort = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.BorderStyle"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(91)]
        public virtual enumBORDER_STYLE BorderStyle
        {
            // Enum property of type enumBORDER_STYLE, forwarded to the control. Its getter does
            // not fall back to any Windows Forms border setting.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BorderStyle", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.BorderStyle;
            }
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BorderStyle", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.BorderStyle = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfDisableSourceAfterAcquire"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(95)]
        public virtual bool IfDisableSourceAfterAcquire
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfDisableSourceAfterAcquire", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfDisableSourceAfterAcquire;
            }
            // Assigning true or false is passed straight to the control; the wrapper takes no
            // action of its own when the flag changes.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfDisableSourceAfterAcquire", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.IfDisableSourceAfterAcquire = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfDuplexEnabled"]/*' />
        [DispId(96), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IfDuplexEnabled
        {
            // Read-write bool. Duplex, declared further down, is a separate read-only int under a
            // different dispatch member.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfDuplexEnabled", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfDuplexEnabled;
            }
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfDuplexEnabled", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.IfDuplexEnabled = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfFeederEnabled"]/*' />
        [DispId(97), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IfFeederEnabled
        {
            // Read-write bool forwarded on every access, with no caching.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfFeederEnabled", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfFeederEnabled;
            }
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfFeederEnabled", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.IfFeederEnabled = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfFeederLoaded"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(98)]
        public virtual bool IfFeederLoaded
        {
            // Get-only bool. The wrapper offers no setter, so only the control determines its
            // value.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfFeederLoaded", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfFeederLoaded;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.Brightness"]/*' />
        [DispId(100), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual float Brightness
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Brightness", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.Brightness;
            }
            // Float forwarded unchanged with no clamping: assigning 5000f sends 5000 to the
            // control.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Brightness", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.Brightness = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.Contrast"]/*' />
        [DispId(103), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual float Contrast
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Contrast", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.Contrast;
            }
            // Same unclamped float forwarding as Brightness, under dispatch member 103.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Contrast", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.Contrast = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.DataSourceStatus"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(105)]
        public virtual int DataSourceStatus
        {
            // Get-only int read live from the control. The number is returned raw, with no enum
            // mapping in the wrapper.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("DataSourceStatus", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.DataSourceStatus;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.Duplex"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(106)]
        public virtual int Duplex
        {
            // Unlike the bool IfDuplexEnabled, this is a read-only int. The two are different
            // dispatch members (106 and 96), and the wrapper does not relate them.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Duplex", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.Duplex;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfPaperDetectable"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(107)]
        public virtual bool IfPaperDetectable
        {
            // Get-only bool fetched on each read.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfPaperDetectable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfPaperDetectable;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.BitDepth"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(108)]
        public virtual short BitDepth
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BitDepth", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.BitDepth;
            }
            // Writable short, forwarded unchecked. ImageBitsPerPixel is a separate get-only short,
            // and the wrapper does not copy one into the other.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BitDepth", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.BitDepth = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.PixelType"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(109)]
        public virtual short PixelType
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PixelType", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PixelType;
            }
            // Typed short, while ImagePixelType is the enum enumTW_PIXEL_TYPE. Moving a value
            // between the two needs an explicit cast in caller code.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PixelType", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.PixelType = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.Unit"]/*' />
        [DispId(110), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short Unit
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Unit", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.Unit;
            }
            // Short forwarded unchanged in both directions. The wrapper attaches no meaning to
            // particular numbers.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Unit", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.Unit = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.PixelFlavor"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(111)]
        public virtual short PixelFlavor
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PixelFlavor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PixelFlavor;
            }
            // Another short passed through without validation, under dispatch member 111.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PixelFlavor", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.PixelFlavor = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfAutoScan"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(112)]
        public virtual bool IfAutoScan
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfAutoScan", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfAutoScan;
            }
            // Read-write bool forwarded directly; toggling it triggers nothing in the wrapper
            // itself.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfAutoScan", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.IfAutoScan = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfDeviceOnline"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(113)]
        public virtual bool IfDeviceOnline
        {
            // Get-only bool. Each read asks the control again, so it can change between two reads.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfDeviceOnline", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfDeviceOnline;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfUIControllable"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(114)]
        public virtual bool IfUIControllable
        {
            // Get-only bool fetched from the control on demand.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfUIControllable", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfUIControllable;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.PageSize"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(117)]
        public virtual short PageSize
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PageSize", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PageSize;
            }
            // Read-write short. Any short value, including negative ones, is forwarded as is.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PageSize", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.PageSize = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.Resolution"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(118)]
        public virtual float Resolution
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Resolution", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.Resolution;
            }
            // Read-write float with no conversion. It is a different dispatch member from the
            // read-only ImageXResolution and ImageYResolution.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Resolution", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.Resolution = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfShowIndicator"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(119)]
        public virtual bool IfShowIndicator
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfShowIndicator", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfShowIndicator;
            }
            // Bool forwarded to the control; the wrapper draws nothing itself in response.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfShowIndicator", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.IfShowIndicator = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfShowUI"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(121)]
        public virtual bool IfShowUI
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfShowUI", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfShowUI;
            }
            // Read-write bool passed through unchanged under dispatch member 121.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfShowUI", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.IfShowUI = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfModalUI"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(122)]
        public virtual bool IfModalUI
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfModalUI", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfModalUI;
            }
            // Read-write bool forwarded like IfShowUI, under its own dispatch member 122.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfModalUI", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.IfModalUI = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfTiffMultiPage"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(124)]
        public virtual bool IfTiffMultiPage
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfTiffMultiPage", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfTiffMultiPage;
            }
            // Bool forwarded unchanged. The wrapper's own save methods do not read it; any effect
            // happens in the control.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfTiffMultiPage", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.IfTiffMultiPage = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfAutoBright"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(125)]
        public virtual bool IfAutoBright
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfAutoBright", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfAutoBright;
            }
            // Read-write bool passed through directly, with no side effects in this class.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfAutoBright", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.IfAutoBright = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfAutoFeed"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(126)]
        public virtual bool IfAutoFeed
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfAutoFeed", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfAutoFeed;
            }
            // Read-write bool forwarded under dispatch member 126.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfAutoFeed", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.IfAutoFeed = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfThrowException"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(127)]
        public virtual bool IfThrowException
        {
            // This flag lives in the control. The wrapper's null checks never consult it, so
            // InvalidActiveXStateException is thrown whenever ocx is null, whatever this property
            // holds.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfThrowException", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfThrowException;
            }
            // Setting the flag only forwards the bool. Exceptions that reach .NET from the COM
            // calls are not wrapped or filtered by this class.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfThrowException", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.IfThrowException = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.XferCount"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(128)]
        public virtual short XferCount
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("XferCount", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.XferCount;
            }
            // Writable short. Assigning -1 sends -1, and the wrapper has no special handling for
            // negative or zero counts.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("XferCount", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.XferCount = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.MaxImagesInBuffer"]/*' />
        [DispId(134), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short MaxImagesInBuffer
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("MaxImagesInBuffer", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.MaxImagesInBuffer;
            }
            // Short forwarded unchanged. Nothing here removes images when a smaller maximum is
            // assigned; any such behavior is the control's.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("MaxImagesInBuffer", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.MaxImagesInBuffer = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.HowManyImagesInBuffer"]/*' />
        [DispId(135), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short HowManyImagesInBuffer
        {
            // Get-only short, so counts above 32767 cannot be represented through this property.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HowManyImagesInBuffer", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.HowManyImagesInBuffer;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CurrentImageIndexInBuffer"]/*' />
        [DispId(136), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short CurrentImageIndexInBuffer
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CurrentImageIndexInBuffer", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.CurrentImageIndexInBuffer;
            }
            // The index is a short passed straight through. It is not checked against
            // HowManyImagesInBuffer, so an out-of-range index is left for the control to handle.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("CurrentImageIndexInBuffer", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.CurrentImageIndexInBuffer = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.TIFFCompressionType"]/*' />
        [DispId(144), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual enumTIFFCompressionType TIFFCompressionType
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TIFFCompressionType", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.TIFFCompressionType;
            }
            // Enum value of type enumTIFFCompressionType, forwarded without range checks.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("TIFFCompressionType", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.TIFFCompressionType = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.HTTPPostResponseString"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(305)]
        public virtual string HTTPPostResponseString
        {
            // Get-only string read from the control each time. The wrapper keeps no record of
            // earlier responses.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("HTTPPostResponseString", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.HTTPPostResponseString;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfFitWindow"]/*' />
        [DispId(316), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IfFitWindow
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfFitWindow", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfFitWindow;
            }
            // Read-write bool forwarded under dispatch member 316. The wrapper does no layout of
            // its own in response.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfFitWindow", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.IfFitWindow = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ImageEditorWindowTitle"]/*' />
        [DispId(320), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string ImageEditorWindowTitle
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageEditorWindowTitle", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ImageEditorWindowTitle;
            }
            // Title string passed to the control exactly as given.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageEditorWindowTitle", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.ImageEditorWindowTitle = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ImageEditorIfReadonly"]/*' />
        [DispId(321), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ImageEditorIfReadonly
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageEditorIfReadonly", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ImageEditorIfReadonly;
            }
            // Read-write bool forwarded in both directions.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageEditorIfReadonly", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.ImageEditorIfReadonly = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ImageEditorIfEnableEnumerator"]/*' />
        [DispId(322), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ImageEditorIfEnableEnumerator
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageEditorIfEnableEnumerator", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ImageEditorIfEnableEnumerator;
            }
            // Read-write bool passed through directly, under dispatch member 322.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageEditorIfEnableEnumerator", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.ImageEditorIfEnableEnumerator = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfSSL"]/*' />
        [DispId(333), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IfSSL
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfSSL", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfSSL;
            }
            // Bool forwarded to the control. The wrapper's upload and download methods take no
            // extra parameter for it, so the flag is set only through this property.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfSSL", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.IfSSL = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfShowCancelDialogWhenImageTransfer"]/*' />
        [DispId(342), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IfShowCancelDialogWhenImageTransfer
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfShowCancelDialogWhenImageTransfer", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfShowCancelDialogWhenImageTransfer;
            }
            // Read-write bool under dispatch member 342, forwarded unchanged.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfShowCancelDialogWhenImageTransfer", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.IfShowCancelDialogWhenImageTransfer = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ImageMargin"]/*' />
        [DispId(344), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual short ImageMargin
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageMargin", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.ImageMargin;
            }
            // Short forwarded without range checks, so a negative margin is sent as given.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("ImageMargin", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.ImageMargin = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.MouseShape"]/*' />
        [DispId(345), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool MouseShape
        {
            // Typed bool here, not an enum or cursor object. Only true or false can be passed to
            // the control.
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("MouseShape", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.MouseShape;
            }
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("MouseShape", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.MouseShape = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.PDFTitle"]/*' />
        [DispId(346), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string PDFTitle
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFTitle", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PDFTitle;
            }
            // Metadata string forwarded as given. Each PDF text property is its own dispatch
            // member (346 to 353).
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFTitle", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.PDFTitle = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.PDFAuthor"]/*' />
        [DispId(347), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string PDFAuthor
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFAuthor", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PDFAuthor;
            }
            // Assigned text goes straight to the control, with no escaping applied in this code.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFAuthor", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.PDFAuthor = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.PDFSubject"]/*' />
        [DispId(348), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string PDFSubject
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFSubject", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PDFSubject;
            }
            // Forwarded unchanged like PDFTitle and PDFAuthor.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFSubject", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.PDFSubject = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.PDFKeywords"]/*' />
        [DispId(349), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string PDFKeywords
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFKeywords", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PDFKeywords;
            }
            // Keywords travel as one plain string. The wrapper does no splitting or joining.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFKeywords", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.PDFKeywords = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.PDFCreationDate"]/*' />
        [DispId(350), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string PDFCreationDate
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFCreationDate", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PDFCreationDate;
            }
            // Dates here are plain strings. The wrapper neither parses nor formats them, so the
            // exact text given is what the control receives.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFCreationDate", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.PDFCreationDate = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.PDFModifiedDate"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(351)]
        public virtual string PDFModifiedDate
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFModifiedDate", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PDFModifiedDate;
            }
            // Same plain-string handling as PDFCreationDate; no DateTime conversion happens in
            // this class.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFModifiedDate", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.PDFModifiedDate = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.PDFCreator"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(352)]
        public virtual string PDFCreator
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFCreator", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PDFCreator;
            }
            // Forwarded unchanged under dispatch member 352.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFCreator", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.PDFCreator = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.PDFProducer"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(353)]
        public virtual string PDFProducer
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFProducer", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PDFProducer;
            }
            // Forwarded unchanged under dispatch member 353, the last of the PDF text properties.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFProducer", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.PDFProducer = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.MaxUploadImageSize"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(360)]
        public virtual int MaxUploadImageSize
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("MaxUploadImageSize", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.MaxUploadImageSize;
            }
            // Typed int, so sizes beyond int range cannot be expressed. Zero or negative values
            // are forwarded without checks.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("MaxUploadImageSize", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.MaxUploadImageSize = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.PDFCompressionType"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(361)]
        public virtual enumPDFCompressionType PDFCompressionType
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFCompressionType", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.PDFCompressionType;
            }
            // Enum value of type enumPDFCompressionType, forwarded without validation.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("PDFCompressionType", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.PDFCompressionType = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IfAppendImage"]/*' />
        [DispId(362), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool IfAppendImage
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfAppendImage", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.IfAppendImage;
            }
            // Read-write bool passed through under dispatch member 362.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("IfAppendImage", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.IfAppendImage = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.BlankImageThreshold"]/*' />
        [DispId(365), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int BlankImageThreshold
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BlankImageThreshold", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.BlankImageThreshold;
            }
            // Int threshold forwarded unchanged. IsBlankImage does not read it in the wrapper; any
            // link between them is inside the control.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BlankImageThreshold", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.BlankImageThreshold = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.BlankImageMaxStdDev"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(366)]
        public virtual float BlankImageMaxStdDev
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BlankImageMaxStdDev", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.BlankImageMaxStdDev;
            }
            // Float forwarded without clamping; a negative number is sent as given.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("BlankImageMaxStdDev", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.BlankImageMaxStdDev = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.Zoom"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(368)]
        public virtual float Zoom
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Zoom", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.Zoom;
            }
            // Float forwarded with no bounds. Assigning 0f or a negative value reaches the control
            // unchanged.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("Zoom", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.Zoom = value;
            }
        }
        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.EnableInteractiveZoom"]/*' />
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), DispId(369)]
        public virtual bool EnableInteractiveZoom
        {
            get 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("EnableInteractiveZoom", AxHost.ActiveXInvokeKind.PropertyGet);
                }
                return ocx.EnableInteractiveZoom;
            }
            // Read-write bool forwarded under dispatch member 369.
            set 
            { 
                if (ocx == null)
                {
                    throw new AxHost.InvalidActiveXStateException("EnableInteractiveZoom", AxHost.ActiveXInvokeKind.PropertySet);
                }
                ocx.EnableInteractiveZoom = value;
            }
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.SaveAsPDF"]/*' />
        public virtual bool SaveAsPDF(string fileName, short sImageIndex)
        {
            // MethodInvoke marks the failure as a method call rather than a property access.
            // Because this check comes first, missing arguments never reach a COM call while ocx
            // is null.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SaveAsPDF", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The bool comes straight from the control. SaveAsPDF("out.pdf", 0) forwards exactly
            // "out.pdf" and 0, with no path or index validation in the wrapper.
            bool pRetVal = ocx.SaveAsPDF(fileName, sImageIndex);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.SaveAllAsPDF"]/*' />
        public virtual bool SaveAllAsPDF(string fileName)
        {
            // Same null guard as the other methods, raised before the file name is looked at.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SaveAllAsPDF", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Only the file name is passed; which images are included is decided by the control.
            bool pRetVal = ocx.SaveAllAsPDF(fileName);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.FTPUploadAllAsPDF"]/*' />
        public virtual bool FTPUploadAllAsPDF(string fTPServer, string fTPRemoteFile)
        {
            // Guard runs before either string is used.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("FTPUploadAllAsPDF", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Both strings are forwarded in declared order, server first and remote path second.
            // Swapping them at a call site compiles because both are strings.
            bool pRetVal = ocx.FTPUploadAllAsPDF(fTPServer, fTPRemoteFile);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.HTTPUploadAllThroughPostAsPDF"]/*' />
        public virtual bool HTTPUploadAllThroughPostAsPDF(string hTTPServer, string actionPage, string fileName)
        {
            // Checked before any network-related argument reaches the control.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("HTTPUploadAllThroughPostAsPDF", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Three strings forwarded in the order server, action page, file name. Since all three
            // are strings, a wrong order is not caught at compile time.
            bool pRetVal = ocx.HTTPUploadAllThroughPostAsPDF(hTTPServer, actionPage, fileName);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.HTTPUploadAllThroughPutAsPDF"]/*' />
        public virtual bool HTTPUploadAllThroughPutAsPDF(string hTTPServer, string hTTPRemoteFile)
        {
            // Same guard, reporting HTTPUploadAllThroughPutAsPDF in the exception.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("HTTPUploadAllThroughPutAsPDF", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Two strings forwarded in order, with the result returned as the control's bool.
            bool pRetVal = ocx.HTTPUploadAllThroughPutAsPDF(hTTPServer, hTTPRemoteFile);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.GetViewMode"]/*' />
        public virtual void GetViewMode(out short sHorizontalImageCount, out short sVerticalImageCount)
        {
            // If ocx is null this throws before either out parameter is assigned. C# allows that,
            // because the throwing path never returns normally.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetViewMode", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Both out values are filled by the control's call; the wrapper adds no defaults or
            // post-processing.
            ocx.GetViewMode(out sHorizontalImageCount, out sVerticalImageCount);
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.SwitchImage"]/*' />
        public virtual bool SwitchImage(short sImageIndex1, short sImageIndex2)
        {
            // Guarded like every other method before either index is used.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SwitchImage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The two short indexes are forwarded unchanged. Passing the same index twice, such as
            // (2, 2), reaches the control as given.
            bool pRetVal = ocx.SwitchImage(sImageIndex1, sImageIndex2);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.GetImageSizeWithSpecifiedType"]/*' />
        public virtual int GetImageSizeWithSpecifiedType(short sImageIndex, short sImageType)
        {
            // Null check first, then a single forward.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetImageSizeWithSpecifiedType", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Returns the control's int result directly. The short image type is a raw number
            // here, not an enum, so any short compiles.
            int pRetVal = ocx.GetImageSizeWithSpecifiedType(sImageIndex, sImageType);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.IsBlankImage"]/*' />
        public virtual bool IsBlankImage(short sImageIndex)
        {
            // Guard before the index is used.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("IsBlankImage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The result is the control's bool; the wrapper does not read BlankImageThreshold or
            // BlankImageMaxStdDev itself.
            bool pRetVal = ocx.IsBlankImage(sImageIndex);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ChangeImageSize"]/*' />
        public virtual bool ChangeImageSize(short sImageIndex, int iNewWidth, int iNewHeight, enumInterpolationMethod newVal)
        {
            // Guarded first, so invalid sizes never reach a null interface.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ChangeImageSize", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Width and height are ints forwarded without checks. A call such as (0, 0, 0, method)
            // is passed as is, and the interpolation enum is forwarded unchanged.
            bool pRetVal = ocx.ChangeImageSize(sImageIndex, iNewWidth, iNewHeight, newVal);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.LoadDibFromClipboard"]/*' />
        public virtual bool LoadDibFromClipboard()
        {
            // Guarded like the other methods. Clipboard access on Windows is normally done from an
            // STA thread, which AxHost already requires.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("LoadDibFromClipboard", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Returns the control's bool; no clipboard data is read or converted on the .NET side.
            bool pRetVal = ocx.LoadDibFromClipboard();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.FTPUploadEx"]/*' />
        public virtual bool FTPUploadEx(string fTPServer, short sImageIndex, string fTPRemoteFile, enumTW_IMAGE_TYPE imageType)
        {
            // Guard before the four arguments are forwarded.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("FTPUploadEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Server, image index, remote file and image type are forwarded in that order. Unlike
            // FTPUpload, the image type enum is passed as well.
            bool pRetVal = ocx.FTPUploadEx(fTPServer, sImageIndex, fTPRemoteFile, imageType);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.FTPDownloadEx"]/*' />
        public virtual bool FTPDownloadEx(string fTPServer, string fTPRemoteFile, enumTW_IMAGE_TYPE imageType)
        {
            // Checked before any argument is forwarded.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("FTPDownloadEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Three arguments passed unchanged; the downloaded data never passes through this
            // wrapper.
            bool pRetVal = ocx.FTPDownloadEx(fTPServer, fTPRemoteFile, imageType);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.HTTPUploadThroughPostEx"]/*' />
        public virtual bool HTTPUploadThroughPostEx(string hTTPServer, short sImageIndex, string actionPage, string fileName, enumTW_IMAGE_TYPE imageType)
        {
            // Guard first, reporting HTTPUploadThroughPostEx.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("HTTPUploadThroughPostEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Five arguments forwarded in declared order. The three string parameters are not
            // distinguished by type, so their order matters at call sites.
            bool pRetVal = ocx.HTTPUploadThroughPostEx(hTTPServer, sImageIndex, actionPage, fileName, imageType);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.HTTPUploadThroughPutEx"]/*' />
        public virtual bool HTTPUploadThroughPutEx(string hTTPServer, short sImageIndex, string hTTPRemoteFile, enumTW_IMAGE_TYPE imageType)
        {
            // Same guard pattern.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("HTTPUploadThroughPutEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Forwards server, index, remote file and type unchanged, returning the control's
            // bool.
            bool pRetVal = ocx.HTTPUploadThroughPutEx(hTTPServer, sImageIndex, hTTPRemoteFile, imageType);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.HTTPDownloadEx"]/*' />
        public virtual bool HTTPDownloadEx(string hTTPServer, string hTTPRemoteFile, enumTW_IMAGE_TYPE imageType)
        {
            // Guarded before forwarding.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("HTTPDownloadEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Strings and enum are passed through as given; the wrapper does no URL building.
            bool pRetVal = ocx.HTTPDownloadEx(hTTPServer, hTTPRemoteFile, imageType);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.LoadImageEx"]/*' />
        public virtual bool LoadImageEx(string fileName, enumTW_IMAGE_TYPE imageType)
        {
            // Null check before the path and type are forwarded.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("LoadImageEx", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The path is not checked for existence here. A missing file is reported only by the
            // control's result.
            bool pRetVal = ocx.LoadImageEx(fileName, imageType);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.SetHTTPFormField"]/*' />
        public virtual bool SetHTTPFormField(string fieldName, string fieldValue)
        {
            // Guarded before name and value are passed.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetHTTPFormField", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Name and value are forwarded unchanged. Repeated calls with the same field name
            // reach the control each time, and how duplicates are kept is decided there.
            bool pRetVal = ocx.SetHTTPFormField(fieldName, fieldValue);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ClearAllHTTPFormField"]/*' />
        public virtual bool ClearAllHTTPFormField()
        {
            // Same guard pattern with no arguments.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ClearAllHTTPFormField", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Returns the control's bool, with no .NET-side list of fields to clear.
            bool pRetVal = ocx.ClearAllHTTPFormField();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.SetViewMode"]/*' />
        public virtual void SetViewMode(short sHorizontalImageCount, short sVerticalImageCount)
        {
            // Throws before using either count when ocx is null.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetViewMode", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Both shorts are forwarded unchanged. A call like SetViewMode(0, 0) or with negative
            // counts is sent as given, and the method returns nothing.
            ocx.SetViewMode(sHorizontalImageCount, sVerticalImageCount);
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.GetImageLayout"]/*' />
        public virtual bool GetImageLayout(out float pLeft, out float pTop, out float pRight, out float pBottom)
        {
            // As in GetViewMode, the out floats are left unassigned when this throws.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetImageLayout", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The four floats and the bool all come from one control call, so they describe the
            // same moment, unlike the four separate frame-edge properties.
            bool pRetVal = ocx.GetImageLayout(out pLeft, out pTop, out pRight, out pBottom);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.SetImageLayout"]/*' />
        public virtual bool SetImageLayout(float left, float top, float right, float bottom)
        {
            // Guard before the four edges are forwarded.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetImageLayout", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Edges are forwarded in left, top, right, bottom order. The wrapper does not check
            // that left is below right or top below bottom.
            bool pRetVal = ocx.SetImageLayout(left, top, right, bottom);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ResetImageLayout"]/*' />
        public virtual bool ResetImageLayout()
        {
            // Same guard with no arguments.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ResetImageLayout", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The control's bool is returned unchanged.
            bool pRetVal = ocx.ResetImageLayout();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.GetDefaultImageLayout"]/*' />
        public virtual bool GetDefaultImageLayout(out float pLeft, out float pTop, out float pRight, out float pBottom)
        {
            // Out parameters stay unassigned if the guard throws.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetDefaultImageLayout", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // One call fills all four defaults, in the same left, top, right, bottom order as
            // GetImageLayout.
            bool pRetVal = ocx.GetDefaultImageLayout(out pLeft, out pTop, out pRight, out pBottom);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.FTPUpload"]/*' />
        public virtual bool FTPUpload(string fTPServer, short sImageIndex, string fTPRemoteFile)
        {
            // Null check before forwarding.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("FTPUpload", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Forwards server, index and remote file. Compared with FTPUploadEx, no image type is
            // passed.
            bool pRetVal = ocx.FTPUpload(fTPServer, sImageIndex, fTPRemoteFile);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.FTPDownload"]/*' />
        public virtual bool FTPDownload(string fTPServer, string fTPRemoteFile)
        {
            // Guard pattern shared by every wrapper method.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("FTPDownload", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Two strings forwarded in order, server then remote file.
            bool pRetVal = ocx.FTPDownload(fTPServer, fTPRemoteFile);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.HTTPUploadThroughPost"]/*' />
        public virtual bool HTTPUploadThroughPost(string hTTPServer, short sImageIndex, string actionPage, string fileName)
        {
            // Guarded before the four arguments are used.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("HTTPUploadThroughPost", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Same argument order as HTTPUploadThroughPostEx, minus the image type.
            bool pRetVal = ocx.HTTPUploadThroughPost(hTTPServer, sImageIndex, actionPage, fileName);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.HTTPUploadThroughPut"]/*' />
        public virtual bool HTTPUploadThroughPut(string hTTPServer, short sImageIndex, string hTTPRemoteFile)
        {
            // Null guard first.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("HTTPUploadThroughPut", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Three arguments forwarded as given, with the control's bool returned.
            bool pRetVal = ocx.HTTPUploadThroughPut(hTTPServer, sImageIndex, hTTPRemoteFile);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.HTTPDownload"]/*' />
        public virtual bool HTTPDownload(string hTTPServer, string hTTPRemoteFile)
        {
            // Guarded like the other methods.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("HTTPDownload", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Server and remote file are passed in that order; no download content crosses this
            // wrapper.
            bool pRetVal = ocx.HTTPDownload(hTTPServer, hTTPRemoteFile);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.LoadImage"]/*' />
        public virtual bool LoadImage(string fileName)
        {
            // Throws InvalidActiveXStateException before the path reaches the control.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("LoadImage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The path is forwarded unchanged and the control's bool returned; there is no
            // existence check here.
            bool pRetVal = ocx.LoadImage(fileName);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.FTPUploadAllAsMultiPageTIFF"]/*' />
        public virtual bool FTPUploadAllAsMultiPageTIFF(string fTPServer, string fTPRemoteFile)
        {
            // Same guard pattern.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("FTPUploadAllAsMultiPageTIFF", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Server and remote file are forwarded. The set of pages is chosen by the control, not
            // passed from .NET.
            bool pRetVal = ocx.FTPUploadAllAsMultiPageTIFF(fTPServer, fTPRemoteFile);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.HTTPUploadAllThroughPostAsMultiPageTIFF"]/*' />
        public virtual bool HTTPUploadAllThroughPostAsMultiPageTIFF(string hTTPServer, string actionPage, string fileName)
        {
            // Guard before three string arguments.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("HTTPUploadAllThroughPostAsMultiPageTIFF", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Server, action page and file name are passed in order, mirroring the PDF variant.
            bool pRetVal = ocx.HTTPUploadAllThroughPostAsMultiPageTIFF(hTTPServer, actionPage, fileName);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.HTTPUploadAllThroughPutAsMultiPageTIFF"]/*' />
        public virtual bool HTTPUploadAllThroughPutAsMultiPageTIFF(string hTTPServer, string hTTPRemoteFile)
        {
            // Guarded like the others.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("HTTPUploadAllThroughPutAsMultiPageTIFF", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Two strings forwarded with the control's bool returned.
            bool pRetVal = ocx.HTTPUploadAllThroughPutAsMultiPageTIFF(hTTPServer, hTTPRemoteFile);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.ShowImageEditor"]/*' />
        public virtual bool ShowImageEditor()
        {
            // Guard before the call.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("ShowImageEditor", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Takes no arguments; the editor is driven by control properties such as
            // ImageEditorWindowTitle, which are set separately.
            bool pRetVal = ocx.ShowImageEditor();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.RotateLeft"]/*' />
        public virtual bool RotateLeft(short sImageIndex)
        {
            // Null check first.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("RotateLeft", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The short index is forwarded unchanged, with no check against HowManyImagesInBuffer.
            bool pRetVal = ocx.RotateLeft(sImageIndex);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.RotateRight"]/*' />
        public virtual bool RotateRight(short sImageIndex)
        {
            // Same guard.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("RotateRight", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Index forwarded as is; the bool result is the control's.
            bool pRetVal = ocx.RotateRight(sImageIndex);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.Flip"]/*' />
        public virtual bool Flip(short sImageIndex)
        {
            // Guarded before the index is used.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Flip", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Single forward of the short index.
            bool pRetVal = ocx.Flip(sImageIndex);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.Mirror"]/*' />
        public virtual bool Mirror(short sImageIndex)
        {
            // Null check.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Mirror", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Index passed unchanged; the control's bool is returned.
            bool pRetVal = ocx.Mirror(sImageIndex);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.Crop"]/*' />
        public virtual bool Crop(short sImageIndex, int left, int top, int right, int bottom)
        {
            // Guarded before the rectangle values are used.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("Crop", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Coordinates are ints forwarded in left, top, right, bottom order. A reversed
            // rectangle, such as left 100 and right 10, is sent as given.
            bool pRetVal = ocx.Crop(sImageIndex, left, top, right, bottom);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CropToClipboard"]/*' />
        public virtual bool CropToClipboard(short sImageIndex, int left, int top, int right, int bottom)
        {
            // Same guard before clipboard work.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CropToClipboard", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Same argument order as Crop. The clipboard is written by the control, not by .NET
            // code.
            bool pRetVal = ocx.CropToClipboard(sImageIndex, left, top, right, bottom);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.GetImageSize"]/*' />
        public virtual double GetImageSize(short sImageIndex, int iWidth, int iHeight)
        {
            // Null check before forwarding.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("GetImageSize", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The explicit cast fixes the wrapper's return type as double whatever numeric type
            // the interface declares; if the interface already returns double, the cast has no
            // effect.
            double pRetVal = (double)ocx.GetImageSize(sImageIndex, iWidth, iHeight);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.SaveAllAsMultiPageTIFF"]/*' />
        public virtual bool SaveAllAsMultiPageTIFF(string fileName)
        {
            // Guarded like the other save methods.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SaveAllAsMultiPageTIFF", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Only the file name is forwarded; page selection belongs to the control.
            bool pRetVal = ocx.SaveAllAsMultiPageTIFF(fileName);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.SaveAsPNG"]/*' />
        public virtual bool SaveAsPNG(string fileName, short sImageIndex)
        {
            // Guard first.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SaveAsPNG", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // File name and index forwarded unchanged, in the same order as SaveAsPDF.
            bool pRetVal = ocx.SaveAsPNG(fileName, sImageIndex);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.RemoveAllImages"]/*' />
        public virtual void RemoveAllImages()
        {
            // Throws when ocx is null even though the method returns nothing.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("RemoveAllImages", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // A void forward: no result is reported back, so success or failure is not visible
            // through this method's return.
            ocx.RemoveAllImages();
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.RemoveImage"]/*' />
        public virtual bool RemoveImage(short sImageIndexToBeDeleted)
        {
            // Null check before the index is used.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("RemoveImage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The index is a short forwarded as is. Removing one image may shift later indexes
            // inside the control, so callers holding indexes should re-read HowManyImagesInBuffer
            // rather than rely on this code.
            bool pRetVal = ocx.RemoveImage(sImageIndexToBeDeleted);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.SaveAsBMP"]/*' />
        public virtual bool SaveAsBMP(string fileName, short sImageIndex)
        {
            // Same guard.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SaveAsBMP", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Forwards file name and index, returning the control's bool.
            bool pRetVal = ocx.SaveAsBMP(fileName, sImageIndex);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.SaveAsJPEG"]/*' />
        public virtual bool SaveAsJPEG(string fileName, short sImageIndex)
        {
            // Guard before forwarding.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SaveAsJPEG", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // File name and index passed unchanged; quality comes from the JPEGQuality property,
            // not from a parameter here.
            bool pRetVal = ocx.SaveAsJPEG(fileName, sImageIndex);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.SaveAsTIFF"]/*' />
        public virtual bool SaveAsTIFF(string fileName, short sImageIndex)
        {
            // Null check first.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SaveAsTIFF", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Forwards the file name and a single image index, unlike SaveAllAsMultiPageTIFF,
            // which takes no index.
            bool pRetVal = ocx.SaveAsTIFF(fileName, sImageIndex);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CopyToClipboard"]/*' />
        public virtual bool CopyToClipboard(short sImageIndex)
        {
            // Guarded before the index is used.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CopyToClipboard", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The index is forwarded; the clipboard is filled by the control.
            bool pRetVal = ocx.CopyToClipboard(sImageIndex);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CutToClipboard"]/*' />
        public virtual bool CutToClipboard(short sImageIndex)
        {
            // Same guard.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CutToClipboard", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Index forwarded unchanged, returning the control's bool.
            bool pRetVal = ocx.CutToClipboard(sImageIndex);
            return pRetVal;
        }


        /// <summary>
        /// Returns the control's int for the given short index unchanged; the wrapper neither wraps
        /// nor frees anything it identifies.
        /// </summary>
        public virtual int get_hDIB(short sImageIndex)
        {
            // Same null guard, naming get_hDIB in the exception.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_hDIB", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            int pRetVal = ocx.get_hDIB(sImageIndex);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.get_Picture"]/*' />
        public virtual Image get_Picture(short sImageIndex)
        {
            // Guard before the COM picture is requested.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_Picture", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The control returns an OLE picture interface. AxHost.GetPictureFromIPicture converts
            // it into a System.Drawing.Image so callers get a normal .NET image object.
            stdole.IPictureDisp pRetVal = ocx.get_Picture(sImageIndex);
            return AxHost.GetPictureFromIPicture(pRetVal);
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.RewindPage"]/*' />
        public virtual bool RewindPage()
        {
            // Null check first.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("RewindPage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // No arguments; the result is the control's bool.
            bool pRetVal = ocx.RewindPage();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.FeedPage"]/*' />
        public virtual bool FeedPage()
        {
            // Guarded like RewindPage.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("FeedPage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Returns the control's bool directly.
            bool pRetVal = ocx.FeedPage();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapGetFrameLeft"]/*' />
        public virtual float CapGetFrameLeft(short index)
        {
            // Guard before the index is used.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CapGetFrameLeft", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The cast fixes the return type as float. If the interface declares a wider type such
            // as double, the value is narrowed and may lose precision.
            float pRetVal = (float)ocx.CapGetFrameLeft(index);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapGetFrameRight"]/*' />
        public virtual float CapGetFrameRight(short index)
        {
            // Same guard pattern.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CapGetFrameRight", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Same float cast as CapGetFrameLeft, for the right edge.
            float pRetVal = (float)ocx.CapGetFrameRight(index);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapGetFrameTop"]/*' />
        public virtual float CapGetFrameTop(short index)
        {
            // Null check first.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CapGetFrameTop", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Cast to float like the other edge getters.
            float pRetVal = (float)ocx.CapGetFrameTop(index);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapGetFrameBottom"]/*' />
        public virtual float CapGetFrameBottom(short index)
        {
            // Guard before forwarding.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CapGetFrameBottom", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Float cast for the bottom edge, completing the four separate per-edge reads.
            float pRetVal = (float)ocx.CapGetFrameBottom(index);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapSetFrame"]/*' />
        public virtual bool CapSetFrame(short index, float left, float top, float right, float bottom)
        {
            // Null check before the frame values are used.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CapSetFrame", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Index and four float edges are forwarded in left, top, right, bottom order, with no
            // ordering check here.
            bool pRetVal = ocx.CapSetFrame(index, left, top, right, bottom);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.SetFileXferInfo"]/*' />
        public virtual bool SetFileXferInfo(string fileName, enumTW_FILEFORMAT fileFormat)
        {
            // Guard first.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SetFileXferInfo", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // File name and format enum are forwarded unchanged; the file is not touched by .NET
            // code.
            bool pRetVal = ocx.SetFileXferInfo(fileName, fileFormat);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapIfSupported"]/*' />
        public virtual bool CapIfSupported(enumTW_MESSAGETYPE messageType)
        {
            // Null check before the message type is passed.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CapIfSupported", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The enum is forwarded as is, and the control's bool is returned.
            bool pRetVal = ocx.CapIfSupported(messageType);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapGetCurrent"]/*' />
        public virtual bool CapGetCurrent()
        {
            // Same guard.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CapGetCurrent", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // No arguments. Any values this affects are read back through the Cap* properties,
            // each with its own COM call.
            bool pRetVal = ocx.CapGetCurrent();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapGetDefault"]/*' />
        public virtual bool CapGetDefault()
        {
            // Guarded like CapGetCurrent.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CapGetDefault", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Returns the control's bool unchanged.
            bool pRetVal = ocx.CapGetDefault();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapGet"]/*' />
        public virtual bool CapGet()
        {
            // Null guard.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CapGet", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Argument-free forward returning the control's bool.
            bool pRetVal = ocx.CapGet();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapSet"]/*' />
        public virtual bool CapSet()
        {
            // Guard before the call.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CapSet", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Sends nothing itself. Whatever the control uses was set earlier through the Cap*
            // properties.
            bool pRetVal = ocx.CapSet();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CapReset"]/*' />
        public virtual bool CapReset()
        {
            // Same guard.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CapReset", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Returns the control's bool with no wrapper-side reset of any cached value, since
            // none is kept.
            bool pRetVal = ocx.CapReset();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.get_CapItems"]/*' />
        public virtual double get_CapItems(int index)
        {
            // Indexed getter exposed as a method, because C# has no named indexed properties. The
            // int index is not range-checked.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_CapItems", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The cast fixes the return type as double; a narrower numeric return from the
            // interface would be widened.
            double pRetVal = (double)ocx.get_CapItems(index);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.set_CapItems"]/*' />
        public virtual void set_CapItems(int index, double pVal)
        {
            // Setter half of the indexed pair, taking the index first and the value second.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("set_CapItems", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Index and value are forwarded unchanged. Writing index 3 sends 3 and the double,
            // whatever CapNumItems currently holds.
            ocx.set_CapItems(index, pVal);
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.get_CapItemsString"]/*' />
        public virtual string get_CapItemsString(int index)
        {
            // String form of get_CapItems, guarded the same way.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_CapItemsString", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Returns the control's string for the int index without a range check.
            string pRetVal = ocx.get_CapItemsString(index);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.set_CapItemsString"]/*' />
        public virtual void set_CapItemsString(int index, string pVal)
        {
            // Guard before forwarding.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("set_CapItemsString", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Index and string are forwarded unchanged. A null string reaches the control as null.
            ocx.set_CapItemsString(index, pVal);
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.AcquireImage"]/*' />
        public virtual bool AcquireImage()
        {
            // Null check first.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("AcquireImage", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Returns the control's bool. Progress and results arrive through the transfer events,
            // which the RaiseOn* methods turn into .NET events.
            bool pRetVal = ocx.AcquireImage();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.OpenSourceManager"]/*' />
        public virtual bool OpenSourceManager()
        {
            // Same guard.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("OpenSourceManager", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The control's bool is returned as is.
            bool pRetVal = ocx.OpenSourceManager();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CloseSourceManager"]/*' />
        public virtual bool CloseSourceManager()
        {
            // Guarded like OpenSourceManager.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CloseSourceManager", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Forward with no arguments.
            bool pRetVal = ocx.CloseSourceManager();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.EnableSource"]/*' />
        public virtual bool EnableSource()
        {
            // Null check.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("EnableSource", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Returns the control's bool.
            bool pRetVal = ocx.EnableSource();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.DisableSource"]/*' />
        public virtual bool DisableSource()
        {
            // Same guard.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("DisableSource", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Returns the control's bool; IfDisableSourceAfterAcquire is a separate property and
            // is not consulted here.
            bool pRetVal = ocx.DisableSource();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CancelAllPendingTransfers"]/*' />
        public virtual bool CancelAllPendingTransfers()
        {
            // Guard before the call.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CancelAllPendingTransfers", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Forward with no arguments; PendingXfers can be read afterwards to see the control's
            // count.
            bool pRetVal = ocx.CancelAllPendingTransfers();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.SelectSource"]/*' />
        public virtual bool SelectSource()
        {
            // Null check first.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SelectSource", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Any selection dialog comes from the control; this method only returns its bool.
            bool pRetVal = ocx.SelectSource();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.SelectSourceByIndex"]/*' />
        public virtual bool SelectSourceByIndex(short index)
        {
            // Guard before the index is used.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("SelectSourceByIndex", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // The short index is forwarded without comparison to SourceCount.
            bool pRetVal = ocx.SelectSourceByIndex(index);
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.get_SourceNameItems"]/*' />
        public virtual string get_SourceNameItems(short index)
        {
            // Exposes the control's indexed default property as a method, guarded like the others.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("get_SourceNameItems", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // ocx[index] uses the interface's C# indexer rather than a named method, so the index
            // goes through the default indexed member. It is not range-checked here.
            string pRetVal = ocx[index];
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.OpenSource"]/*' />
        public virtual bool OpenSource()
        {
            // Null check first.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("OpenSource", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Returns the control's bool.
            bool pRetVal = ocx.OpenSource();
            return pRetVal;
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CloseSource"]/*' />
        public virtual bool CloseSource()
        {
            // Same guard as OpenSource.
            if (ocx == null)
            {
                throw new AxHost.InvalidActiveXStateException("CloseSource", AxHost.ActiveXInvokeKind.MethodInvoke);
            }
            // Returns the control's bool unchanged.
            bool pRetVal = ocx.CloseSource();
            return pRetVal;
        }
        #endregion

        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.CreateSink"]/*' />
        protected override void CreateSink()
        {
            // Create a new instance of our event sink
            try 
            {
                // Create an instance of Event Multicaster to handle .Net events for ActiveX sink
                eventMulticaster = new AxDynamicWebTwainEventMulticaster(this);
                // Wire the event multicaster to listen to activex control events in the connection point sink
                cookie = new AxHost.ConnectionPointCookie(ocx, eventMulticaster, typeof(_IDynamicWebTwainEvents));
            } 
            catch (Exception) 
            {
            }
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.DetachSink"]/*' />
        protected override void DetachSink()
        {
            // Detach and release the ActiveX connection point sink
            try 
            {
                // Disconnect unadvises the sink registered in CreateSink. The empty catch absorbs
                // any failure, including cookie still being null because CreateSink threw, so
                // teardown carries on.
                cookie.Disconnect();
            } 
            catch (Exception) 
            {
            }
        }


        /// <include file='doc\AxDynamicWebTwain.uex' path='docs/doc[@for="AxDynamicWebTwain.AttachInterfaces"]/*' />
        protected override void AttachInterfaces()
        {
            // Attach to all ActiveX interfaces exposed by the activex control
            try 
            {
                // GetOcx returns the underlying COM object and the cast obtains the
                // IDynamicWebTwain interface. If the object does not implement it, the
                // InvalidCastException is swallowed and ocx stays null, so every wrapper member
                // then throws InvalidActiveXStateException. CreateSink passes ocx to
                // ConnectionPointCookie, so a null here also makes that call fail inside
                // CreateSink's catch.
                ocx = (DYNAMICWEBTWAINCTRLLib.IDynamicWebTwain) GetOcx();

            } 
            catch (Exception) 
            {
            }
        }


        // For each ActiveX event, expose it from this instance by raising the corresponding .Net event.
        internal void RaiseOnOnPostTransfer(object sender, EventArgs e)   
        {
            // An event field is null when no handler is subscribed. The check skips raising in
            // that case, where invoking would throw NullReferenceException.
            if (OnPostTransfer != null)
                OnPostTransfer(sender, e);

        }
        /// <summary>
        /// Sender and e are passed through untouched. Handlers receive whatever sender the caller
        /// supplied, which need not be this wrapper.
        /// </summary>
        internal void RaiseOnOnPreTransfer(object sender, EventArgs e)   
        {
            // Handlers run synchronously on the calling thread, and an exception thrown by one
            // propagates back to the caller of this method.
            if (OnPreTransfer != null)
                OnPreTransfer(sender, e);

        }
        /// <summary>
        /// Same null-checked pattern with plain EventArgs, since this event carries no extra data.
        /// </summary>
        internal void RaiseOnOnPreAllTransfers(object sender, EventArgs e)   
        {
            if (OnPreAllTransfers != null)
                OnPreAllTransfers(sender, e);

        }
        /// <summary>
        /// Raises OnPostAllTransfers only when at least one handler is attached.
        /// </summary>
        internal void RaiseOnOnPostAllTransfers(object sender, EventArgs e)   
        {
            if (OnPostAllTransfers != null)
                OnPostAllTransfers(sender, e);

        }
        /// <summary>
        /// Raised with the caller's EventArgs. No error details are added here, so handlers can
        /// read ErrorCode or ErrorString on the wrapper if they need them.
        /// </summary>
        internal void RaiseOnOnTransferError(object sender, EventArgs e)   
        {
            if (OnTransferError != null)
                OnTransferError(sender, e);

        }
        /// <summary>
        /// Same pattern for OnTransferCancelled; nothing else in the wrapper changes when it is
        /// raised.
        /// </summary>
        internal void RaiseOnOnTransferCancelled(object sender, EventArgs e)   
        {
            if (OnTransferCancelled != null)
                OnTransferCancelled(sender, e);

        }
        /// <summary>
        /// The typed event object from the interop assembly is handed to handlers as is, so its
        /// fields are the ones the control supplied.
        /// </summary>
        internal void RaiseOnOnMouseClick(object sender, _IDynamicWebTwainEvents_OnMouseClickEvent e)   
        {
            if (OnMouseClick != null)
                OnMouseClick(sender, e);

        }
        /// <summary>
        /// Same typed pass-through as OnMouseClick. A handler that is slow here runs on every move
        /// notification it receives.
        /// </summary>
        internal void RaiseOnOnMouseMove(object sender, _IDynamicWebTwainEvents_OnMouseMoveEvent e)   
        {
            if (OnMouseMove != null)
                OnMouseMove(sender, e);

        }
        /// <summary>
        /// Passes the interop event object unchanged; the wrapper does not compute or clamp any
        /// percentage.
        /// </summary>
        internal void RaiseOnOnInternetTransferPercentage(object sender, _IDynamicWebTwainEvents_OnInternetTransferPercentageEvent e)   
        {
            if (OnInternetTransferPercentage != null)
                OnInternetTransferPercentage(sender, e);

        }
        /// <summary>
        /// Null-checked raise with the typed right-click event object passed through.
        /// </summary>
        internal void RaiseOnOnMouseRightClick(object sender, _IDynamicWebTwainEvents_OnMouseRightClickEvent e)   
        {
            if (OnMouseRightClick != null)
                OnMouseRightClick(sender, e);

        }
        /// <summary>
        /// Same pattern; the double-click event object reaches handlers unchanged.
        /// </summary>
        internal void RaiseOnOnMouseDoubleClick(object sender, _IDynamicWebTwainEvents_OnMouseDoubleClickEvent e)   
        {
            if (OnMouseDoubleClick != null)
                OnMouseDoubleClick(sender, e);

        }
        /// <summary>
        /// Raised only with subscribers. The event object is passed exactly as received.
        /// </summary>
        internal void RaiseOnOnTopImageInTheViewChanged(object sender, _IDynamicWebTwainEvents_OnTopImageInTheViewChangedEvent e)   
        {
            if (OnTopImageInTheViewChanged != null)
                OnTopImageInTheViewChanged(sender, e);

        }
        /// <summary>
        /// Forwards the selection event object unchanged to any attached handlers.
        /// </summary>
        internal void RaiseOnOnImageAreaSelected(object sender, _IDynamicWebTwainEvents_OnImageAreaSelectedEvent e)   
        {
            if (OnImageAreaSelected != null)
                OnImageAreaSelected(sender, e);

        }
        /// <summary>
        /// Last of the typed raisers. It is internal like the others, so only code in this assembly
        /// can raise the public event.
        /// </summary>
        internal void RaiseOnOnImageAreaDeselected(object sender, _IDynamicWebTwainEvents_OnImageAreaDeselectedEvent e)   
        {
            if (OnImageAreaDeselected != null)
                OnImageAreaDeselected(sender, e);

        }
    }

}
