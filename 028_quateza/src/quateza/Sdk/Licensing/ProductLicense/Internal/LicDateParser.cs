using System;
using quateza.Sdk.Licensing.ProductLicense.Exceptions;

namespace quateza.Sdk.Licensing.ProductLicense.Internal
{
    /// <summary>
    /// Provides methods used to check date strings used in product license
    /// </summary>
    public static class LicDateParser
    {
        /// <summary>
        /// Checks if the given date string is the special 'unlimited' keyword
        /// </summary>
        /// <param name="dateString">A string in the form YYYY-MM-DD</param>
        /// <returns>true, if the given date string contains the value 'unlimited'</returns>
        public static bool IsUnlimited(string dateString)
        {
            if (string.IsNullOrEmpty(dateString))
            {
                throw new ProductLicenseException(ProductLicenseException.ErrorCode.General, "No date string set");
            }

            // "unlimited" may carry any case and surrounding spaces.
            return dateString.Trim().Equals("unlimited", StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Checks if the given date string is a valid date representation.
        /// </summary>
        /// <param name="dateString">A string in the form YYYY-MM-DD</param>
        /// <param name="date">The resulting <see cref="DateTime"/> value.</param>
        /// <returns>true, if $dateString is a valid date string</returns>
        public static bool IsDate(string dateString, out DateTime date)
        {
            if (string.IsNullOrEmpty(dateString))
            {
                throw new ProductLicenseException(ProductLicenseException.ErrorCode.General, "No date string set");
            }

            // On every false return the out value stays DateTime.MinValue.
            date = DateTime.MinValue;

            // expect YYYY-MM-DD format
            string[] splittedDate = dateString.Trim().Split('-');
            // Exactly three parts; a date with a time or other separators fails, and so does a
            // leading minus sign because it adds a part.
            if (3 != splittedDate.Length)
            {
                return false;
            }

            int year, month, day;
            // Parts need no padding, so "2021-7-3" parses like "2021-07-03".
            if (!int.TryParse(splittedDate[0], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out year))
            {
                return false;
            }
            if (!int.TryParse(splittedDate[1], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out month))
            {
                return false;
            }
            if (!int.TryParse(splittedDate[2], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out day))
            {
                return false;
            }

            try
            {
                // Impossible values such as month 13 or February 30 are turned into a false return
                // here.
                date = new DateTime(year, month, day);
            }
            catch (ArgumentOutOfRangeException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks if the given date string is in the valid format, i.e. "unlimited" or YYYY-MM-DD is valid
        /// </summary>
        /// <param name="dateString">A date string in the form YYYY-MM-DD</param>
        /// <returns>true, if $dateString is a valid date string</returns>
        public static bool IsValidFormat(string dateString)
        {
            if (string.IsNullOrEmpty(dateString))
            {
                throw new ProductLicenseException(ProductLicenseException.ErrorCode.General, "No date string set");
            }

            if (IsUnlimited(dateString))
            {
                return true;
            }

            DateTime dummyTime;
            if (IsDate(dateString, out dummyTime))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks if the given date string is lesser than the date given as the second argument
        /// </summary>
        /// <param name="referenceTimeDateString">A datestring in the form YYYY-MM-DD</param>
        /// <param name="comparisonDate">A DateTime value to compare the given string against</param>
        /// <returns>true, if $time is less than $referenceDateString</returns>
        public static bool IsExpired(string referenceTimeDateString, DateTime comparisonDate)
        {
            double dummyTimeSpan;
            return IsExpired(referenceTimeDateString, comparisonDate, out dummyTimeSpan);
        }

        /// <summary>
        /// Checks if the given date string is lesser than the date given as the second argument
        /// </summary>
        /// <param name="referenceTimeDateString">A datestring in the form YYYY-MM-DD</param>
        /// <param name="comparisonDate">A DateTime value to compare the given string against</param>
        /// <param name="remainingDays">The number of days remaining until the reference date</param>
        /// <returns>true, if $time is less than $referenceDateString</returns>
        public static bool IsExpired(string referenceTimeDateString, DateTime comparisonDate, out double remainingDays)
        {
            if (IsUnlimited(referenceTimeDateString))
            {
                remainingDays = Double.MaxValue;
                return false;
            }
            else
            {
                DateTime referenceTimeDate;
                if (IsDate(referenceTimeDateString, out referenceTimeDate))
                {
                    // The time of day is dropped from the comparison date so the result counts
                    // whole days only; the reference date has none.
                    TimeSpan timeSpan = referenceTimeDate.Subtract(new DateTime(comparisonDate.Year, comparisonDate.Month, comparisonDate.Day));
                    remainingDays = timeSpan.TotalDays;
                    // Zero remaining days, the expiry day itself, is not expired.
                    return remainingDays < 0.0;
                }
            }
            // Anything neither "unlimited" nor a valid YYYY-MM-DD date throws rather than being
            // treated as expired; empty input throws earlier in IsUnlimited.
            throw new ProductLicenseException(ProductLicenseException.ErrorCode.General, "Invalid date-string '" + referenceTimeDateString + "' given.");
        }
    }
}
