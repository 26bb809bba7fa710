using System;
using System.IO;
using System.Reflection;

namespace quateza.client.Classes.Utils
{
	/// <summary>
	/// Values of the running build. OEM is the release date of this build (YYYY-MM-DD), taken from
	/// the time the started program was written; a licence product entry is matched against it.
	/// </summary>
	public class RuntimeConstants
	{
		public static readonly RuntimeConstants Current = new RuntimeConstants();

		public readonly string OEM = File.GetLastWriteTime((Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).Location).ToString("yyyy-MM-dd");
	}
}
