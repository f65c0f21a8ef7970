/*
 * Adds point-related key methods to OwnerDataKeys. Each method ignores its receiver and returns a
 * constant string, so callers can look up a key as an extension method on an OwnerDataKeys
 * instance.
 */
using Brivivel.Core.Components.OwnerDatas;

namespace Brivivel.Core.Components.Points
{
    public static class OwnerDataKeysExtensions
    {
        public static string TradePoints(this OwnerDataKeys ownerDataKeys)
        {
            return "TradePoints";
        }

        /// <summary>
        /// This key is kept distinct from TradePoints; the two differ only by the Frozen prefix.
        /// </summary>
        public static string FrozenTradePoints(this OwnerDataKeys ownerDataKeys)
        {
            return "FrozenTradePoints";
        }

        public static string ExperiencePoints(this OwnerDataKeys ownerDataKeys)
        {
            return "ExperiencePoints";
        }

        public static string ReputationPoints(this OwnerDataKeys ownerDataKeys)
        {
            return "ReputationPoints";
        }
    }
}
