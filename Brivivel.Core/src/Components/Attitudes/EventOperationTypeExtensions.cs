/*
 * Operation strings carried in AttitudeEventArgs, which AttitudePointEventModule compares exactly
 * to choose a point item.
 */
using Brivivel.Events;

namespace Brivivel.Core.Components.Attitudes
{
	public static class EventOperationTypeExtensions
	{
		public static string Support(this EventOperationType eventOperationType)
		{
			return "Support";
		}

		public static string Oppose(this EventOperationType eventOperationType)
		{
			return "Oppose";
		}
	}
}
