/*
 * Read assembly-level attributes with a fallback: a null assembly or no matching attribute returns
 * fallbackValue, and the first match in attribute order wins.
 */
using System.Linq;
using System.Reflection;

namespace quateza.client.Classes.Utils.Extensions
{
    public static class AssemblyExtension
    {
       /// <summary>
       /// Keys match ordinally and case-sensitively, and attributes with a null or empty key are
       /// ignored. A match whose Value is null also returns the fallback.
       /// </summary>
       public static string GetMetadataAttributeValue(this Assembly assembly, string metadataAttributeKey,
            string fallbackValue = null)
        {
            var key = metadataAttributeKey;
            var result = assembly?
                             .GetCustomAttributes(typeof(AssemblyMetadataAttribute), false)
                             .Cast<AssemblyMetadataAttribute>()
                             .FirstOrDefault(x => !string.IsNullOrEmpty(x?.Key) && x.Key.Equals(key))?.Value
                         ?? fallbackValue;

            return result;
        }

        public static string GetCopyrightAttributeValue(this Assembly assembly, string fallbackValue = null)
        {
            var result = assembly?
                             .GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)
                             .Cast<AssemblyCopyrightAttribute>()
                             .FirstOrDefault(x => !string.IsNullOrEmpty(x?.Copyright))?.Copyright
                         ?? fallbackValue;

            return result;
        }
    }
}
