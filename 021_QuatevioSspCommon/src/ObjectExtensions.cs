/*
 * Fills public read/write properties marked with attribute T from a flat string dictionary whose
 * keys are property paths. Value types are parsed through the matching XmlConvert "To…" method,
 * and strings are copied as they are. Other class-typed properties are walked recursively when
 * they are non-null, so nested objects get their own path prefix. Properties with no key in the
 * dictionary are left untouched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Quatevio.Ssp.Common
{
    public static class ObjectExtensions
    {
        public static void MergeConfiguration<T>(this object target, Dictionary<string, string> valueLookup, string currentPath = null) where T : Attribute
        {
            // Only attributes declared directly on the property count, because of
            // GetCustomAttributes(false).
            var properties = target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            
            foreach (var property in
                properties.Where(p => p.GetCustomAttributes(false).Any(e => e is T))
                    .Where(p => p.CanWrite && p.CanRead))
            {
                var getter = property.GetGetMethod();
                var setter = property.GetSetMethod();

                if (getter == null || setter == null)
                    continue;

                // Path.Combine uses the platform separator. On Windows, property Timeout inside
                // property Database is looked up as "Database\Timeout".
                var path = currentPath != null ? Path.Combine(currentPath, property.Name) : property.Name;

                var propertyType = getter.ReturnType;

                if (propertyType.IsValueType)
                {
                    // The converter is the first XmlConvert method whose name starts with "To" and
                    // whose return type matches. For example, int maps to ToInt32. Nullable and
                    // enum properties find no match and are skipped.
                    var converterMethod = typeof(XmlConvert)
                        .GetMethods(BindingFlags.Public|BindingFlags.Static)
                        .FirstOrDefault(m => m.ReturnType == propertyType && m.Name.StartsWith("To", StringComparison.InvariantCulture));

                    if (converterMethod != null && valueLookup.ContainsKey(path))
                    {
                        // Lowercasing boolean values lets "True" parse, since XmlConvert.ToBoolean accepts only
                        // lowercase; a malformed value surfaces as TargetInvocationException.
                        var raw = propertyType == typeof(bool) ? valueLookup[path].ToLowerInvariant() : valueLookup[path];
                        var value = converterMethod.Invoke(null, new object[] { raw });
                        property.SetValue(target, value);
                    }
                }
                else if (propertyType == typeof(string))
                {
                    if (valueLookup.ContainsKey(path))
                    {
                        property.SetValue(target, valueLookup[path]);
                    }
                }
                else if (propertyType.IsClass)
                {
                    var nested = property.GetValue(target);
                    if (nested != null)
                        MergeConfiguration<T>(nested, valueLookup, path);
                }
            }
        }
    }
}
