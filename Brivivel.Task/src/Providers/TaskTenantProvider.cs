using Brivivel.Core;
using Brivivel.Core.TenantTypes;
using Brivivel.Task.Extensions;
using Brivivel.Task.Services;

namespace Brivivel.Task.Providers
{
	/// <summary>
	/// 提供工作租户类型的提供程序的实现
	/// </summary>
	public class TaskTenantProvider : ITenantProvider
	{
		/// <summary>
		/// 工作服务
		/// </summary>
		public TaskService taskService { get; set; }

		/// <summary>
		/// 工作租户类型Id
		/// </summary>
		public string TenantTypeId
		{
			get { return TenantTypeIds.Instance().Task(); }
		}

		/// <summary>
		/// 工作租户类型名称
		/// </summary>
		public string TenantTypeName
		{
			get { return "任务"; }
		}

		/// <summary>
		/// 工作租户在数据库的表名
		/// </summary>
		public string TenantTableName
		{
			get { return "Task"; }
		}

		/// <summary>
		/// 工作租户Id字段名
		/// </summary>
		public string TenantTableId
		{
			get { return "Id"; }
		}

		/// <summary>
		/// 工作的租户名称（即工作名）
		/// </summary>
		/// <param name="objectId">工作Id</param>
		/// <returns>工作名</returns>
		public string TenantName(long objectId)
		{
			// If the task is not found, an empty name is returned.
			var task = taskService.Get(objectId);
			return task == null ? string.Empty : task.Name;
		}

		/// <summary>
		/// 工作的租户Url（即该工作的单页面视图的访问url）。
		/// </summary>
		/// <param name="objectId">工作Id</param>
		/// <returns>给定ID的工作信息的单页面视图Url</returns>
		public string TenantUrl(long objectId)
		{
			return SiteUrls.Instance()._TaskDetail(objectId);
		}

		/// <summary>
		/// 工作的租户Logo（图片地址）
		/// </summary>
		/// <param name="objectId">工作Id</param>
		/// <returns>给定ID的工作的LogoUrl</returns>
		public string TenantLogo(long objectId)
		{
			// An empty string means the task tenant has no logo image.
			return string.Empty;
		}

		/// <summary>
		/// 工作的租户链接打开方式。
		/// </summary>
		/// <param name="objectId">工作Id</param>
		/// <returns>给定ID的工作所在租户的打开方式</returns>
		public PageTarget PageTarget(long objectId)
		{
			// Self opens the link in the same page, so PageWidth below only matters if this
			// changes to Window.
			return Brivivel.Core.TenantTypes.PageTarget.Self;
		}

		/// <summary>
		/// 工作的租户页面窗口的初始宽度。
		/// </summary>
		/// <returns>如果租户打开方式为页面中独立弹出窗口，即PageTarget.Window，那么该属性确定窗口的初始宽度</returns>
		public int PageWidth(long objectId)
		{
			// The width is 580 for every task and is used only with PageTarget.Window.
			return 580;
		}
	}
}
