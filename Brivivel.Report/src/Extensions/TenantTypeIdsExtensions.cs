/*
 * Adds a Report tenant type id that always returns the fixed string "Report".
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Report.Extensions
{
	public static class TenantTypeIdsExtensions
	{
		public static string Report( this TenantTypeIds tenantTypeIds )
		{
			return "Report";
		}
	}
}
