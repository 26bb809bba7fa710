/*
 * Formats a DateTime with invariant culture, seven fraction digits and the offset, then appends
 * its Kind with no separator.
 */
using System.Globalization;

namespace Quatevio.Ssp.Common
{
    public static class DateTimeExtensions
    {
        public static string ToNormalizedLogString(this System.DateTime dateTime)
        {
            return
                $"{dateTime.ToString("yyyy.MM.dd_HH:mm:ss:fffffff zzz", CultureInfo.InvariantCulture)}{dateTime.Kind}";
        }
    }
}
