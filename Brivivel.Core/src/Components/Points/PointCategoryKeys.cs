/*
 * Provides the point category key strings through one shared instance. The private constructor
 * makes Instance() the only way to obtain it, and each method returns a fixed key.
 */
namespace Brivivel.Core.Components.Points
{
    public class PointCategoryKeys
    {
        /// <summary>
        /// This field is assigned during type initialization, so Instance() never returns null.
        /// </summary>
        static PointCategoryKeys _instance = new PointCategoryKeys();
        public static PointCategoryKeys Instance()
        {
            return _instance;
        }

        private PointCategoryKeys() { }

        /// <summary>
        /// 经验
        /// </summary>
        public string ExperiencePoints()
        {
            return "ExperiencePoints";
        }
        /// <summary>
        /// 威望
        /// </summary>
        public string ReputationPoints()
        {
            return "ReputationPoints";
        }
        /// <summary>
        /// 交易币
        /// </summary>
        public string TradePoints()
        {
            // These strings match the ones returned by the OwnerDataKeys extensions for the same
            // point kinds.
            return "TradePoints";
        }

    }
}
