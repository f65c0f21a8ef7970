namespace System.Web.Mvc
{
    /// <summary>
    /// Sets a TempData entry whether or not it is there already.
    /// </summary>
    public static class TempDataDictionaryExtensions
    {
        public static void AddOrReplace(this TempDataDictionary tempData, string key, object value)
        {
            tempData[key] = value;
        }
    }
}
