namespace System.Collections.Generic
{
    /// <summary>
    /// Dictionary helpers that .NET Framework 4.8 lacks.
    /// </summary>
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Adds the key with its value unless the key is already there; true when it was added.
        /// </summary>
        public static bool TryAdd<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (dictionary.ContainsKey(key))
            {
                return false;
            }

            dictionary.Add(key, value);
            return true;
        }
    }
}
