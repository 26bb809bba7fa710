/*
 * Static helpers that describe the machine. WMI queries through System.Management give the
 * computer model, monitor sizes and core count, while the environment, the pointer size and DNS
 * answer the rest. GetMonitorInfo and GetNumberOfCpuCores log failures through SdkLogging and
 * return a partial list or -1, and GetPropertyString maps an unreadable property to null.
 * ModelInfo and MonitorInfo are plain holders for the results, and MonitorInfo derives a diagonal
 * from its centimetre sizes.
 */
namespace quateza.Sdk.Utilities
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Management;

  public static class SystemInfo
  {
    public static ModelInfo GetModelInfo()
    {
      using (var searcher = new ManagementObjectSearcher("Select * From Win32_ComputerSystem"))
      {
        // Only the first row is used; with no rows the method falls through and returns null.
        foreach (ManagementObject queryObj in searcher.Get())
        {
          return
              new ModelInfo()
              {
                Caption = GetPropertyString(queryObj, "Caption"),
                Description = GetPropertyString(queryObj, "Description"),
                Manufacturer = GetPropertyString(queryObj, "Manufacturer"),
                Model = GetPropertyString(queryObj, "Model"),
                Sku = GetPropertyString(queryObj, "SystemSKUNumber")
              };
        }
      }

      return null;
    }

    private static string GetPropertyString(ManagementBaseObject obj, string name)
    {
      try
      {
        // Reading a property the WMI class lacks raises ManagementException, so that field becomes
        // null instead of aborting the whole ModelInfo.
        var value = obj[name];
        return value == null ? null : value.ToString();
      }
      catch (ManagementException)
      {
        return null;
      }
    }

    public static List<MonitorInfo> GetMonitorInfo()
    {
      var returnList = new List<MonitorInfo>();
      try
      {
        using (var searcher = new ManagementObjectSearcher("root\\WMI", "SELECT * FROM WmiMonitorBasicDisplayParams"))
        {
          foreach (var o in searcher.Get())
          {
            var queryObj = (ManagementObject)o;
            try
            {
              // WMI hands these uint8 values back boxed as byte, so they must be unboxed as byte
              // before they widen to int.
              returnList.Add(new MonitorInfo()
              {
                MaxHorizontalImageSizeInCm = (byte)queryObj["MaxHorizontalImageSize"],
                MaxVerticalImageSizeInCm = (byte)queryObj["MaxVerticalImageSize"],
                Active = (bool)queryObj["Active"],
                InstanceName = (string)queryObj["InstanceName"]
              });
            }
            catch (Exception ex)
            {
              // A bad row is logged and skipped, so the other monitors are still returned.
              SdkLogging.Log("Unexpected Error in MonitorInfo", ex);
            }
          }
        }
      }
      catch (Exception ex)
      {
        // If the query itself fails, the method returns whatever was gathered, which may be an
        // empty list.
        SdkLogging.Log("Unable to read monitor information", ex);
      }

      return returnList;
    }

    public static bool IsWindowsNt()
    {
      // ToLower makes the match case-insensitive against the platform string.
      return Environment.OSVersion.VersionString.ToLower().Contains("microsoft windows nt");
    }

    public static bool Is64Bit()
    {
      // Reflects the running process, not the OS: a 32-bit process on 64-bit Windows gets false.
      return IntPtr.Size == 8;
    }

    /// <summary>
    /// The first IPv4 address of this machine, or an empty string when it has none.
    /// </summary>
    public static string GetIpAddress()
    {
      // Loopback and virtual adapters are not filtered out, so whichever IPv4 address the resolver
      // lists first is returned.
      var address = System.Net.Dns.GetHostAddresses(System.Net.Dns.GetHostName())
        .FirstOrDefault(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork);
      return address != null ? address.ToString() : string.Empty;
    }

    public static int GetNumberOfCpuCores()
    {
      try
      {
        var processorCountTemp = 0;
        using (var searcher = new ManagementObjectSearcher("Select * from Win32_Processor"))
        {
          foreach (ManagementObject item in searcher.Get())
          {
            // Sums physical cores over every processor row, so two 8-core sockets give 16. No rows
            // give 0, and any failure gives -1.
            processorCountTemp += int.Parse(item["NumberOfCores"].ToString());
          }
        }

        return processorCountTemp;
      }
      catch (Exception ex)
      {
        SdkLogging.Log("Unable to read number of Cores", ex);
        return -1;
      }
    }

    public class ModelInfo
    {
      private string _caption;
      private string _description;
      private string _manufacturer;
      private string _model;
      private string _sku;

      public string Caption
      {
        get
        {
          return this._caption;
        }

        set
        {
          this._caption = value;
        }
      }

      public string Description
      {
        get
        {
          return this._description;
        }

        set
        {
          this._description = value;
        }
      }

      public string Manufacturer
      {
        get
        {
          return this._manufacturer;
        }

        set
        {
          this._manufacturer = value;
        }
      }

      public string Model
      {
        get
        {
          return this._model;
        }

        set
        {
          this._model = value;
        }
      }

      public string Sku
      {
        get
        {
          return this._sku;
        }

        set
        {
          this._sku = value;
        }
      }
    }

    public class MonitorInfo
    {
      private bool _active;
      private string _instanceName;
      private int _maxHorizontalImageSizeInCm;
      private int _maxVerticalImageSizeInCm;

      public bool Active
      {
        get
        {
          return this._active;
        }

        set
        {
          this._active = value;
        }
      }

      public string InstanceName
      {
        get
        {
          return this._instanceName;
        }

        set
        {
          this._instanceName = value;
        }
      }

      public int MaxHorizontalImageSizeInCm
      {
        get
        {
          return this._maxHorizontalImageSizeInCm;
        }

        set
        {
          this._maxHorizontalImageSizeInCm = value;
        }
      }

      public int MaxVerticalImageSizeInCm
      {
        get
        {
          return this._maxVerticalImageSizeInCm;
        }

        set
        {
          this._maxVerticalImageSizeInCm = value;
        }
      }

      public double ScreenDiagonalInInches
      {
        get
        {
          // Dividing by 2.54 yields doubles, so nothing is truncated. Sizes of 53 by 30 cm give
          // about 20.87 by 11.81 inches and a diagonal near 23.98.
          var inchX = this.MaxHorizontalImageSizeInCm / 2.54;
          var inchY = this.MaxVerticalImageSizeInCm / 2.54;
          return Math.Sqrt(inchX * inchX + inchY * inchY);
        }
      }
    }
  }
}
