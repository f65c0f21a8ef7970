/*
 * Point item keys used by AttitudePointEventModule. The support key is the literal Suppose, which
 * differs from the Support operation string.
 */
using Brivivel.Core.Data;
using Brivivel.Core.Components.Points;

namespace Brivivel.Core.Components.Attitudes
{
    public static class PointItemKeysExtensions
	{
        public static string Suppose(this PointItemKeys pointItemKeys)
        {
            return "Suppose";
        }

        public static string Oppose(this PointItemKeys pointItemKeys)
        {
            return "Oppose";
        }

	}
}
