using System;
using System.Runtime.InteropServices;

namespace quateza.Sdk.Biometric.Utilities.Native {
    /// <summary>
    /// Implements a simplified (desktop only) interface to the cfgmgr32.dll.
    /// </summary>
    public static class CfgMgr32 {
        [DllImport("cfgmgr32.dll", SetLastError = true)]
        public static extern int CM_Get_Parent(out uint parentDevInst, uint devInst, uint flags);

        [DllImport("cfgmgr32.dll", SetLastError = true)]
        public static extern int CM_Get_Sibling(out uint siblingDevInst, uint devInst, uint flags);

        [DllImport("cfgmgr32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int CM_Get_Device_ID(uint devInst, IntPtr buffer, uint bufferLen, uint flags);

        [DllImport("cfgmgr32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int CM_Get_Device_Interface_List(ref Guid interfaceClassGuid, string deviceId, IntPtr buffer, uint bufferLen, uint flags);
    }
}
