/*
 * A Dictionary whose Add goes through InternalUtils.AddOrUpdate, with constructors for a custom
 * key comparer or for copying another instance along with its comparer.
 */
using System.Collections.Generic;

namespace quateza.WorkstepController.Types
{
    public class ParameterDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public ParameterDictionary() : base()
        {
        }

        public ParameterDictionary(IEqualityComparer<TKey> ordinalIgnoreCase) : base(ordinalIgnoreCase)
        {
        }

        public ParameterDictionary(ParameterDictionary<TKey, TValue> dict) : base(dict, dict?.Comparer)
        {
        }
        

        /// <summary>
        /// This hides the base Add rather than overriding it, so calls made through a Dictionary or
        /// IDictionary reference still reach the base Add.
        /// </summary>
        public new void Add(TKey key, TValue value)
        {
            InternalUtils.AddOrUpdate(this, key, value);
        }
    }
}
