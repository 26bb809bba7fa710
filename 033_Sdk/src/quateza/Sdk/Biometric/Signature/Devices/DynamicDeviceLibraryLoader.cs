/*
 * Holds one process-wide, lazily created table that maps each DynamicDeviceLibraryType to a custom
 * location string. InitCustomLocations replaces the whole table, and GetCustomLocation reads a
 * single entry.
 */
using System;
using System.Collections.Generic;

namespace quateza.Sdk.Biometric.Signature.Devices
{
    public class DynamicDeviceLibraryLoader
    {
        private readonly IDictionary<DynamicDeviceLibraryType, string> _customLocations;

        private DynamicDeviceLibraryLoader()
        {
            _customLocations = new Dictionary<DynamicDeviceLibraryType, string>();
        }

        /// <summary>
        /// Lazy builds the single instance the first time Instance is read.
        /// </summary>
        private static readonly Lazy<DynamicDeviceLibraryLoader> _lazy_thisInstance = new Lazy<DynamicDeviceLibraryLoader>(() => new DynamicDeviceLibraryLoader());
        public static DynamicDeviceLibraryLoader Instance { get { return _lazy_thisInstance.Value; } }

        public void InitCustomLocations(IDictionary<DynamicDeviceLibraryType, string> customLocations)
        {
            // Cleared first so that entries from an earlier call never survive, and a null
            // argument simply leaves the table empty.
            _customLocations.Clear();
            if (customLocations != null)
            {
                foreach (var item in customLocations)
                {
                    _customLocations.Add(item);
                }
            }
        }

        public string GetCustomLocation(DynamicDeviceLibraryType dynamicDeviceLibraryType)
        {
            // A type with no configured location returns null instead of throwing.
            return !_customLocations.ContainsKey(dynamicDeviceLibraryType)
                ? null
                : _customLocations[dynamicDeviceLibraryType];
        }
    }
}
