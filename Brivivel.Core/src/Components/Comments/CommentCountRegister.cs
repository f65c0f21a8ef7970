/*
 * Registers comment counting under the comment tenant type id, returning null for both CountType
 * and StageDays.
 */
using Brivivel.Core.Components.Counting;
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Comments
{
	public class CommentCountRegister:ICountRegister
	{
		public string TenantTypeId
		{
			get { return TenantTypeIds.Instance().Comment(); }
		}

		public string CountType
		{
			get { return null; }
		}

		public int[] StageDays
		{
			get { return null; }
		}
	}
}
