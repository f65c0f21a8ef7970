/*
 * Builds URL strings for the control panel area's actions, with one static extension method on
 * SiteUrls per action, so callers write siteUrls.X() instead of literal paths. Every method names
 * an action and a controller (ControlPanel, KnowledgeAdmin, Communication, Tools, Operation or
 * Settings) and passes RouteRegistration.Area as the area. It hands these, with an optional
 * RouteValueDictionary, to CachedUrlHelper.Action and returns that call's string unchanged.
 * Optional ids default to 0 or null and are left out of the route values while they hold that
 * default, so one method yields both a bare URL and a record-specific one. No state is kept
 * between calls.
 */
using System;
using Brivivel.Mvc.Routes;
using Brivivel.Utilities;
using Brivivel.Core;
using System.Web.Routing;

namespace Brivivel.ControlPanel.Extensions
{
    public static class SiteUrlsExtensions
    {
      
        /// <summary>
        /// The inModel flag picks the action: true targets "_Login", and only on that branch is
        /// callBack added, while false targets "Login" with an empty dictionary, so callBack is
        /// ignored. For example, AdminLogin(true, "x") carries callBack=x, but AdminLogin(false,
        /// "x") carries nothing. IsNullOrEmpty also drops an empty callBack.
        /// </summary>
        public static string AdminLogin(this SiteUrls siteUrls, bool inModel = false, string callBack = null)
        {
            // Created before the branch so both calls pass a dictionary, even when it stays empty.
            var routeValueDictionary = new RouteValueDictionary();

            if (inModel)
            {
                if (!string.IsNullOrEmpty(callBack))
                {
                    routeValueDictionary.Add("callBack", callBack);
                }
                return CachedUrlHelper.Action("_Login", "ControlPanel", RouteRegistration.Area, routeValueDictionary);

            }
            else
            {
                return CachedUrlHelper.Action("Login", "ControlPanel", RouteRegistration.Area, routeValueDictionary);
            }
        }

        /// <summary>
        /// Logout and Home take no route values, so each call returns the same URL for the area.
        /// </summary>
        public static string AdminLogout(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("Logout", "ControlPanel", RouteRegistration.Area);
        }

        public static string ControlPanelHome(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("Home", "ControlPanel", RouteRegistration.Area);
        }

        /// <summary>
        /// Both chart URLs target the ControlPanel controller, not KnowledgeAdmin, so their actions
        /// must live on the same controller as Home.
        /// </summary>
        public static string _KnowledgeRiseTrendChart(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_KnowledgeRiseTrendChart", "ControlPanel", RouteRegistration.Area);
        }

        public static string _KnowledgeBuildChart(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_KnowledgeBuildChart", "ControlPanel", RouteRegistration.Area);
        }

        #region 知识

        public static string KnowledgePermission(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("KnowledgePermission", "KnowledgeAdmin", RouteRegistration.Area);
        }

        /// <summary>
        /// kbId is added only when positive. A call with 0 or a negative id gives the URL without
        /// kbId, and _KnowledgeBase(42) gives one carrying kbId=42.
        /// </summary>
        public static string _KnowledgeBase(this SiteUrls siteUrls, long kbId = 0)
        {

            var routeValueDictionary = new RouteValueDictionary();
            if (kbId > 0)
            {
                routeValueDictionary.Add("kbId", kbId);
            }
            return CachedUrlHelper.Action("_KnowledgeBase", "KnowledgeAdmin", RouteRegistration.Area, routeValueDictionary);
        }

        public static string _KnowledgeSearch(this SiteUrls siteUrls, long kbId = 0)
        {

            var routeValueDictionary = new RouteValueDictionary();
            if (kbId > 0)
            {
                routeValueDictionary.Add("kbId", kbId);
            }
            return CachedUrlHelper.Action("_KnowledgeSearch", "KnowledgeAdmin", RouteRegistration.Area, routeValueDictionary);
        }

        /// <summary>
        /// The two ids are checked independently, so any combination can appear.
        /// _EditKnowledgeBaseControlPanel(0, 7) carries only parentId=7, and (5, 0) carries only
        /// kbId=5. The method name differs from the action it targets, "_EditKB".
        /// </summary>
        public static string _EditKnowledgeBaseControlPanel(this SiteUrls siteUrls, long kbId = 0, long parentId = 0)
        {
            var routeValueDictionary = new RouteValueDictionary();
            if (kbId > 0)
            {
                routeValueDictionary.Add("kbId", kbId);
            }

            if (parentId > 0)
            {
                routeValueDictionary.Add("parentId", parentId);
            }
            return CachedUrlHelper.Action("_EditKB", "KnowledgeAdmin", RouteRegistration.Area, routeValueDictionary);
        }

