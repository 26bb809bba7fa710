/*
 * Applies the selector only to a non-null instance and otherwise returns default(T), for example
 * null for references or 0 for int.
 */
using System;

namespace OAuth2.Infrastructure
{
    public static class SafeExtensions
    {
        public static T SafeGet<TModel, T>(this TModel instance, Func<TModel, T> selector) where TModel : class
        {
            if (instance != null)
            {
                var result = selector(instance);
                return result;
            }
            return default(T);
        }
    }
}
