/*
 * Adds PointItemKeys extension methods that return the fixed point item key strings for creating
 * and deleting a microblog.
 */
using Brivivel.Core.Components.Points;

namespace Brivivel.Microblog.Extensions
{
    public static class PointItemKeysExtensions
    {
        public static string CreateMicroblog(this PointItemKeys pointItemKeys)
        {
            return "CreateMicroblog";
        }

        public static string DeleteMicroblog(this PointItemKeys pointItemKeys)
        {
            return "DeleteMicroblog";
        }
    }
}
