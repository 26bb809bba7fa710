/*
 * Sequential Unicode layout used to read a key provider info property returned by the native
 * certificate API.
 */
using System;
using System.Runtime.InteropServices;

namespace quateza.Sdk.Certificate.Utilities.Native
{
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
	internal struct CRYPT_KEY_PROV_INFO
	{
		internal string pwszContainerName;
		internal string pwszProvName;
		internal uint dwProvType;
		internal uint dwFlags;
		internal uint cProvParam;
		internal IntPtr rgProvParam;
		internal uint dwKeySpec;
	}
}
