/*
 * Extends the task tenant provider with a mobile route that opens a task id in the mobile detail
 * view.
 */
using Brivivel.Core.TenantTypes;

namespace Brivivel.Task.Providers
{
	public class MobileTaskTenantProvider : TaskTenantProvider, IMobileTenantProvider
	{
		/// <summary>
		/// 获取工作在手机OA的访问路由
		/// </summary>
		public string MobileTenantUrl(long tenantId)
		{
			return string.Format("/mobile#/TaskDetail/{0}", tenantId);
		}
	}
}
