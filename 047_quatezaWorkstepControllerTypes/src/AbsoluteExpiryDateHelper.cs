/*
 * Reads and writes an optional absolute expiry date in workstep configuration XML. Both directions
 * treat DateTime's default value as "no date": reading turns it into null, and writing emits no
 * element for it.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using quatevio.WorkstepConfigurationTypes;

namespace quateza.WorkstepController.Types
{
  public static class AbsoluteExpiryDateHelper
  {
    private const string XmlAbsoluteExpiryDateNode = "AbsoluteExpiryDate";
    /// <summary>
    /// The 'Z' is a literal appended after the value's own clock time; ToString does no conversion
    /// to UTC, so the caller must pass a UTC value.
    /// </summary>
    private const string UtcStringFormat = "yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'";

    public static DateTime? GetAbsoluteExpiryDateFromXml(XElement root)
    {
      DateTime? absoluteExpiryDate = null;
      var expiryDate = WorkstepConfigurationParser.GetDateTimeValue(root, XmlAbsoluteExpiryDateNode, default(DateTime));
      if (expiryDate != default(DateTime))
      {
        absoluteExpiryDate = expiryDate;
      }

      return absoluteExpiryDate;
    }

    public static void AppendAbsoluteExpiryToXmlIfValid(XmlWriter writer, DateTime? absoluteExpiryDate)
    {
      // Skipping default(DateTime) as well as null keeps the round trip consistent, because
      // GetAbsoluteExpiryDateFromXml would read a written default back as null anyway.
      if (absoluteExpiryDate != null && absoluteExpiryDate != default(DateTime))
      {
        WorkstepConfigurationParser.WriteElement(writer, XmlAbsoluteExpiryDateNode, GetAbsoluteExpiryDateForXml(absoluteExpiryDate));
      }
    }
    
    public static string GetAbsoluteExpiryDateForXml(DateTime? absoluteExpiryDate)
    {
      if (absoluteExpiryDate == null)
      {
        return null;
      }

      return absoluteExpiryDate.Value.ToString(UtcStringFormat);
    }
  }
}