        /// <summary>
        /// Targets the "_DeleteKB" action. Without a positive kbId the URL has no id at all.
        /// </summary>
        public static string _DeleteKnowledgeBaseControlPanel(this SiteUrls siteUrls, long kbId = 0)
        {
            var routeValueDictionary = new RouteValueDictionary();
            if (kbId > 0)
            {
                routeValueDictionary.Add("kbId", kbId);
            }
            return CachedUrlHelper.Action("_DeleteKB", "KnowledgeAdmin", RouteRegistration.Area, routeValueDictionary);
        }

        /// <summary>
        /// Targets "_EditKBPermission", with the same positive-only rule for kbId.
        /// </summary>
        public static string _EditKnowledgeBasePermissionControlPanel(this SiteUrls siteUrls, long kbId = 0)
        {
            var routeValueDictionary = new RouteValueDictionary();
            if (kbId > 0)
            {
                routeValueDictionary.Add("kbId", kbId);
            }
            return CachedUrlHelper.Action("_EditKBPermission", "KnowledgeAdmin", RouteRegistration.Area, routeValueDictionary);
        }


        #region 知识模板

        /// <summary>
        /// With the default 0 the URL has no knowledgeTemplateId. Only a positive id is appended.
        /// </summary>
        public static string EditKnowledgeTemplate(this SiteUrls siteUrls, long knowledgeTemplateId = 0)
        {
            var routeValueDictionary = new RouteValueDictionary();
            if (knowledgeTemplateId > 0)
            {
                routeValueDictionary.Add("knowledgeTemplateId", knowledgeTemplateId);
            }
            return CachedUrlHelper.Action("EditKnowledgeTemplate", "KnowledgeAdmin", RouteRegistration.Area, routeValueDictionary);
        }

        /// <summary>
        /// The test is against null, not a range, so 0 or a negative id is still added.
        /// _DeleteKnowledgeTemplate(0) carries knowledgeTemplateId=0, while a call with no argument
        /// omits the key.
        /// </summary>
        public static string _DeleteKnowledgeTemplate(this SiteUrls siteUrls, long? knowledgeTemplateId = null)
        {

            var routeValueDictionary = new RouteValueDictionary();
            if (knowledgeTemplateId != null)
            {
                routeValueDictionary.Add("knowledgeTemplateId", knowledgeTemplateId);
            }
            return CachedUrlHelper.Action("_DeleteKnowledgeTemplate", "KnowledgeAdmin", RouteRegistration.Area, routeValueDictionary);
        }

        public static string KnowledgeTemplate(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("KnowledgeTemplate", "KnowledgeAdmin", RouteRegistration.Area);
        }

        /// <summary>
        /// The id test is != 0, so negative ids are kept. isEnable is added unconditionally, so
        /// even a bare call carries isEnable=True. The action name is used exactly as spelled here.
        /// </summary>
        public static string _SetKnowledgeTempleStatus(this SiteUrls siteUrls, long knowledgeTemplateId = 0, bool isEnable = true)
        {
            var routeValueDictionary = new RouteValueDictionary();
            if (knowledgeTemplateId != 0)
            {
                routeValueDictionary.Add("knowledgeTemplateId", knowledgeTemplateId);
            }
            routeValueDictionary.Add("isEnable", isEnable);

            return CachedUrlHelper.Action("_SetKnowledgeTempleStatus", "KnowledgeAdmin", RouteRegistration.Area, routeValueDictionary);
        }
        #endregion

        #endregion

        #region 社交

        /// <summary>
        /// The method name is plural, but it targets the "_DeleteComment" action on Communication.
        /// A null commentId leaves the key out.
        /// </summary>
        public static string _DeleteComments(this SiteUrls siteUrls, long? commentId = null)
        {
            var routeValueDictionary = new RouteValueDictionary();
            if (commentId != null)
            {
                routeValueDictionary.Add("commentId", commentId);
            }
            return CachedUrlHelper.Action("_DeleteComment", "Communication", RouteRegistration.Area, routeValueDictionary);
        }

        /// <summary>
        /// As with comments, only a non-null microblogId is added, and any numeric value passes,
        /// including 0.
        /// </summary>
        public static string _DeleteMicroblog(this SiteUrls siteUrls, long? microblogId = null)
        {
            var routeValueDictionary = new RouteValueDictionary();
            if (microblogId != null)
            {
                routeValueDictionary.Add("microblogId", microblogId);
            }
            return CachedUrlHelper.Action("_DeleteMicroblog", "Communication", RouteRegistration.Area, routeValueDictionary);
        }

