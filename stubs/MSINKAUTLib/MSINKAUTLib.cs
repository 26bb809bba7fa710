// Stand-in for the interop assembly of the Microsoft Tablet PC ink library (COM type library
// MSINKAUTLib, InkObj.dll), which exists only on Windows. It declares the types the Tablet PC device
// of quateza.Sdk.Biometric.Signature uses, besides IInkCursor and IInkCursorButton, which the project
// compiles in from 029's AUInk.cs; no ink collector can be created here, so constructing
// InkCollector fails the way it does on a machine without the Tablet PC components.
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace MSINKAUTLib
{
    public enum TabletDeviceKind
    {
        TDK_Mouse = 0,
        TDK_Pen = 1,
        TDK_Touch = 2
    }

    public enum TabletPropertyMetricUnit
    {
        TPMU_Default,
        TPMU_Inches,
        TPMU_Centimeters,
        TPMU_Degrees,
        TPMU_Radians,
        TPMU_Seconds,
        TPMU_Pounds,
        TPMU_Grams
    }

    public enum InkCollectionMode
    {
        ICM_InkOnly,
        ICM_GestureOnly,
        ICM_InkAndGesture
    }

    public enum InkCollectorEventInterest
    {
        ICEI_CursorDown,
        ICEI_Stroke,
        ICEI_NewPackets,
        ICEI_NewInAirPackets,
        ICEI_CursorButtonDown,
        ICEI_CursorButtonUp,
        ICEI_CursorInRange,
        ICEI_CursorOutOfRange,
        ICEI_SystemGesture,
        ICEI_TabletAdded,
        ICEI_TabletRemoved,
        ICEI_MouseDown,
        ICEI_MouseMove,
        ICEI_MouseUp,
        ICEI_MouseWheel,
        ICEI_DblClick
    }

    public enum InkMouseButton
    {
        IMF_Left = 1,
        IMF_Right = 2,
        IMF_Middle = 4
    }

    public enum InkShiftKeyModifierFlags
    {
        IKM_Shift = 1,
        IKM_Control = 2,
        IKM_Alt = 4
    }

    public interface IInkTablet
    {
        string Name { get; }

        string PlugAndPlayId { get; }

        bool IsPacketPropertySupported(string packetPropertyName);

        void GetPropertyMetrics(string propertyName, out int minimum, out int maximum, out TabletPropertyMetricUnit units, out float resolution);
    }

    public interface IInkTablet2
    {
        TabletDeviceKind DeviceKind { get; }
    }

    public interface IInkTablet3
    {
        bool IsMultiTouch { get; }

        int MaximumCursors { get; }
    }

    public interface InkTablets : IEnumerable
    {
    }

    public interface IInkStrokeDisp
    {
    }

    public interface InkRectangle
    {
        int Top { get; set; }

        int Left { get; set; }

        int Bottom { get; set; }

        int Right { get; set; }
    }

    public delegate void _IInkCollectorEvents_NewPacketsEventHandler(IInkCursor Cursor, IInkStrokeDisp Stroke, int PacketCount, ref object PacketData);

    public delegate void _IInkCollectorEvents_NewInAirPacketsEventHandler(IInkCursor Cursor, int lPacketCount, ref object PacketData);

    public delegate void _IInkCollectorEvents_MouseUpEventHandler(InkMouseButton Button, InkShiftKeyModifierFlags Shift, int pX, int pY, ref bool Cancel);

    public delegate void _IInkCollectorEvents_CursorButtonUpEventHandler(IInkCursor Cursor, IInkCursorButton Button);

    public class InkCollector
    {
        private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

        public InkCollector()
        {
            throw new COMException("The Tablet PC ink collector is not registered on this system.", REGDB_E_CLASSNOTREG);
        }

        public bool Enabled { get; set; }

        public int hWnd { get; set; }

        public bool DynamicRendering { get; set; }

        public bool AutoRedraw { get; set; }

        public bool CollectingInk { get; private set; }

        public InkCollectionMode CollectionMode { get; set; }

        public object DesiredPacketDescription { get; set; }

        public event _IInkCollectorEvents_NewPacketsEventHandler NewPackets;

        public event _IInkCollectorEvents_NewInAirPacketsEventHandler NewInAirPackets;

        public event _IInkCollectorEvents_MouseUpEventHandler MouseUp;

        public event _IInkCollectorEvents_CursorButtonUpEventHandler CursorButtonUp;

        public void SetWindowInputRectangle(InkRectangle windowInputRectangle)
        {
        }

        public void SetAllTabletsMode(bool useMouseForInput)
        {
        }

        public void SetEventInterest(InkCollectorEventInterest eventId, bool listen)
        {
        }
    }
}
