// Stand-in for the pcsc-sharp package (smart-card reader access over PC/SC), which no registry serves,
// sized to what 023 calls: ContextFactory.Establish, ISCardContext.GetReaders, MonitorFactory.Create and the
// card monitor's CardInserted/CardRemoved/MonitorException events. The work is done by pcsc-lite
// (libpcsclite.so.1, Debian package libpcsclite1); without its daemon pcscd every call reports
// NoServiceException, as pcsc-sharp does.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using PCSC.Exceptions;

namespace PCSC
{
    public enum SCardScope
    {
        User = 0,
        Terminal = 1,
        System = 2,
    }

    public enum SCardError : uint
    {
        Success = 0,
        Cancelled = 0x80100002,
        Timeout = 0x8010000A,
        NoService = 0x8010001D,
        NoReadersAvailable = 0x8010002E,
    }

    public interface ISCardContext : IDisposable
    {
        string[] GetReaders();
    }

    public interface IContextFactory
    {
        ISCardContext Establish(SCardScope scope);
    }

    public sealed class ContextFactory : IContextFactory
    {
        public static IContextFactory Instance { get; } = new ContextFactory();

        public ISCardContext Establish(SCardScope scope)
        {
            return new SCardContext(scope);
        }
    }

    internal sealed class SCardContext : ISCardContext
    {
        internal IntPtr Handle;

        internal SCardContext(SCardScope scope)
        {
            PcscLite.Check(PcscLite.SCardEstablishContext((IntPtr)(int)scope, IntPtr.Zero, IntPtr.Zero, out Handle));
        }

        /// <summary>
        /// The names of the connected readers; none connected gives an empty list.
        /// </summary>
        public string[] GetReaders()
        {
            IntPtr length = IntPtr.Zero;
            SCardError error = PcscLite.ToError(PcscLite.SCardListReaders(Handle, null, null, ref length));
            if (error == SCardError.NoReadersAvailable) return new string[0];
            PcscLite.Check(error);
            var buffer = new byte[(long)length];
            PcscLite.Check(PcscLite.SCardListReaders(Handle, null, buffer, ref length));
            return Encoding.UTF8.GetString(buffer, 0, (int)(long)length).Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public void Dispose()
        {
            if (Handle != IntPtr.Zero) PcscLite.SCardReleaseContext(Handle);
            Handle = IntPtr.Zero;
        }
    }

    internal static class PcscLite
    {
        private const string Library = "libpcsclite.so.1";

        internal const int StatePresent = 0x20;
        internal const int StateChanged = 0x02;

        // pcsc-lite on Linux: LONG and DWORD are C longs, so they take the size of a pointer.
        [StructLayout(LayoutKind.Sequential)]
        internal struct ReaderState
        {
            public IntPtr Reader;
            public IntPtr UserData;
            public IntPtr CurrentState;
            public IntPtr EventState;
            public IntPtr AtrLength;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
            public byte[] Atr;
        }

        [DllImport(Library)]
        internal static extern IntPtr SCardEstablishContext(IntPtr scope, IntPtr reserved1, IntPtr reserved2, out IntPtr context);

        [DllImport(Library)]
        internal static extern IntPtr SCardReleaseContext(IntPtr context);

        [DllImport(Library)]
        internal static extern IntPtr SCardListReaders(IntPtr context, string groups, byte[] readers, ref IntPtr length);

        [DllImport(Library)]
        internal static extern IntPtr SCardGetStatusChange(IntPtr context, IntPtr timeout, [In, Out] ReaderState[] states, IntPtr count);

        [DllImport(Library)]
        internal static extern IntPtr SCardCancel(IntPtr context);

        internal static SCardError ToError(IntPtr result)
        {
            return (SCardError)(uint)(long)result;
        }

        internal static void Check(IntPtr result)
        {
            Check(ToError(result));
        }

        internal static void Check(SCardError error)
        {
            if (error == SCardError.NoService) throw new NoServiceException(error);
            if (error != SCardError.Success) throw new PCSCException(error);
        }
    }
}

namespace PCSC.Exceptions
{
    public class PCSCException : Exception
    {
        public SCardError SCardError { get; }

        public PCSCException(SCardError error)
            : base("PC/SC error " + error + " (0x" + ((uint)error).ToString("X8") + ")")
        {
            SCardError = error;
        }
    }