        #endregion

        #region 工具

        /// <summary>
        /// searcherName is always present in the route values, after passing through
        /// WebUtility.UrlEncode, so the key exists even when the name is empty.
        /// </summary>
        public static string _RebuildIndex(this SiteUrls siteUrls, string searcherName)
        {
            return CachedUrlHelper.Action("_RebuildIndex", "Tools", RouteRegistration.Area, new RouteValueDictionary { { "searcherName", WebUtility.UrlEncode(searcherName) } });
        }

        public static string _ClearCache(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_ClearCache", "Tools", RouteRegistration.Area);
        }

        /// <summary>
        /// id is required and always added, so _RunSystemTask(0) still carries id=0.
        /// </summary>
        public static string _RunSystemTask(this SiteUrls siteUrls, int id)
        {
            return CachedUrlHelper.Action("_RunSystemTask", "Tools", RouteRegistration.Area, new RouteValueDictionary { { "id", id } });
        }

        #endregion

        #region 运营
        #region 标签

        public static string ManageTags(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("ManageTags", "Operation", RouteRegistration.Area);
        }

        /// <summary>
        /// parentId is added only inside the tagId check. A null tagId therefore drops parentId
        /// too: _EditTag(null, 3) carries neither key, while _EditTag(5, 3) carries both. The
        /// target is "EditTag", without the underscore.
        /// </summary>
        public static string _EditTag(this SiteUrls siteUrls, long? tagId = null, long parentId = 0)
        {
            var routeValueDictionary = new RouteValueDictionary();
            if (tagId != null)
            {
                routeValueDictionary.Add("tagId", tagId);
                routeValueDictionary.Add("parentId", parentId);
            }
            return CachedUrlHelper.Action("EditTag", "Operation", RouteRegistration.Area, routeValueDictionary);
        }

        /// <summary>
        /// Only a non-null tagId is added. Any value, including 0, is passed through.
        /// </summary>
        public static string _DeleteTag(this SiteUrls siteUrls, long? tagId = null)
        {
            var routeValueDictionary = new RouteValueDictionary();

            if (tagId != null)
            {
                routeValueDictionary.Add("tagId", tagId);
            }
            return CachedUrlHelper.Action("_DeleteTag", "Operation", RouteRegistration.Area, routeValueDictionary);
        }

        #endregion

        #region 站点公告

        public static string ManageAnnouncements(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("ManageAnnouncements", "Operation", RouteRegistration.Area);
        }

        /// <summary>
        /// Uses a null check, so announcementId 0 is still included when passed explicitly.
        /// </summary>
        public static string _DeleteAnnouncement(this SiteUrls siteUrls, long? announcementId = null)
        {
            var routeValueDictionary = new RouteValueDictionary();
            if (announcementId != null)
            {
                routeValueDictionary.Add("announcementId", announcementId);
            }

            return CachedUrlHelper.Action("_DeleteAnnouncement", "Operation", RouteRegistration.Area, routeValueDictionary);
        }

        /// <summary>
        /// Same null-only rule as the delete URL, targeting "_ChangeToExpired" on Operation.
        /// </summary>
        public static string _ChangeToExpired(this SiteUrls siteUrls, long? announcementId = null)
        {
            var routeValueDictionary = new RouteValueDictionary();
            if (announcementId != null)
            {
                routeValueDictionary.Add("announcementId", announcementId);
            }

            return CachedUrlHelper.Action("_ChangeToExpired", "Operation", RouteRegistration.Area, routeValueDictionary);
        }

        /// <summary>
        /// The method lacks the underscore, but the action "_ChangeAnnouncementDisplayOrder" has
        /// it. No route values are attached.
        /// </summary>
        public static string ChangeAnnouncementDisplayOrder(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_ChangeAnnouncementDisplayOrder", "Operation", RouteRegistration.Area);
        }

        /// <summary>
        /// Unlike the delete and expire URLs, this one uses a positive test, so 0 and negative ids
        /// are omitted.
        /// </summary>
        public static string EditAnnouncement(this SiteUrls siteUrls, long announcementId = 0)
        {
            var routeValueDictionary = new RouteValueDictionary();
            if (announcementId > 0)
            {
                routeValueDictionary.Add("announcementId", announcementId);
            }
            return CachedUrlHelper.Action("EditAnnouncement", "Operation", RouteRegistration.Area, routeValueDictionary);
        }
        #endregion

