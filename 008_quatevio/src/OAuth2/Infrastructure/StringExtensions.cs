/*
 * String helpers: a shorthand for String.Format, joining a sequence with a separator, a blank
 * check that treats null, empty and whitespace alike, and a lowercase hex MD5 digest of the UTF-8
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace OAuth2.Infrastructure
{
    public static class StringExtensions
    {
        public static String Fill(this String format, params Object[] args)
        {
            return String.Format(format, args);
        }

        public static String Join<T>(this IEnumerable<T> enumerable, String separator)
        {
            return String.Join(separator, enumerable);
        }

        public static Boolean IsEmpty(this String line)
        {
            // Whitespace-only strings such as "  " count as empty.
            return String.IsNullOrWhiteSpace(line);
        }

        public static String GetMd5Hash(this String input)
        {
            using (var md5 = new MD5CryptoServiceProvider())
            {
                // Null input throws here.
                var inputBytes = UTF8Encoding.UTF8.GetBytes(input);
                // The 16-byte digest becomes 32 lowercase hex characters once BitConverter's
                // dashes are removed.
                var hash = md5.ComputeHash(inputBytes);

                // convert byte array to hex string 
                return BitConverter.ToString(hash).Replace("-", String.Empty).ToLowerInvariant();
            }
        }
    }
}
