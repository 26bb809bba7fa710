/*
 * Keeps log4net context properties for the current logical thread so that log output can carry
 * support, error and trace ids and any other named values. Values are written to
 * LogicalThreadContext.Properties, while a static set guarded by a lock records every property
 * name registered across the process. InitializeLogging registers the three id properties with
 * empty values. SetLogProperties parses a "key=value;key=value" string into properties, and
 * SetNewTraceId takes a trace id from request headers or generates a GUID.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using log4net;
using System;

namespace Quatevio.Ssp.Common.Log
{
    public class LogHelper
    {
        public const string HttpHeaderLogReferenceKey = "HttpHeaderLogReferenceKey";
        /// <summary>
        /// Separates one property from the next, while ValueSeparator splits name from value, as in
        /// "a=1;b=2".
        /// </summary>
        public const string PropertySeparator = ";";
        public const string ValueSeparator = "=";

        public const string PropertyErrorId = "errorId";
        public const string PropertySupportId = "supportId";
        public const string PropertyTraceId = "traceId";

        /// <summary>
        /// Guards ActiveLogProperties only. Values in the logical thread context are written
        /// outside this lock.
        /// </summary>
        private static readonly object PropertyLock = new object();
        /// <summary>
        /// Names added here are never removed in this class, so the set grows with each distinct
        /// property name.
        /// </summary>
        private static readonly HashSet<string> ActiveLogProperties = new HashSet<string>();
        /// <summary>
        /// Both separators in one array make Split treat ';' and '=' alike, producing alternating
        /// name and value tokens.
        /// </summary>
        private static readonly string[] Separator = new[] { PropertySeparator, ValueSeparator };

        public static void SetErrorProperties(string supportId, string errorId)
        {
            SetContextValue(PropertySupportId, supportId);
            SetContextValue(PropertyErrorId, errorId);
        }

        protected static string GetContextValue(string property)
        {
            // Returns null when the property was never set; otherwise the stored object's
            // ToString.
            return LogicalThreadContext.Properties[property]?.ToString();
        }

        protected static void SetContextValue(string property, string value)
        {
            LogicalThreadContext.Properties[property] = value ?? string.Empty;
        }

        protected static void AppendContextValue(string property, string value)
        {
            // Joins an existing value with '|': an old value "a" plus "b" gives "a|b". When no
            // value exists yet, the new value is stored as given.
            var oldValue = LogicalThreadContext.Properties[property];
            if (oldValue != null)
            {
                value = $"{oldValue}|{value}";
            }
            LogicalThreadContext.Properties[property] = value;
        }

        public static void CreateLogProperties(string property, string value = null)
        {
            // Only the first registration of a name seeds the value inside the lock. The
            // SetContextValue call after it still writes the value for the current logical thread
            // even when the name was already known.
            lock (PropertyLock)
            {
                if (!ActiveLogProperties.Contains(property))
                {
                    LogicalThreadContext.Properties[property] = value ?? string.Empty;
                    ActiveLogProperties.Add(property);
                }
            }

            SetContextValue(property, value ?? string.Empty);
        }

        public static void AppendLogProperties(string property, string value = null)
        {
            AppendContextValue(property, value ?? string.Empty);
            lock (PropertyLock)
            {
                if (!ActiveLogProperties.Contains(property))
                {
                    ActiveLogProperties.Add(property);
                }
            }
        }

        public static void InitializeLogging()
        {
            CreateLogProperties(PropertySupportId);
            CreateLogProperties(PropertyErrorId);
            CreateLogProperties(PropertyTraceId);
        }

        public static void SetLogProperties(string propertyString)
        {
            if (string.IsNullOrEmpty(propertyString))
            {
                return;
            }
            // "traceId=abc;supportId=7" splits into ["traceId","abc","supportId","7"] and creates
            // two properties.
            var parts = propertyString.Split(Separator, StringSplitOptions.RemoveEmptyEntries);

            // Stopping at Length - 1 keeps parts[i + 1] in range, so a trailing lone token is
            // ignored: "a=1;b" sets only a.
            for (int i = 0; i < parts.Length - 1; i += 2)
            {
                CreateLogProperties(parts[i], parts[i + 1]);
            }
        }

        public static string GetCurrentTraceId()
        {
            return GetContextValue(PropertyTraceId);
        }

        public static void SetNewTraceId(NameValueCollection headers)
        {
            // A null header collection, or a missing header, passes null and leads to a freshly
            // generated id.
            SetNewTraceIdInternal(headers?[PropertyTraceId]);
        }

        private static void SetNewTraceIdInternal(string traceId)
        {
            // Null, empty or whitespace ids are replaced by a new GUID in its hyphenated
            // 36-character form.
            if (string.IsNullOrWhiteSpace(traceId))
            {
                traceId = Guid.NewGuid().ToString();
            }

            SetContextValue(PropertyTraceId, traceId);
        }
    }
}
