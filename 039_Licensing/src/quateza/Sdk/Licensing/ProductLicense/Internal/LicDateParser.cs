/*
 * Classifies license date strings as either the word "unlimited" (case-insensitive, surrounding
 * whitespace ignored) or a hyphen-separated year-month-day date, and decides expiry against a
 * caller-supplied date. IsValidFormat and IsExpired both try the unlimited form first, then the
 * date form. Null or empty input throws ProductLicenseException in every public method, IsExpired
 * through IsUnlimited.
 */
using System;
using System.Globalization;
using quateza.Sdk.Licensing.ProductLicense.Exceptions;

namespace quateza.Sdk.Licensing.ProductLicense.Internal
{
    public static class LicDateParser
    {
        public static bool IsUnlimited(string dateString)
        {
            if (string.IsNullOrEmpty(dateString)) throw new ProductLicenseException(CommonResources.UnknownParameterError);
            return dateString.Trim().Equals("unlimited", StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool IsDate(string dateString, out DateTime date)
        {
            if (string.IsNullOrEmpty(dateString))
            {
                throw new ProductLicenseException(CommonResources.UnknownParameterError);
            }

            date = DateTime.MinValue;
            // Exactly three parts are required, so "2024--01-05" (four parts) fails, while
            // unpadded "2024-1-5" passes.
            var dateParts = dateString.Trim().Split(new[] { '-' });
            if (dateParts.Length != 3) { return false; }

            int year;
            if (!int.TryParse(dateParts[0],
                              NumberStyles.Integer,
                              CultureInfo.InvariantCulture,
                              out year))
            {
                return false;
            }

            int month;
            if (!int.TryParse(dateParts[1],
                               NumberStyles.Integer,
                               CultureInfo.InvariantCulture,
                               out month))
            {
                return false;
            }

            int day;
            if (!int.TryParse(dateParts[2],
                              NumberStyles.Integer,
                              CultureInfo.InvariantCulture,
                              out day))
            {
                return false;
            }

            try
            {
                // Numbers that parse but form no real date, such as 2023-02-30, make the
                // constructor throw, and that is reported as false.
                date = new DateTime(year, month, day);
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }

            return true;
        }

        public static bool IsValidFormat(string dateString)
        {
            if (string.IsNullOrEmpty(dateString))
            {
                throw new ProductLicenseException(CommonResources.UnknownParameterError);
            }

            if (IsUnlimited(dateString)) 
                return true;

            if (IsDate(dateString, out _)) 
                return true;

            return false;
        }

        public static bool IsExpired(string referenceTimeDateString, DateTime comparisonDate)
        {
            return IsExpired(referenceTimeDateString, comparisonDate, out _);
        }

        public static bool IsExpired(string referenceTimeDateString, DateTime comparisonDate, out double remainingDays)
        {
            if (IsUnlimited(referenceTimeDateString))
            {
                // MaxValue stands in for "no limit", so callers comparing remaining days always
                // see it as larger than any real count.
                remainingDays = double.MaxValue;
                return false;
            }

            DateTime expirationDate;
            if (IsDate(referenceTimeDateString, out expirationDate))
            {
                // The comparison date is cut to midnight, so only whole days count: expiry
                // 2024-03-10 checked at 2024-03-09 15:00 gives 1.0.
                var subtract = expirationDate.Subtract(new DateTime(comparisonDate.Year,comparisonDate.Month,comparisonDate.Day));
                remainingDays = subtract.TotalDays;
                // On the expiry day itself the difference is 0, which is not expired; expiry
                // starts the following day.
                return remainingDays < 0;
            }
            // A string that is neither "unlimited" nor a valid date throws, and the message embeds
            // the offending input.
            throw new ProductLicenseException(CommonResources.InvalidDateFormatError + referenceTimeDateString + CommonResources.RequiredDateFormat);
        }
    }
}