        #region 广告

        public static string ManageAdvertisings(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("ManageAdvertisings", "Operation", RouteRegistration.Area);
        }

        /// <summary>
        /// An advertisingId of 0 or less gives the bare EditAdvertising URL.
        /// </summary>
        public static string EditAdvertising(this SiteUrls siteUrls, long advertisingId = 0)
        {
            var routeValueDictionary = new RouteValueDictionary();
            if (advertisingId > 0)
            {
                routeValueDictionary.Add("advertisingId", advertisingId);
            }
            return CachedUrlHelper.Action("EditAdvertising", "Operation", RouteRegistration.Area, routeValueDictionary);
        }

        /// <summary>
        /// Deletion follows the same positive-only rule as editing.
        /// </summary>
        public static string _DeleteAdvertising(this SiteUrls siteUrls, long advertisingId = 0)
        {
            var routeValueDictionary = new RouteValueDictionary();
            if (advertisingId > 0)
            {
                routeValueDictionary.Add("advertisingId", advertisingId);
            }
            return CachedUrlHelper.Action("_DeleteAdvertising", "Operation", RouteRegistration.Area, routeValueDictionary);
        }

        public static string _ChangeAdvertisingDisplayOrder(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_ChangeAdvertisingDisplayOrder", "Operation", RouteRegistration.Area);
        }

        /// <summary>
        /// Mirrors _SetKnowledgeTempleStatus: a non-zero id, including a negative one, is added,
        /// and isEnable is always included, with a default of true.
        /// </summary>
        public static string _SetAdvertisingStatus(this SiteUrls siteUrls, long advertisingId = 0, bool isEnable = true)
        {
            var routeValueDictionary = new RouteValueDictionary();
            if (advertisingId != 0)
            {
                routeValueDictionary.Add("advertisingId", advertisingId);
            }
            routeValueDictionary.Add("isEnable", isEnable);
            return CachedUrlHelper.Action("_SetAdvertisingStatus", "Operation", RouteRegistration.Area, routeValueDictionary);
        }
        #endregion

        #region 积分
        /// <summary>
        /// Both point URLs go to Operation with no route values.
        /// </summary>
        public static string _EditPointItem(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_EditPointItem", "Operation", RouteRegistration.Area);
        }

        public static string EditPointSetting(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("EditPointSetting", "Operation", RouteRegistration.Area);
        }

        #endregion
        #endregion

        #region 设置

        #region 邮件模块

        /// <summary>
        /// outboxId is added only when positive, so the default 0 gives the URL without an id.
        /// </summary>
        public static string _EditOutbox(this SiteUrls siteUrls, long outboxId = 0)
        {
            var routeValueDictionary = new RouteValueDictionary();
            if (outboxId > 0)
            {
                routeValueDictionary.Add("outboxId", outboxId);
            }
            return CachedUrlHelper.Action("_EditOutbox", "Settings", RouteRegistration.Area, routeValueDictionary);
        }

        public static string _AutoCompleteOutboxSetting(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_AutoCompleteOutboxSetting", "Settings", RouteRegistration.Area);
        }

        /// <summary>
        /// This and the next two methods take outboxId as a required argument and always add it, so
        /// 0 is sent as outboxId=0.
        /// </summary>
        public static string _ResetOutboxDailyLimit(this SiteUrls siteUrls, long outboxId)
        {
            return CachedUrlHelper.Action("_ResetOutboxDailyLimit", "Settings", RouteRegistration.Area, new RouteValueDictionary { { "outboxId", outboxId } });
        }

        public static string _TestOutbox(this SiteUrls siteUrls, long outboxId)
        {
            return CachedUrlHelper.Action("_TestOutbox", "Settings", RouteRegistration.Area, new RouteValueDictionary { { "outboxId", outboxId } });
        }

        public static string _DeleteOutbox(this SiteUrls siteUrls, long outboxId)
        {
            return CachedUrlHelper.Action("_DeleteOutbox", "Settings", RouteRegistration.Area, new RouteValueDictionary { { "outboxId", outboxId } });
        }

        /// <summary>
        /// No route values are attached, so every call returns the same Settings URL.
        /// </summary>
        public static string _EmailSendSetting(this SiteUrls siteUrls)
        {
            return CachedUrlHelper.Action("_EmailSendSetting", "Settings", RouteRegistration.Area);
        }
#endregion

        #endregion

    }
}
