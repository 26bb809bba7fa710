/*
 * Pairs a value with its static type T, not its runtime type.
 */
using System;

namespace Quatevio.Ssp.Common
{
    public static class GetTypeExtensions
    {
        public static Tuple<Type, object> GetDeclaredType<T>(this T obj) => new Tuple<Type, object>(typeof(T),obj);
    }
}
