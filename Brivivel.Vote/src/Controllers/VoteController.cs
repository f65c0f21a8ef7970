/*
 * Handles the voting feature over MVC: creating a vote with its options, visibility and
 * attachments; showing it as a full page, a widget or a mobile view; casting ballots; listing the
 * voters of an option; and deleting a vote. Service dependencies arrive as public properties, and
 * most actions pass an Authorizer check before reading or changing data. Creation packs the
 * visibility and attachment id lists into JSON strings on the entity, and the detail actions
 * unpack them through VoteService.GetAttachments and AtUserBodyProcessor.GetAtOrNoticeIds. The
 * desktop and mobile cast paths both keep only submitted option ids that belong to the vote, then
 * cap them at the vote's Count.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Data;
using Brivivel.Core.Mvc;
using Brivivel.Core.Security.Authorize;
using Brivivel.UI;
using Brivivel.UI.Widgets;
using Brivivel.Vote.Extensions;
using Brivivel.Vote.Models;
using Brivivel.Vote.Services;
using Brivivel.Vote.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Brivivel.Core.Components.Notices;
using Brivivel.Database.Paging;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Organizations;

namespace Brivivel.Vote.Controllers
{
    /// <summary>
    /// UserAuthorize on the class covers every action below, including the widget and mobile ones.
    /// </summary>
    [UserAuthorize]
    public class VoteController : Controller
    {
        #region 依赖
        /// <summary>
        /// Dependencies are public settable properties with no constructor, so each stays null
        /// until something assigns it.
        /// </summary>
        public VoteService voteService{ get; set; }

        public AttachmentService attachmentService { get; set; }

        public OrganizationService organizationService { get; set; }

        /// <summary>
        /// Used here only to split a vote's stored VoteVisible JSON back into user and organization
        /// id lists.
        /// </summary>
        public AtUserBodyProcessor bodyProcessor { get; set; }

        #endregion

        /// <summary>
        /// 发布新投票
        /// </summary>
        [HttpGet]
        public ActionResult _Create(string tenantTypeId, long? ownerId)
        {
            var vm = new VoteVM();
            vm.TenantTypeId = tenantTypeId;
            // With no owner given, the vote belongs to the current user, so ownerId.Value below
            // always has a value.
            if (!ownerId.HasValue)
            {
                ownerId = UserContext.CurrentUser.UserId;
            }
            vm.OwnerId = ownerId.Value;
            return View(vm);
        }

        /// <summary>
        /// 发布新投票
        /// </summary>
        [HttpPost]
        public JsonResult _Create(VoteVM vm)
        {
            if (vm == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "发布失败"));
            }
            // Drops options that are empty or whitespace only, e.g. {"A", " ", "B"} becomes {"A",
            // "B"}; Trim is used only in the test, so kept entries stay untrimmed.
            vm.VoteOption = vm.VoteOption.Where(n => !string.IsNullOrEmpty(n.Trim())).ToArray();
            // vm.Count is the limit the cast actions apply through vote.Count; it is clamped to
            // the remaining options, so a Count of 5 with 2 options becomes 2.
            if (vm.Count > vm.VoteOption.Count())
            {
                vm.Count = vm.VoteOption.Count();
            }

            Models.VoteEntity vote = vm.AsVote();
            long[] userVisibleIds = vm.UserId_Visible;
            long[] organizationVisibleIds = vm.Organization_Visible;

            // Visibility is stored as a JSON object with keys "user" and "organization", e.g.
            // {"user":[3,7]}; a key is written only for a non-empty list, and with neither list
            // VoteVisible is left as AsVote set it.
            Dictionary<string, IEnumerable<long>> visableDic = new Dictionary<string, IEnumerable<long>>();

            if (userVisibleIds != null
                 && userVisibleIds.Count() > 0)
            {
                visableDic["user"] = userVisibleIds;
            }
            if (organizationVisibleIds != null
                && organizationVisibleIds.Count() > 0)
            {
                visableDic["organization"] = organizationVisibleIds;
            }

            if (visableDic.Count > 0)
            {
                vote.VoteVisible = System.Web.Helpers.Json.Encode(visableDic);
            }

            // Attachments use the same scheme with keys "image", "video", "music" and "file",
            // which GetAttachments in _Detail reads back.
            Dictionary<string, IEnumerable<long>> attachmentDic = new Dictionary<string, IEnumerable<long>>();

            if (vm.ImageIds != null
                && vm.ImageIds.Count() > 0)
            {
                attachmentDic["image"] = vm.ImageIds;
            }
            if (vm.VideoIds != null
                && vm.VideoIds.Count() > 0)
            {
                attachmentDic["video"] = vm.VideoIds;
            }
            if (vm.MusicIds != null
                && vm.MusicIds.Count() > 0)
            {
                attachmentDic["music"] = vm.MusicIds;
            }
            if (vm.AttachmentIds != null
                 && vm.AttachmentIds.Count() > 0)
            {
                attachmentDic["file"] = vm.AttachmentIds;
            }

            if (attachmentDic.Count > 0)
            {
                vote.Attachment = System.Web.Helpers.Json.Encode(attachmentDic);
            }


            // Options are created after the vote and take vote.Id as read after CreateVote; each
            // starts with a zero tally, in the filtered order.
            voteService.CreateVote(vote);

            string[] option = vm.VoteOption;
            foreach (string item in option)
            {
                voteService.CreateOption(new VoteOption() { Item = item, Count = 0, VoteId = vote.Id });
            }

            return Json(new SystemMessageData(SystemMessageType.Success, "发布成功"));
        }

        /// <summary>
        /// 展示详情
        /// </summary>
        [HttpGet]
        public ActionResult _Detail( long voteId)
        {
            // An unknown id gives empty content, while a vote that fails Vote_View gives a
            // no-permission result.
            var vote = voteService.Get(voteId);
            if (vote == null)
            {
                return Content(string.Empty);
            }
            if (!Authorizer.Instance().Vote_View(vote))
            {
                return this.NoPermissionResult();
            }

            // The four lists come from the vote's Attachment data through GetAttachments and reach
            // the view as they are, possibly null.
            IEnumerable<long> imageIds = null, videoIds = null, fileIds = null, musicIds = null;

            voteService.GetAttachments(vote, out imageIds, out videoIds, out musicIds,out fileIds);
            ViewData["imageIds"] = imageIds;
            ViewData["videoIds"] = videoIds;
            ViewData["fileIds"] = fileIds;
            ViewData["musicIds"] = musicIds;

            // firstAttachment is looked up only when exactly one attachment exists in all, and it
            // is a file or a music item. One file alone sets it; one file plus one image does not.
            if (fileIds != null && fileIds.Count() == 1)
            {
                if (imageIds == null || imageIds.Count() <= 0)
                {
                    if (videoIds == null || videoIds.Count() <= 0)
                    {
                        if (musicIds == null || musicIds.Count() <= 0) 
                        { 
                        ViewData["firstAttachment"] = attachmentService.Get(fileIds.First());
                        }
                    }
                }
            }
            else if (musicIds != null && musicIds.Count() == 1)
            {
                if (imageIds == null || imageIds.Count() <= 0)
                {
                    if (videoIds == null || videoIds.Count() <= 0)
                    {
                        if (fileIds == null || fileIds.Count() <= 0)
                            ViewData["firstAttachment"] = attachmentService.Get(musicIds.First());
                        
                    }
                }
            }

            // Adds the visible user ids, and an id-to-name map of the visible organizations, to
            // ViewData.
            _Notice(vote);

            return View(vote);
        }

        private void _Notice(Models.VoteEntity vote)
        {
            var userIds = new List<long>();
            var orgIds = new List<long>();

            // The out arguments replace the two lists created above.
            bodyProcessor.GetAtOrNoticeIds(vote.VoteVisible, out userIds, out orgIds);
            ViewData["userIds"] = userIds;

            Dictionary<long, string> orgDic = new Dictionary<long, string>();
            // Organizations that Get does not return are skipped, so the map can hold fewer
            // entries than orgIds.
            foreach (long orgId in orgIds)
            {
                var org = organizationService.Get(orgId);
                if (org != null)
                {
                    orgDic.Add(orgId, org.Name);
                }
            }
            ViewData["organizationDic"] = orgDic; 

        }

        /// <summary>
        /// 投票
        /// </summary>
        [HttpPost]
        public ActionResult CastVote(long voteId, List<long> optionId,bool isFromRightSide=false)
        {
            Models.VoteEntity vote = voteService.Get(voteId);
            // A vote whose DateExpired is at or before the current UTC time rejects the ballot
            // with a Fail message, before the permission check runs.
            if (vote.DateExpired<=DateTime.UtcNow)
            {
                return Json(new SystemMessageData(SystemMessageType.Fail, "该投票已过期，投票无效"));
            }
            if (!Authorizer.Instance().Vote_Cast(vote))
            {
                return this.NoPermissionResult();
            }
            User user = UserContext.CurrentUser;
           
            // Ids are filtered through IsOptionOfVote, and only the first vote.Count that pass are
            // cast. Because Take is lazy, ids after the limit are never looked up. E.g. ids {4, 9,
            // 5} with 9 from another vote and Count 1 casts only 4.
            foreach (long item in optionId.Where(id => IsOptionOfVote(id, voteId)).Take(vote.Count))
            {
                voteService.CastVote(user.UserId, item);
            }

            // The redirect matches the caller: the side widget goes back to RightSideVoteDetail,
            // and anything else goes to VoteDetail with the id passed as sourceId.
            if (isFromRightSide)
            {
                return RedirectToAction("RightSideVoteDetail", new { voteId = voteId });
            }
            return RedirectToAction("VoteDetail", new { sourceId = voteId });
        }

        /// <summary>
        /// 独立呈现的投票界面
        /// </summary>
        /// <param name="sourceId">voteID</param>
        /// <returns></returns>
        [Widget("CreateVote", "投票显示动态")]
        [HttpGet]
        public ActionResult VoteDetail(long sourceId, bool viewResult = false)
        {
            Models.VoteEntity vote = voteService.GetVote(sourceId);
            if (vote == null)
            {
                return Content("");
            }
            // A vote the user may not view yields empty content here rather than a no-permission
            // result.
            if (!Authorizer.Instance().Vote_View(vote))
            {
                return Content(string.Empty);
            }
            User user = UserContext.CurrentUser;

            if (!Authorizer.Instance().Vote_View(vote))
            {
                return this.NoPermissionResult();
            }

            // hasCasted is true when the current user's id is among this vote's voter ids; the
            // view gets it with the result permission, the total count and the requested
            // viewResult flag.
            bool canViewResult = Authorizer.Instance().VoteResult_View(sourceId);
            List<long> votedMemberId = voteService.GetVorterIds(sourceId);
            bool hasCasted = votedMemberId.Contains(user.UserId);

            IList<Models.VoteOption> voteOptions = vote.Options;

            int totalCount = voteService.GetResultCount(sourceId);

            ViewBag.canViewResult = canViewResult;
            ViewBag.voteOptions = voteOptions;
            ViewBag.hasCasted = hasCasted;
            ViewBag.totalCount = totalCount;
            ViewData["vote"] = vote;
            ViewBag.viewResult = viewResult;

            List<long> userVisibleIds, orgVisibleIds;

            // A null user list becomes an empty list, and organizations are loaded only when an
            // organization id list comes back.
            bodyProcessor.GetAtOrNoticeIds(vote.VoteVisible, out userVisibleIds, out orgVisibleIds);
                userVisibleIds = userVisibleIds ?? new List<long>();
                ViewBag.noticedUserIds = userVisibleIds;

            ViewBag.noticedOrgs = orgVisibleIds != null ? organizationService.Gets(orgVisibleIds) : new List<Organization>();


            return View("VoteDetail");
        }


        #region 最新投票

        [Widget("RightSideVote", "最新投票")]
        public ActionResult RightSideVote(string tenantTypeId, long? ownerId)
        {
            // Asks GetNewerVotes for the tenant and owner with a limit argument of 2, then keeps
            // the votes that pass Vote_View; an empty list at either step renders nothing.
            var votes = voteService.GetNewerVotes(tenantTypeId, ownerId, 2);
            if(votes==null || !votes.Any()) {
                return Content(string.Empty);
            }
            var availableVotes = votes.Where(newVote => Authorizer.Instance().Vote_View(newVote)).ToList();
            if (!availableVotes.Any()) {
                return Content(string.Empty);
            }
            return View(availableVotes);
        }

        /// <summary>
        /// Runs the same visibility checks and cast and total lookups as VoteDetail, but passes the
        /// vote as the model and sends the flags through ViewBag under capitalised names.
        /// </summary>
        public ActionResult RightSideVoteDetail(long voteId, bool requestViewResult=false)
        {
            Models.VoteEntity vote = voteService.GetVote(voteId);
            if (vote==null) {
                return Content("");
            }
            if (!Authorizer.Instance().Vote_View(vote)) {
                return Content(string.Empty);
            }
            bool canViewResult = Authorizer.Instance().VoteResult_View(voteId);
            ViewBag.CanViewResult = canViewResult;
            long currenUserId=UserContext.CurrentUser.UserId;
            ViewBag.HasCasted = voteService.GetVorterIds(voteId).Contains(currenUserId);
            ViewBag.TotalCount = voteService.GetResultCount(voteId);
            ViewBag.RequestViewResult = requestViewResult;
            return View(vote);
        }
        #endregion

        /// <summary>
        ///获取投票结果
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult GetVoters(long optionId, int pageSize = 10, int pageIndex = 1)
        {
            // The option's vote id drives the VoteResult_View check, so an option's voters are
            // shown only to those allowed to see that vote's results; paging starts at pageIndex 1
            // by default.
            long voteId = voteService.GetOption(optionId).VoteId;
            if (!Authorizer.Instance().VoteResult_View(voteId))
            {
                return Content(string.Empty);
            }
            PagingDataSet<Models.VoteResult> result = voteService.GetResults(optionId, pageSize, pageIndex);
            return View(result);
        }

        #region 投票删除
        /// <summary>
        /// 删除投票
        /// </summary>
        /// <param name="voteId"></param>
        /// <returns></returns>        
         [HttpPost]
        public JsonResult _DeleteVote(long voteId)
        {
            // Deletion is gated by Vote_Delete on the id alone; the vote is not loaded first.
            if (!Authorizer.Instance().Vote_Delete(voteId))
            {
                return this.NoPermissionResult() as JsonResult;
            }
            voteService.DeleteVote(voteId);
            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }
        #endregion

        #region 手机端

        #region 手机端firstpage
        [Widget("VoteFavorite", "投票收藏")]
        public ActionResult VoteFavorite(long referenceId)
        {
           // The favorite widget reuses VoteDetail, with referenceId as the vote id and viewResult
           // left false.
           return this.VoteDetail(referenceId);
        }
        #endregion

        #region 手机端投票小部件

        [Widget("Mobile_Cast_Vote", "手机端投票相关链接")]
        public ActionResult MobileCastVote()
        {
            return View("_MobileCastVote");
        }

        
        [HttpPost]
        public JsonResult MobileCastVote(long voteId, List<long> optionId)
        {
            // Mirrors CastVote, but answers with JSON messages instead of redirects and reports a
            // refused permission as an Error message.
            Models.VoteEntity vote = voteService.Get(voteId);
            if (vote.DateExpired <= DateTime.UtcNow)
            {
                return new JsonResult { Data = new SystemMessageData(SystemMessageType.Fail, "该投票已过期，投票无效") };
            }
            if (!Authorizer.Instance().Vote_Cast(vote)) {
                return new JsonResult {Data = new SystemMessageData(SystemMessageType.Error,"无权操作")};
            }
            var user = UserContext.CurrentUser;
            foreach (var item in optionId.Where(id => IsOptionOfVote(id, voteId)).Take(vote.Count))
            {
                voteService.CastVote(user.UserId, item);
            }
            return  new JsonResult{Data=new SystemMessageData(SystemMessageType.Success,"操作成功")};
        }

        /// <summary>
        /// True only when the option exists and belongs to the given vote, which keeps a ballot
        /// from counting ids of another vote's options.
        /// </summary>
        private bool IsOptionOfVote(long optionId, long voteId)
        {
            var option = voteService.GetOption(optionId);
            return option != null && option.VoteId == voteId;
        }

        #endregion
        #endregion
    }
}
