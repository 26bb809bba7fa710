/*
 * A single process-wide instance, created lazily, that maps each DynamicDeviceLibraryType to a
 * custom location string. InitCustomLocations replaces the whole map, and GetCustomLocation
 * returns the stored string or null when the type has no entry.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Utilities;

namespace quateza.Sdk.Biometric.Signature.Devices
{
	public class DynamicDeviceLibraryLoader
	{
		private readonly IDictionary<DynamicDeviceLibraryType, String> _customLocations;

		private DynamicDeviceLibraryLoader()
		{
			_customLocations = new Dictionary<DynamicDeviceLibraryType, String>();
		}

		/// <summary>
		/// Lazy&lt;T&gt; in its default mode builds the instance only once, even when it is first
		/// accessed from several threads.
		/// </summary>
		private static readonly Lazy<DynamicDeviceLibraryLoader> Lazy = new Lazy<DynamicDeviceLibraryLoader>(() => new DynamicDeviceLibraryLoader());

		public static DynamicDeviceLibraryLoader Instance => Lazy.Value;

		public void InitCustomLocations(IDictionary<DynamicDeviceLibraryType, String> customLocations)
		{
			// The map is cleared first, so passing null leaves it empty.
			_customLocations.Clear();
			if (customLocations != null)
			{
				foreach (var customLocation in customLocations)
				{
					_customLocations.Add(customLocation);
				}
			}
		}

		public String GetCustomLocation(DynamicDeviceLibraryType dynamicDeviceLibraryType)
		{
			return _customLocations.ContainsKey(dynamicDeviceLibraryType) ? _customLocations[dynamicDeviceLibraryType] : null;
		}
	}
}