    /// <summary>
    /// The PC/SC service (pcscd) is not running.
    /// </summary>
    public class NoServiceException : PCSCException
    {
        public NoServiceException(SCardError error) : base(error)
        {
        }
    }
}

namespace PCSC.Monitoring
{
    public class CardStatusEventArgs : EventArgs
    {
        public string ReaderName { get; internal set; }
        public byte[] Atr { get; internal set; }
    }

    public delegate void CardInsertedEvent(object sender, CardStatusEventArgs e);
    public delegate void CardRemovedEvent(object sender, CardStatusEventArgs e);
    public delegate void MonitorExceptionEvent(object sender, PCSCException exception);

    public interface ISCardMonitor : IDisposable
    {
        event CardInsertedEvent CardInserted;
        event CardRemovedEvent CardRemoved;
        event MonitorExceptionEvent MonitorException;
        bool Monitoring { get; }
        void Start(string[] readerNames);
        void Cancel();
    }

    public interface IMonitorFactory
    {
        ISCardMonitor Create(SCardScope scope);
    }

    public sealed class MonitorFactory : IMonitorFactory
    {
        public static IMonitorFactory Instance { get; } = new MonitorFactory();

        public ISCardMonitor Create(SCardScope scope)
        {
            return new SCardMonitor(scope);
        }
    }

    /// <summary>
    /// Waits on its own thread for state changes of the readers and reports a card that comes or goes.
    /// </summary>
    internal sealed class SCardMonitor : ISCardMonitor
    {
        private readonly SCardScope _scope;
        private SCardContext _context;
        private Thread _thread;

        internal SCardMonitor(SCardScope scope)
        {
            _scope = scope;
        }

        public event CardInsertedEvent CardInserted;
        public event CardRemovedEvent CardRemoved;
        public event MonitorExceptionEvent MonitorException;

        public bool Monitoring
        {
            get { return _thread != null && _thread.IsAlive; }
        }

        public void Start(string[] readerNames)
        {
            Cancel();
            _context = new SCardContext(_scope);
            var names = new List<IntPtr>();
            foreach (string name in readerNames)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(name + "\0");
                IntPtr native = Marshal.AllocHGlobal(bytes.Length);
                Marshal.Copy(bytes, 0, native, bytes.Length);
                names.Add(native);
            }
            SCardContext context = _context;
            _thread = new Thread(() => Run(context, readerNames, names)) { IsBackground = true, Name = "PC/SC monitor" };
            _thread.Start();
        }

        private void Run(SCardContext context, string[] readerNames, List<IntPtr> names)
        {
            var states = new PcscLite.ReaderState[names.Count];
            for (int i = 0; i < states.Length; i++)
            {
                states[i] = new PcscLite.ReaderState { Reader = names[i], Atr = new byte[33] };
            }
            bool first = true;
            try
            {
                while (true)
                {
                    SCardError error = PcscLite.ToError(PcscLite.SCardGetStatusChange(context.Handle, (IntPtr)(-1), states, (IntPtr)states.Length));
                    if (error == SCardError.Cancelled) return;
                    if (error == SCardError.Timeout) continue;
                    PcscLite.Check(error);
                    for (int i = 0; i < states.Length; i++)
                    {
                        long before = (long)states[i].CurrentState, after = (long)states[i].EventState;
                        if ((after & PcscLite.StateChanged) == 0) continue;
                        bool wasPresent = (before & PcscLite.StatePresent) != 0, isPresent = (after & PcscLite.StatePresent) != 0;
                        var args = new CardStatusEventArgs { ReaderName = readerNames[i], Atr = states[i].Atr };
                        if (!first && !wasPresent && isPresent) CardInserted?.Invoke(this, args);
                        if (!first && wasPresent && !isPresent) CardRemoved?.Invoke(this, args);
                        states[i].CurrentState = (IntPtr)(after & ~PcscLite.StateChanged);
                    }
                    first = false;
                }
            }
            catch (PCSCException exc)
            {
                MonitorException?.Invoke(this, exc);
            }
            finally
            {
                names.ForEach(Marshal.FreeHGlobal);
                context.Dispose();
            }
        }

        public void Cancel()
        {
            if (_context == null) return;
            PcscLite.SCardCancel(_context.Handle);
            _thread?.Join();
            _context = null;
            _thread = null;
        }

        public void Dispose()
        {
            Cancel();
        }
    }
}
