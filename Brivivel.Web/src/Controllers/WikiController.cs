/*
 * MVC controller for wiki articles: personal lists, drafts, editing with locks, detail, history,
 * rollback and version diffs. A wiki row plays three roles. A published article has ReferenceId 0.
 * A draft has IsDraft set and points through ReferenceId at the article it edits, or holds 0 for a
 * not-yet-published article. History versions also point at their article. _SaveDraft stores
 * drafts, and the POST Edit consumes a draft by deleting it and applying its content to the
 * referenced article or creating a new one. Knowledge-base membership is kept separately through
 * knowledgeService and is moved when an article changes base.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Brivivel.Core;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Counting;
using Brivivel.Core.Components.Favorites;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Search;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Tags;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Wikies;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.ViewModels;
using Brivivel.Search;
using Brivivel.Utilities;

namespace Brivivel.Web.Controllers
{
    [UserAuthorize]
	public class WikiController : Controller
	{
		public WikiService wikiService { get; set; }
		public KnowledgeService knowledgeService { get; set; }
		public TagService tagService { get; set; }
		public KnowledgeSearcher knowledgeSearcher { get; set; }
		public UserService userService { get; set; }
		public OrganizationService organizationService { get; set; }
		public FavoriteService favoriteService { get; set; }
		public CountService countService { get; set; }
		public AttachmentService attachmentService { get; set; }
		public CommentService commentService { get; set; }
        public Brivivel.Core.Components.Activities.ActivityService activityService { get; set; }
		public Brivivel.Core.Components.Recommend.RecommendService recommendService { get; set; }

		public ActionResult My(string keyword = null, string tagName = null)
		{
			ViewData["tagName"] = tagName;
			ViewData["keyword"] = keyword;
			// One page of up to 10000 entries gathers the ids used to build the user's tag list
			// for the page.
			var wikiIds = this.wikiService.GetPersonal(UserContext.CurrentUser.UserId, null, null, pageSize: 10000, pageIndex: 1).Select(n => n.Id);
			ViewData["articleTags"] = tagService.GetTagReferences(wikiIds, TenantTypeIds.Instance().Wiki());
			ViewData["kbId"] = knowledgeService.GetUserKB(UserContext.CurrentUser.UserId).Id;
			return View();
		}

		public PartialViewResult _My(string keyword = null, string tagName = null, int pageIndex = 1)
		{
			var userId = UserContext.CurrentUser.UserId;
			var wikies = wikiService.GetPersonal
				(
					userId: userId,
					keyword: keyword,
					tagName: tagName,
					pageSize: 10,
					pageIndex: pageIndex
				);
			return PartialView(wikies);
		}

		public ActionResult MyEdit()
		{
			return View();
		}

		public PartialViewResult _MyEdit(int pageIndex = 1)
		{
			var userId = UserContext.CurrentUser.UserId;
			var dataSet = wikiService.GetUserEdit(
				userId: userId,
				pageSize: 15,
				pageIndex: pageIndex
				);
			return PartialView(dataSet);
		}

		public ActionResult Drafts(int pageIndex = 1)
		{
			var userId = UserContext.CurrentUser.UserId;
			var dataSet = wikiService.GetUserDrafts(
				userId: userId,
				pageSize: 15,
				pageIndex: pageIndex
				);
			return View(dataSet);
		}

		[HttpGet]
		public ActionResult Edit(long id = 0, long kbId = 0, long templateId = 0)
		{
			var userId = UserContext.CurrentUser.UserId;
			WikiVM vm = null;
			// A positive id edits an existing wiki (published or draft); otherwise the form starts
			// a new one.
			if (id > 0)
			{
				var wiki = wikiService.Get(id);
				if (wiki == null)
				{
					return HttpNotFound();
				}
				if (!Authorizer.Instance().Wiki_Edit(wiki))
				{
					return this.NoPermissionResult();
				}
				// The kbId from the query is replaced by the base the wiki actually belongs to.
				var kbInWiki = knowledgeService.GetKnowledgeInBaseByKnowledgeId(wiki.Id);
				kbId = kbInWiki.KBId;
				vm = new WikiVM()
				{
					Id = wiki.Id,
					KBId = kbId,
					Name = wiki.Name,
					Body = wiki.Body
				};
				// For a draft the form keeps the draft's target article. For a published article
				// it points at the article itself, so a later _SaveDraft creates a draft
				// referencing it.
				if (wiki.IsDraft)
				{
					vm.RefefrenceId = wiki.ReferenceId;
				}
				else
				{
					vm.RefefrenceId = wiki.Id;
					var draft = wikiService.GetUserDraft(wiki.Id, userId);
					ViewData["draft"] = draft;

					// GetLock returns the wiki with its lock holder; when someone else holds it,
					// the view is given that user. The reassigned wiki keeps the same Id used for
					// tags below.
					wiki = wikiService.GetLock(id, userId);
					if (wiki.UserLocked != userId)
					{
						var user = userService.GetUser(wiki.UserLocked);
						ViewData["lockUser"] = user;
					}
				}

				var tags = tagService.GetTagReferences(wiki.Id, TenantTypeIds.Instance().Wiki());
				vm.TagNames = tags.Select(n => n.TagName);
			}
			else
			{
				if (kbId > 0)
				{
					var kb = this.knowledgeService.GetKB(kbId);
					if (!Authorizer.Instance().Wiki_Create(kb))
					{
						return this.NoPermissionResult();
					}
				}
				else
				{
					// With no kbId, a new article goes into the user's own base and no permission
					// check is made.
					kbId = knowledgeService.GetUserKB(userId).Id;
				}

				vm = new WikiVM()
				{
					KBId = kbId
				};
				if (templateId > 0)
				{
					var knowledgeTemplate = this.knowledgeService.GetKnowledgeTemplate(templateId);
					// A template only prefills the body; name and tags stay empty.
					vm.Body = knowledgeTemplate.Body;
				}
			}

			ViewData["kbId"] = kbId;
			return View(vm);
		}

		[HttpPost]
		public ActionResult Edit(WikiVM vm)
		{
			Wiki wiki = null;
			if (vm.Id > 0)
			{
				wiki = wikiService.Get(vm.Id);
				if (wiki == null)
				{
					return HttpNotFound();
				}
				if (!Authorizer.Instance().Wiki_Edit(wiki))
				{
					return this.NoPermissionResult();
				}
				var kbInWiki = knowledgeService.GetKnowledgeInBaseByKnowledgeId(wiki.Id);
				// Moving an article to another base needs create permission on the target base.
				if (kbInWiki.KBId != vm.KBId)
				{
					var kb = this.knowledgeService.GetKB(vm.KBId);
					if (!Authorizer.Instance().Wiki_Create(kb))
					{
						return this.NoPermissionResult();
					}
				}

				// Posting a draft rechecks permission against its target: edit permission on the
				// referenced article, or create permission on the chosen base when ReferenceId is
				// 0. The draft row is then deleted, and its content updates that article or
				// becomes a new one.
				if (wiki.IsDraft)
				{
					if (wiki.ReferenceId > 0 && !Authorizer.Instance().Wiki_Edit(wikiService.Get(wiki.ReferenceId)))
					{
						return this.NoPermissionResult();
					}
					if (wiki.ReferenceId == 0 && !Authorizer.Instance().Wiki_Create(this.knowledgeService.GetKB(vm.KBId)))
					{
						return this.NoPermissionResult();
					}
					wikiService.Delete(wiki);

					if (wiki.ReferenceId > 0)
					{
						wiki = wikiService.Get(wiki.ReferenceId);
						UpdateWiki(vm, wiki);
					}
					else
					{
						wiki = CreateWiki(vm);
					}
				}
				else
				{
					// A base change is applied by removing the knowledge entry and adding it again
					// under vm.KBId.
					if (kbInWiki.KBId != vm.KBId)
					{
						knowledgeService.DeleteKnowledge(wiki.Id);
						knowledgeService.AddKnowledge(wiki.Id, TenantTypeIds.Instance().Wiki(), vm.KBId);
					}
					UpdateWiki(vm, wiki);

					// After saving, the current user's pending draft of this article is discarded.
					var draft = wikiService.GetUserDraft(wiki.Id, UserContext.CurrentUser.UserId);
					wikiService.Delete(draft);
				}
			}
			else
			{
				var kb = this.knowledgeService.GetKB(vm.KBId);
				if (!Authorizer.Instance().Wiki_Create(kb))
				{
					return this.NoPermissionResult();
				}
				wiki = CreateWiki(vm);
			}

			// Redirects to the published or newly created article, never to a draft.
			return RedirectToAction("Detail", new { id = wiki.Id });
		}

		/// <summary>
		/// Tags are replaced wholesale: every reference is deleted first, then vm.TagNames is added
		/// if any exist, so an empty list clears all tags.
		/// </summary>
		private void UpdateWiki(WikiVM vm, Wiki wiki)
		{
			var user = UserContext.CurrentUser;

			tagService.DeleteTagReference(wiki.Id, TenantTypeIds.Instance().Wiki());
			if (vm.TagNames != null && vm.TagNames.Count() > 0)
			{
				tagService.AddTagReference(wiki.Id, TenantTypeIds.Instance().Wiki(), vm.TagNames, user.UserId);
			}

			// Field changes go onto the object returned by Clone, and that object is what Update
			// receives.
			wiki = wiki.Clone();
			wiki.Name = vm.Name;
			wiki.Body = vm.Body;
			wiki.IsShared = vm.IsShared;
			wiki.UserModified = user.UserId;
			wikiService.Update(wiki);
		}
		private Wiki CreateWiki(WikiVM vm)
		{
			var user = UserContext.CurrentUser;

			var wiki = new Wiki()
			{
				Name = vm.Name,
				Body = vm.Body,
				MediaType = MediaType.Wiki,
				DateCreated = DateTime.UtcNow,
				DateModified = DateTime.UtcNow,
				UserCreated = user.UserId,
				UserModified = user.UserId,
				IsShared = vm.IsShared
			};
			// Tags and the knowledge-base entry come after Create because both key on wiki.Id.
			wikiService.Create(wiki);

			if (vm.TagNames != null && vm.TagNames.Count() > 0)
			{
				tagService.AddTagReference(wiki.Id, TenantTypeIds.Instance().Wiki(), vm.TagNames, user.UserId);
			}
			knowledgeService.AddKnowledge(wiki.Id, TenantTypeIds.Instance().Wiki(), vm.KBId);
			return wiki;
		}

		[HttpGet]
		public JsonResult GetKeywordsByName(string name = null)
		{
			var words = ClauseScrubber.TitleToKeywords(name);
			return Json(new { words = words }, JsonRequestBehavior.AllowGet);
		}

		/// <summary>
		/// Only an article with ReferenceId 0 gets the favorite flag, the two newest history
		/// entries, the creator as author and a hit-count increment. A draft or version instead
		/// shows its referenced article, with the last modifier as author.
		/// </summary>
		[HttpGet]
		public ActionResult Detail(long id)
		{
			var user = UserContext.CurrentUser;
			var wiki = wikiService.Get(id);

			if (wiki == null)
			{
				return HttpNotFound();
			}
			if (!Authorizer.Instance().Wiki_View(wiki))
			{
				return this.NoPermissionResult();
			} 

			if (wiki.ReferenceId == 0)
			{
              
                var hasFavorited = false;
				hasFavorited = this.favoriteService.IsFavorited(user.UserId, wiki.Id, TenantTypeIds.Instance().Wiki());
				ViewData["hasFavorited"] = hasFavorited;

                var historyWikis = wikiService.GetHistories(id, 2, 1);
				ViewData["historyWikis"] = historyWikis;
				ViewData["author"] = userService.GetUser(wiki.UserCreated);

				countService.ChangeCount(TenantTypeIds.Instance().Wiki(), wiki.Id, CountTypes.Instance().HitCount());
			}
			else
			{
				ViewData["referenceWiki"] = wikiService.Get(wiki.ReferenceId);
				ViewData["author"] = userService.GetUser(wiki.UserModified);
			}
            return View(wiki);
		}

		[HttpPost]
		public ActionResult _GetEditLock(long id)
		{
			var wiki = wikiService.Get(id);
			if (!Authorizer.Instance().Wiki_Edit(wiki))
			{
				return this.NoPermissionResult();
			}
			var user = UserContext.CurrentUser;

			// The response names whoever holds the lock after the request, which may be another
			// user.
			wiki = wikiService.GetLock(id, user.UserId);
			return Json(new { userId = wiki.UserLocked, trueName = UserContext.GetTrueNameByUserId(wiki.UserLocked), url = SiteUrls.Instance().UserProfile(wiki.UserLocked) });
		}

		[HttpPost]
		public JsonResult _SaveDraft(WikiVM vm)
		{
			var user = UserContext.CurrentUser;

			var draft = new Wiki()
			{
				Name = vm.Name,
				Body = vm.Body,
				MediaType = MediaType.Wiki,
				ReferenceId = vm.RefefrenceId,
				IsDraft = true,
				Version = 0,
				DateCreated = DateTime.UtcNow,
				DateModified = DateTime.UtcNow,
				UserCreated = user.UserId,
				UserModified = user.UserId,
			};
			// An existing row is overwritten only if it is a draft created by the current user;
			// otherwise draft.Id stays 0 and SaveDraft stores a new row.
			if (vm.Id > 0)
			{
				var wiki = wikiService.Get(vm.Id);
				if (wiki != null && wiki.IsDraft && wiki.UserCreated == user.UserId)
				{
					draft.Id = wiki.Id;
				}
			}
			wikiService.SaveDraft(draft);

			tagService.DeleteTagReference(draft.Id, TenantTypeIds.Instance().Wiki());
			if (vm.TagNames != null && vm.TagNames.Count() > 0)
			{
				tagService.AddTagReference(draft.Id, TenantTypeIds.Instance().Wiki(), vm.TagNames, user.UserId);
			}

			// A changed id means a new draft row. For example, vm.Id 12 is a published article, so
			// draft.Id starts at 0 and receives a new id unequal to 12, which is then registered
			// in vm.KBId. A reused draft keeps its id and is already registered.
			if (draft.Id != vm.Id)
			{
				knowledgeService.AddKnowledge(draft.Id, TenantTypeIds.Instance().Wiki(), vm.KBId);
			}
			// The response carries the saved draft, including its Id.
			return Json(draft);
		}

		[HttpPost]
		public JsonResult _Delete(long id)
		{
			var wiki = wikiService.Get(id);
			if (wiki == null)
			{
				return Json(new SystemMessageData(SystemMessageType.Fail, "删除失败"));
			}
			if (!Authorizer.Instance().Wiki_Delete(wiki))
			{
				return this.NoPermissionResult() as JsonResult;
			}
			wikiService.Delete(wiki);
			return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
		}

		[HttpGet]
		public ActionResult History(long id, int pageIndex = 1)
		{
			var wiki = wikiService.Get(id);
			if (wiki == null)
			{
				return HttpNotFound();
			}
			if (!Authorizer.Instance().Wiki_View(wiki))
			{
				return this.NoPermissionResult();
			}
			ViewData["wiki"] = wiki;

			var kbInWiki = this.knowledgeService.GetKnowledgeInBaseByKnowledgeId(id);
			ViewData["kbId"] = kbInWiki.KBId;

			// History is paged 20 versions at a time.
			var wikis = wikiService.GetHistories(id, 20, pageIndex);
			return View(wikis);
		}

		[HttpPost]
		public JsonResult _Rollback(long id)
		{
			var wiki = wikiService.Get(id);
			if (wiki == null)
			{
				return Json(new SystemMessageData(SystemMessageType.Fail, "指定版本不存在"));
			}
			// id names a history version; permission is checked against the article it references,
			// not the version itself.
			var origWiki = wikiService.Get(wiki.ReferenceId);
			if(!Authorizer.Instance().Wiki_Edit(origWiki))
			{
				return this.NoPermissionResult() as JsonResult;
			}
			wikiService.Rollback(id);
			return Json(new SystemMessageData(SystemMessageType.Success, "文章已回滚到指定版本"));
		}

		[HttpGet]
		public ActionResult Diff(IEnumerable<long> wikiId)
		{
			// Only the first and last ids in the list are compared. Each is resolved to its
			// original article (itself when ReferenceId is 0) to check view permission.
			var wiki = wikiService.Get(wikiId.First());
			if (wiki.ReferenceId == 0) {
                if (!Authorizer.Instance().Wiki_View(wiki)) 
				{
					return this.NoPermissionResult();
				} 
                var refKBInWiki = knowledgeService.GetKnowledgeInBaseByKnowledgeId(wiki.Id);
				ViewData["kbId"] = refKBInWiki.KBId;
				ViewData["originalWiki"] = wiki;
			}
			else {
				var refWiki = wikiService.Get(wiki.ReferenceId);
                if (!Authorizer.Instance().Wiki_View(refWiki))
                {
                    return this.NoPermissionResult();
                } 
				var refKBInWiki = knowledgeService.GetKnowledgeInBaseByKnowledgeId(refWiki.Id);
				ViewData["kbId"] = refKBInWiki.KBId;
				ViewData["originalWiki"] = refWiki;
			}
			var newVersion = wikiService.Get(wikiId.Last());
			var newVersionOriginal = newVersion.ReferenceId == 0 ? newVersion : wikiService.Get(newVersion.ReferenceId);
			if (!Authorizer.Instance().Wiki_View(newVersionOriginal))
			{
				return this.NoPermissionResult();
			}
			HtmlDiff bodyDiff;
			HtmlDiff titileDiff;
			// The lower Version always becomes the old side. For example, a first id at version 5
			// and a last at version 3 take the else branch, which diffs 3 against 5; equal
			// versions also take it.
			if (wiki.Version < newVersion.Version)
			{
				bodyDiff= new HtmlDiff(wiki.Body, newVersion.Body);
				titileDiff = new HtmlDiff(wiki.Name, newVersion.Name);

				ViewData["oldWiki"] = wiki;
				ViewData["newWiki"] = newVersion;
			}
			else
			{
				bodyDiff = new HtmlDiff(newVersion.Body,wiki.Body);
				titileDiff = new HtmlDiff(newVersion.Name, wiki.Name);

				ViewData["oldWiki"] = newVersion;
				ViewData["newWiki"] = wiki;
			}

			ViewData["bodyDiff"] = bodyDiff.Build();
			ViewData["titleDiff"]  = titileDiff.Build();
			return View();
		}
        
	}
}
