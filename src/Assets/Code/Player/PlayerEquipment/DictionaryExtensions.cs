/*
 * TryGetOrDefault returns the stored value, or the supplied default when the dictionary is null,
 * the key is null or the key is missing.
 */
using System.Collections.Generic;

namespace Eldazo.Core
{
    public static class DictionaryExtensions
    {
        public static V TryGetOrDefault<K, V>(this Dictionary<K, V> dictionary, K key, V defaultValue)
        {
            return dictionary != null && key != null && dictionary.TryGetValue(key, out V value) ? value : defaultValue;
        }
    }
}
