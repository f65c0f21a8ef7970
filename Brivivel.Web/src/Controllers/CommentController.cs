/*
 * Handles comments on any object identified by a reference id and a tenant type id: it renders the
 * display shell, forms and lists, creates comments and replies, and deletes them. List chooses
 * between child and root comments by parentId. The views read extra settings from ViewBag and
 * ViewData, so those keys must stay in step with the views. Create returns rendered HTML for one
 * new item, while Comment and Reply return JSON with the author's view model and a delete URL
 * built from the saved comment's Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Brivivel.Core;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.SiteSetting;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.ViewModels;
using Brivivel.Database.Paging;
using Brivivel.Environment;
using Brivivel.Search;
using Brivivel.Utilities;

namespace Brivivel.Web.Controllers 
{
	[UserAuthorize]
	public class CommentController:Controller
	{
		public UserService userService { get; set; }
		public CommentService commentService { get; set; }

		/// <summary>
		/// Resolved from the container by the field initializer, so each controller instance reads
		/// the comment settings once, when it is created.
		/// </summary>
		public CommentSettings commentSettings = DIContainer.Resolve<ISettingsManager<CommentSettings>>().Get();

		/// <summary>
		/// 显示
		/// </summary>
		/// <param name="referenceId"></param>
		/// <param name="referenceOwnerId"></param>
		/// <param name="referenceTenantTypeId"></param>
		/// <param name="subject"></param>
		/// <param name="showReplyAction">是否显示回复功能</param>
		/// <returns></returns>
		public ActionResult Show(long referenceId, long referenceOwnerId, string referenceTenantTypeId,string subject=null,bool showReplyAction=true)
		{
			// An unsaved Comment that only carries the reference data and subject to the view;
			// nothing is persisted here.
			var cvm = new Comment
				{
					ReferenceId = referenceId,
					ReferenceOwnerId = referenceOwnerId,
					ReferenceTenantTypeId = referenceTenantTypeId,
					Subject = subject
				};

			ViewBag.ShowReplyAction = showReplyAction;

			return View(cvm);
		}


		/// <summary>
		/// 评论列表
		/// </summary>
		/// <param name="parentId">指定的父评论ID，如指定，则显示此父评论下的所有子评论（1级，2级子评论都返回），如不指定，则返回指定对象下的一级评论</param>
		/// <param name="referenceId">对象ID</param>
		/// <param name="referenceTenantTypeId">对象类型</param>
		/// <param name="pageIndex"></param>
		/// <param name="listStyle">指定列表的样式</param>
		/// <param name="orderBy">指定排序规则，默认为时间倒序</param>
		/// <param name="showReplyAction"></param>
		/// <returns></returns>
		[HttpGet]
		public ActionResult List(long parentId=0,long referenceId = 0, string referenceTenantTypeId = null,int pageIndex=1,CommentListStyle listStyle=CommentListStyle.SecondLevel,OrderBy orderBy= OrderBy.CommentDateDescending,bool showReplyAction=true)
		{


			PagingDataSet<Comment> comments = null;

			// Any parentId above zero lists that comment's children, and zero or a negative value
			// falls back to the object's root comments. For example, parentId=0 with
			// referenceId=42 fetches the requested page of object 42's root comments in the given
			// order.
			if (parentId>0)
			{
				comments = commentService.GetChildComments(parentId,pageIndex,orderBy);
			}
			else
			{
				comments = commentService.GetRootComments(referenceTenantTypeId, referenceId, pageIndex, orderBy);
			}

			ViewData["parentId"] = parentId;       //会用于当前对象下评论绑定时的ViewModel创建
			ViewData["referenceId"] = referenceId;       //会用于当前对象下评论绑定时的ViewModel创建
			ViewData["referenceTenantTypeId"] = referenceTenantTypeId;       //会用于当前对象下评论绑定时的ViewModel创建
			ViewData["listStyle"] = listStyle;
			ViewBag.ShowReplyAction = showReplyAction;

			return View(comments);
		}

		/// <summary>
		///创建评论
		/// </summary>
		/// <param name="commentModel"></param>
		/// <returns></returns>
		[HttpPost]
		public ActionResult Create(CommentVM commentModel, IEnumerable<string> imageIds = null, IEnumerable<string> videoIds = null, IEnumerable<string> musicIds = null, IEnumerable<string> attachmentIds = null, CommentListStyle listStyle = CommentListStyle.SecondLevel, bool showReplyAction = true)
		{
			Comment comment = commentModel.AsComment();

			// Ids are gathered in a fixed order (images, videos, music, attachments), and a null
			// list counts as empty. With imageIds ["a","b"] and attachmentIds ["c"], the joined
			// value is "a,b,c".
			List<string> ids = new List<string>();
			ids.AddRange(imageIds ?? new List<string>());
			ids.AddRange(videoIds ?? new List<string>());
			ids.AddRange(musicIds ?? new List<string>());
			ids.AddRange(attachmentIds ?? new List<string>());

			// With no ids at all, AttachmentIds keeps whatever AsComment gave it.
			if (ids.Any())
			{
				comment.AttachmentIds = string.Join(",", ids);
			}

			ViewBag.ShowReplyAction = showReplyAction;

			if (commentService.Create(comment))
			{
				// SecondLevel renders ItemForSecondLevel, and every other style renders
				// ItemForFirstLevel.
				if (listStyle == CommentListStyle.SecondLevel)
				{
					return View("ItemForSecondLevel", comment);
				}
				return View("ItemForFirstLevel", comment);
			}
			// On failure the response gets an error status code before the JSON message, which
			// sets it apart from the HTML returned on success.
			Response.SetStatusCodeForError();
			return Json(new SystemMessageData(SystemMessageType.ERROR, "发表评论失败！"));
		}

		[HttpPost]
		public ActionResult Delete(long id)
		{
			// The comment is loaded first because the permission check takes the comment itself,
			// not just its id.
			var comment = commentService.Get(id);
			if (comment == null)
			{
				return Json(new SystemMessageData(SystemMessageType.ERROR, "找不到对应的评论"));
			}

			if (Authorizer.Instance().Comment_Delete(comment))
			{
				// Delete counts as successful only when it returns a number above zero.
				if (commentService.Delete(id) > 0)
				{
					return Json(new SystemMessageData(SystemMessageType.SUCCESS, "删除成功"));
				}
				return Json(new SystemMessageData(SystemMessageType.ERROR, "删除失败"));
			}


			return Json(new SystemMessageData(SystemMessageType.ERROR, "没有权限删除此评论"));
		}

		/// <summary>
		/// 显示表单
		/// </summary>
		/// <param name="referenceId"></param>
		/// <param name="referenceTenantTypeId"></param>
		/// <param name="listStyle"></param>
		/// <param name="formActions"></param>
		/// <param name="showReplyAction"></param>
		/// <returns></returns>
		public ActionResult Form(long referenceId, string referenceTenantTypeId, CommentListStyle listStyle=CommentListStyle.SecondLevel,CommentFormAction formActions= CommentFormAction.Emotion|CommentFormAction.Atwho
			,bool showReplyAction=true,string placeholder="我也说一句")
		{
			// The form is bound to a CommentVM that holds only the reference, and the layout
			// options reach the view through ViewBag. formActions is a flags value whose default
			// turns on both Emotion and Atwho.
			var cvm = new CommentVM() { ReferenceId = referenceId, ReferenceTenantTypeId = referenceTenantTypeId };

			ViewBag.listStyle = listStyle;
			ViewBag.formActions = formActions;
			ViewBag.ShowReplyAction = showReplyAction;
			ViewBag.placeholder = placeholder;

			return View(cvm);
		}


		/// <summary>
		/// 显示表单
		/// </summary>
		/// <param name="referenceId"></param>
		/// <param name="referenceTenantTypeId"></param>
		/// <param name="listStyle"></param>
		/// <returns></returns>
		public ActionResult FormForBottom(long referenceId, string referenceTenantTypeId, CommentListStyle listStyle = CommentListStyle.SecondLevel)
		{
			// Unlike Form, this form's model is a Comment, and only listStyle goes through
			// ViewBag.
			var cvm = new Comment() { ReferenceId = referenceId, ReferenceTenantTypeId = referenceTenantTypeId };

			ViewBag.listStyle = listStyle;

			return View(cvm);
		}


		/// <summary>
		/// 发表评论
		/// </summary>
		/// <returns></returns>
		[HttpPost]
		public JsonResult Comment(CommentVM vm)
		{
			// SUCCESS is reported only when Create succeeds; the delete URL uses the Id the comment
			// has afterwards.
			Comment comment = vm.AsComment();
			if (!commentService.Create(comment))
			{
				return Json(new SystemMessageData(SystemMessageType.ERROR, "发表评论失败！"));
			}
			// Read after a successful Create; its UserId supplies the user view model in the JSON.
			var cur = UserContext.CurrentUser;


			return Json(new
			{
				MessageType = SystemMessageType.SUCCESS,
				MessageContent = comment.Body,
				User = MobileViewModelAdapter.GetUserViewModel(cur.UserId),
				DelUrl = SiteUrls.Instance()._DeleteComment(comment.Id)
			});
		}

		/// <summary>
		/// 回复评论
		/// </summary>
		/// <param name="commentId">要回复的那一条评论的Id，系统会根据这一条评论的ParentId设置当前新评论的ParentId，ReplyId为这条评论的Id</param>
		/// <param name="body"></param>
		/// <returns></returns>
		[HttpPost]
		public JsonResult Reply(long commentId,string body)
		{
			// A null or empty body is rejected before any lookup.
			if (string.IsNullOrEmpty(body))
			{
				return Json(new SystemMessageData(SystemMessageType.ERROR, "请输入回复内容！"));
			}
			var repliedComment = commentService.Get(commentId);
			if(repliedComment==null)
			{
				return Json(new SystemMessageData(SystemMessageType.ERROR, "要回复的评论不存在！"));

			}

			var cur = UserContext.CurrentUser;
			
			// The reply copies the replied comment's ParentId, so it sits under the same parent,
			// and ReplyId points at the replied comment. Replying to comment 7, whose ParentId is
			// 3, gives ParentId 3 and ReplyId 7. The reference fields are copied as well, and the
			// author is the current user.
			Comment comment = new Comment()
				{
					 ParentId = repliedComment.ParentId,
					 ReplyId = repliedComment.Id,
					 ReferenceId = repliedComment.ReferenceId,
					 ReferenceOwnerId = repliedComment.ReferenceOwnerId,
					 ReferenceTenantTypeId = repliedComment.ReferenceTenantTypeId,
					 UserId = cur.UserId,
					 Author = cur.TrueName,
					 Body = body
				};

			// As in Comment, success is reported only when Create succeeds.
			if (!commentService.Create(comment))
			{
				return Json(new SystemMessageData(SystemMessageType.ERROR, "回复失败！"));
			}

			// repto carries the view model of the user who wrote the replied comment, next to the
			// replying user's view model.
			return Json(new
			{
				MessageType = SystemMessageType.SUCCESS,
				MessageContent = comment.Body,
				User = MobileViewModelAdapter.GetUserViewModel(cur.UserId),
				repto = MobileViewModelAdapter.GetUserViewModel(repliedComment.UserId),
				DelUrl = SiteUrls.Instance()._DeleteComment(comment.Id)
			});
		}
	}
}
