using System;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;
using SafeLocalAllocHandle = quateza.Sdk.Utilities.Native.Kernel32.SafeLocalAllocHandle;

namespace quateza.Sdk.Certificate.Utilities.Native
{
	/// <summary>
	/// Wraps the crypt32 certificate context calls used to read a certificate's key provider info.
	/// </summary>
	internal static class Crypt32
	{
		[DllImport("crypt32.dll", SetLastError = true)]
		internal static extern SafeCertContextHandle CertDuplicateCertificateContext(IntPtr pCertContext);

		[DllImport("crypt32.dll", SetLastError = true)]
		internal static extern bool CertGetCertificateContextProperty(SafeCertContextHandle pCertContext, uint dwPropId,
			SafeLocalAllocHandle pvData, ref uint pcbData);

		[DllImport("crypt32.dll", SetLastError = true)]
		private static extern bool CertFreeCertificateContext(IntPtr pCertContext);

		/// <summary>
		/// A duplicated certificate context, freed when the handle is released.
		/// </summary>
		internal sealed class SafeCertContextHandle : SafeHandleZeroOrMinusOneIsInvalid
		{
			private SafeCertContextHandle()
				: base(true)
			{
			}

			protected override bool ReleaseHandle()
			{
				return CertFreeCertificateContext(handle);
			}
		}
	}
}
