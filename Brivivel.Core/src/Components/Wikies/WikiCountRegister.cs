/*
 * Declares the wiki tenant type to the counting component, giving null for both the count type and
 * the stage days.
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Core.Components.Wikies
{
	public class WikiCountRegister : Counting.ICountRegister
	{
		public string TenantTypeId
		{
			get { return TenantTypeIdsExtensions.Wiki(TenantTypeIds.Instance()); }
		}

		public string CountType
		{
			get { return null;}
		}

		public int[] StageDays
		{
			get { return null;}
		}
	}
}
