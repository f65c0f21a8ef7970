/*
 * Adds a TradePoints key to SystemDataKeys; the method ignores its receiver and always returns the
 * same constant string.
 */
using Brivivel.Core.Components.SystemDatas;

namespace Brivivel.Core.Components.Points
{
    public static class SystemDataKeysExtensions
    {
        public static string TradePoints(this SystemDataKeys systemDataKeys)
        {
            return "TradePoints";
        }
    }
}
