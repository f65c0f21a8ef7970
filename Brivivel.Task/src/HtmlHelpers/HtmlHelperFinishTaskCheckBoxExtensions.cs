/*
 * Renders a task's completion checkbox as an input tag whose data attributes carry the task id,
 * stored status and the start, finish and submit URLs for client script. The stored status picks
 * the case and Authorizer decides, for the current user, which operation the checkbox offers; when
 * none is allowed it is disabled and titled with the displayed status.
 */
using System.Web.Mvc;
using System.Web.Mvc.Html;
using Brivivel.Core;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Task.Extensions;
using Brivivel.Task.Models;

namespace Brivivel.Task.HtmlHelpers
{
	/// <summary>
	/// HtmlHelper扩展方法
	/// </summary>
	public static class HtmlHelperFinishTaskCheckBoxExtensions
	{
		/// <summary>
		/// 当前任务由我负责，渲染copy出的checkbox供用户操作，其他情况，可视化状态
		/// </summary>
		public static MvcHtmlString FinishTaskCheckBox(this HtmlHelper htmlHelper, TaskEntity task)
		{
			var tag = new TagBuilder("input");
			tag.Attributes.Add("type", "checkbox");
			tag.Attributes.Add("data-task-id", task.Id.ToString());
			tag.Attributes.Add("data-status", task.Status.ToString());
			tag.Attributes.Add("data-start-url", SiteUrls.Instance()._StartTask(task.Id));
			tag.Attributes.Add("data-finish-url", SiteUrls.Instance()._FinishTask(task.Id));
			tag.Attributes.Add("data-submit-url", SiteUrls.Instance()._SubmitTask(task.Id));
			tag.Attributes.Add("id", string.Format("icheck-task-{0}", task.Id));
			tag.AddCssClass("icheck-task");
			tag.AddCssClass(string.Format("icheck-task-{0}", task.Id));

			var currentUser = UserContext.CurrentUser;
			// The title text uses GetTrueStatus, so a Started task past its due date shows as
			// overdue, while the switch below still branches on the stored status.
			var statusDesciption = TaskExtensions.GetTrueStatus(task).EnumMetadataDisplay();
			switch (task.Status)
			{
				// 可以：完成、提交
				case TaskStatus.Started:
					// Finish permission is checked before update, so a user allowed both is
					// offered finish rather than submit.
					if (Authorizer.Instance().Task_Finish(task, currentUser.UserId))
					{
						tag.Attributes.Add("data-title", "完成任务");
						tag.Attributes.Add("data-operation", "finish");
					}
					else
						if (Authorizer.Instance().Task_Update(task, currentUser.UserId))
						{
							tag.Attributes.Add("data-title", "提交任务");
							tag.Attributes.Add("data-operation", "submit");
						}
						else
						{
							tag.Attributes.Add("data-title", statusDesciption);
							tag.Attributes.Add("disabled", "disabled");
						}
					break;
				case TaskStatus.Pending:
					if (Authorizer.Instance().Task_Finish(task, currentUser.UserId))
					{
						tag.Attributes.Add("data-title", "完成任务");
						tag.Attributes.Add("data-operation", "finish");
					}
					else
						if (Authorizer.Instance().Task_Update(task, currentUser.UserId))
						{
							// Without finish rights, a pending task looks already submitted to a
							// user who may update it: shown checked and disabled.
							tag.Attributes.Add("data-title", statusDesciption);
							tag.Attributes.Add("checked", "checked");
							tag.Attributes.Add("disabled", "disabled");
						}
						else
						{
							// 代让任务状态显示及disabled
							tag.Attributes.Add("data-title", statusDesciption);
							tag.Attributes.Add("disabled", "disabled");
						}
					break;
				// 完成状态只能启动
				case TaskStatus.Finished:
					// A finished task is always rendered checked; only the title and whether it
					// can be restarted vary.
					tag.Attributes.Add("checked", "checked");
					if (Authorizer.Instance().Task_Start(task, currentUser.UserId))
					{
						tag.Attributes.Add("data-title", "启动任务");
						tag.Attributes.Add("data-operation", "start");
					}
					else
					{
						tag.Attributes.Add("data-title", statusDesciption);
						tag.Attributes.Add("disabled", "disabled");
					}
					break;
				default:
					// Any other stored status gets neither a title nor an operation.
					tag.Attributes.Add("disabled", "disabled");
					break;
			}
			return MvcHtmlString.Create(tag.ToString());
		}
	}
}
