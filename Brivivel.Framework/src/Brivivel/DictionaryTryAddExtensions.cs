using System.Collections.Generic;

namespace Brivivel
{
    /// <summary>
    /// Dictionary.TryAdd, which .NET Framework lacks.
    /// </summary>
    public static class DictionaryTryAddExtensions
    {
        /// <summary>
        /// Adds the value under the key when the key is not there yet; false when it is (the
        /// dictionary is left as it was).
        /// </summary>
        public static bool TryAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary.ContainsKey(key))
                return false;
            dictionary.Add(key, value);
            return true;
        }
    }
}
