/*
 * Point item keys for comment creation and deletion; each returns its own method name.
 */
using Brivivel.Core.Components.Points;

namespace Brivivel.Core.Components.Comments
{
	public static class PointItemKeysExtensions
	{
		public static string CreateComment(this PointItemKeys pointItemKeys)
		{
			return "CreateComment";
		}

		public static string DeleteComment(this PointItemKeys pointItemKeys)
		{
			return "DeleteComment";
		}
	}
}
