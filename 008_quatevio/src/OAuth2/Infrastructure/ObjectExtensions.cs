using System;
using System.Linq;
using System.Reflection;

namespace OAuth2.Infrastructure
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// Compare property by property <paramref name="this"/> with an <paramref name="other"/> instance.
        /// </summary>
        public static Boolean AllPropertiesAreEqualTo(this Object @this, Object other)
        {
            // Throws NullReferenceException if either argument is null.
            var propertiesLeft = @this.GetType().GetProperties().Where(x => x.CanRead).ToList();
            var propertiesRight = other.GetType().GetProperties().Where(x => x.CanRead).ToList();
            var res = propertiesLeft.Select(x =>
            {
                // could be null if the properties are not matching
                var rightProperty = propertiesRight.FirstOrDefault(property => property.Name == x.Name && property.PropertyType == x.PropertyType);

                return new
                {
                    left = new
                    {
                        property = x,
                        value = x.GetValue(@this, null) // could raise an exception if we cannot access the property
                    },

                    right = new
                    {
                        property = rightProperty,

                        // same as left.value, that can throw exceptions.
                        value = rightProperty == null ? null : rightProperty.GetValue(other, null)
                    }
                };
            })
                .Where(state =>
                    // both are null
                    (state.left.value == null && state.right.value == null) ||
                    // .Equals work for both type String and DateTime.
                    (state.left.value != null && state.left.value.Equals(state.right.value)))
                .Select(state => 1).Sum();

            // Equal means every readable property of @this matched. Extra properties on other are
            // ignored, and a property missing from other still counts when its own value is null.
            return res == propertiesLeft.Count;
        }
    }
}
