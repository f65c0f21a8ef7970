/*
 * Builds the URLs that views and controllers link to, mostly by naming an action and controller
 * and passing a RouteValueDictionary to Brivivel.Mvc.Routes.CachedUrlHelper.Action. Most builders
 * add optional parameters only when they carry a value, so defaults stay out of the query. Some
 * builders check a permission through Authorizer first and return an empty string when it is
 * refused. Image and attachment URLs go through a chain of overloads: an attachment id is loaded
 * through AttachmentService, turned into a store path, optionally mapped to a resized file name,
 * and handed to IStoreProvider for a direct URL. The single shared instance comes from Instance(),
 * and its service fields are resolved from DIContainer when that instance is built.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Web.Mvc;
using System.Web.Routing;

using Brivivel.Core.Components;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Comments;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Reminder;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.Security;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.Components.Activities;
using Brivivel.Environment;
using Brivivel.FileSystem;

namespace Brivivel.Core
{
    /// <summary>
    /// Holds no per-request state of its own; request data such as the current URL is read from
    /// HttpContext.Current at call time, so one instance can serve every request.
    /// </summary>
    public class SiteUrls
    {

        #region 构造函数

        /// <summary>
        /// Marked volatile so a thread that reads a non-null value in Instance() sees a fully
        /// constructed object, including the service fields resolved in the field initializers.
        /// </summary>
        private static volatile SiteUrls _instance = null;
        private static readonly object lockObject = new object();

        /// <summary>
        /// Returns the shared instance, building it on first use with double-checked locking.
        /// Building it runs the field initializers, which call DIContainer.Resolve, so the
        /// container must be configured before the first call.
        /// </summary>
        public static SiteUrls Instance()
        {
            // Fast path: once the instance exists, callers return it without taking the lock.
            if (_instance == null) 
            {
                // Only one thread at a time may get past this point while the instance is still
                // missing.
                lock (lockObject) 
                {
                    // Checked again inside the lock because another thread may have built the
                    // instance while this one waited; without it two instances could be created.
                    if (_instance == null) 
                    {
                        _instance = new SiteUrls();
                    }
                }
            }

            return _instance;
        }

        #endregion

        #region 公用工具方法
        
        /// <summary>
        /// Turns a site-relative URL into an absolute one for the current request. Null or empty
        /// input is returned unchanged, as is anything starting with "http" in any case, which also
        /// covers "https". Other input is resolved and prefixed with the host part of the current
        /// request URL, so this needs a live HttpContext.
        /// </summary>
        public static string FullUrl(string url)
        {
            if (string.IsNullOrEmpty(url) || url.StartsWith("http", System.StringComparison.CurrentCultureIgnoreCase))
            {
                return url;
            }
            // The host part comes from the current request, so a URL built here points at whatever
            // host and port the current request used.
            string fullUrl = Utilities.WebUtility.HostPath(System.Web.HttpContext.Current.Request.Url) +
                             Utilities.WebUtility.ResolveUrl(url);
            // If the concatenation yields an empty string the original url is returned instead.
            if (!string.IsNullOrEmpty(fullUrl))
            {
                return fullUrl;
            }
            return url;
        }

        /// <summary>
        /// Parses the query part of a URL into a NameValueCollection without decoding anything;
        /// keys and values keep their percent-encoding. Login relies on this and decodes the
        /// ReturnUrl itself.
        /// </summary>
        public static System.Collections.Specialized.NameValueCollection ExtractQueryParams(string url)
        {
            // Only the first "?" matters; everything after it, including any fragment, is treated
            // as the query.
            var paramsIndex = url.IndexOf("?");
            var queryParams = new System.Collections.Specialized.NameValueCollection();
            // An index of 0 (a URL that is only "?a=1") and -1 (no "?") both give an empty
            // collection, so a query is read only when some path text comes before it.
            if (paramsIndex <= 0) return queryParams;

            // For "/p?a=1&b=2" the text after "?" is "a=1&b=2", which splits into "a=1" and "b=2".
            var paramVals = url.Substring(paramsIndex + 1).Split('&');

            foreach (var paramVal in paramVals)
            {
                // Each pair splits on every "=", and only the first two pieces are used: "a=b=c"
                // gives key "a" and value "b". A pair with no "=", such as "flag", gives key
                // "flag" and an empty value.
                var arrParamVal = paramVal.Split('=');
                var key = arrParamVal[0];
                string strValue = string.Empty;

                if (arrParamVal.Length > 1)
                {
                    strValue = arrParamVal[1];
                }

                // NameValueCollection.Add keeps earlier values for the same key, so "a=1&a=2"
                // reads back through the indexer as "1,2". An empty segment from "&&" adds an
                // empty key.
                queryParams.Add(key, strValue);
            }
            return queryParams;
        }

        #endregion

        #region 账号相关

        /// <summary>
        /// Builds the sign-in URL. When includeReturnUrl is true and no returnUrl is passed, a
        /// ReturnUrl already in the current query is reused, so the user is not sent back to the
        /// login page itself. Failing that, the current raw URL is used. The return URL goes into
        /// the route values as it is; the URL helper encodes it once.
        /// </summary>
        public string Login(bool inModel = false, bool includeReturnUrl = true, string returnUrl = null, string callBack = null)
        {
            // Route values start empty; each one below is added only when it has something to
            // carry.
            var routeValues = new RouteValueDictionary();

            if (includeReturnUrl)
            {
                // An explicit returnUrl always wins; the current request is consulted only when
                // none was passed.
                if (string.IsNullOrEmpty(returnUrl))
                {
                    System.Web.HttpContext context = System.Web.HttpContext.Current;
                    // PathAndQuery is used so the host is ignored and only the query is parsed for
                    // an existing ReturnUrl.
                    string curUrl = context.Request.Url.PathAndQuery;
                    // ExtractQueryParams gives the ReturnUrl as it appears in the query, encoded,
                    // so it is decoded here and encoded once by the URL helper.
                    returnUrl = Utilities.WebUtility.UrlDecode(SiteUrls.ExtractQueryParams(curUrl)["ReturnUrl"]);
                    // No ReturnUrl in the current query, so the user is sent back to the page that
                    // asked for the login.
                    if (string.IsNullOrEmpty(returnUrl))
                    {
                        returnUrl = System.Web.HttpContext.Current.Request.RawUrl;
                    } 
                }
            }

            // When includeReturnUrl is false and no returnUrl was passed, the login URL has no
            // returnUrl at all.
            if (!string.IsNullOrEmpty(returnUrl))
                routeValues.Add("returnUrl", returnUrl);
            // inModel selects the "_Login" action, and only that form takes a callBack; a callBack
            // given without inModel is ignored.
            if (inModel)
            {
                if (!string.IsNullOrEmpty(callBack))
                    routeValues.Add("callBack", callBack);
                return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_Login", "Account", routeValues);
            }
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("Login", "Account", routeValues);
        }

        public string Logout()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("Logout", "Account",string.Empty);
        }

        public string EmailConfirm()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("EmailConfirm", "Account", string.Empty);
        }


        public string CaptchaImage()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("CaptchaImage", "Shared", string.Empty);
        }

        #region 自动登录
        /// <summary>
        /// Builds a sign-in link carrying a token produced by TokenEncryptor for the given user id,
        /// passed in the route value "token" to the AutoLogin action.
        /// </summary>
        public string AutoLogin(long userId)
        {
            var token = TokenEncryptor.EncryptUserToken(1d, userId);

            var routeValues = new RouteValueDictionary();
            routeValues.Add("token", token);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("AutoLogin", "Account", routeValues);
        }
        #endregion

        #region 找回密码
        /// <summary>
        /// The email is sent in the route value "LoginName", and only when it is non-empty, so the
        /// form opens blank otherwise.
        /// </summary>
        public string FindPassword(string accountEmail = null)
        {
            var routeValues = new RouteValueDictionary();
            if (!string.IsNullOrEmpty(accountEmail))
                routeValues.Add("LoginName", accountEmail);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("FindPassword", "Account", routeValues);
        }

        /// <summary>
        /// Note the route key here is "emailAddress", unlike "LoginName" in FindPassword.
        /// </summary>
        public string SendFindPasswordEmail(string emailAddress)
        {
            var routeValues = new RouteValueDictionary();
            if (!string.IsNullOrEmpty(emailAddress))
                routeValues.Add("emailAddress", emailAddress);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("SendFindPasswordEmail", "Account", routeValues);
        }
        #endregion

        #endregion

        #region 系统公告

        public string _ShowLicense()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_ShowLicense", "Common", string.Empty);
        }

        #endregion

        #region  系统消息

        /// <summary>
        /// Stores the message for the message page and returns that page's URL. TempData keeps a
        /// value for the next request, so the caller is expected to redirect to the returned URL
        /// for the page to read it.
        /// </summary>
        public string SystemMessage(TempDataDictionary tempData, SystemMessage systemMessage, bool inModel = false)
        {
            // Both tempData and systemMessage must be non-null for anything to be stored;
            // otherwise only the URL is returned and the target page finds whatever is already
            // under "SystemMessage".
            if (tempData != null && systemMessage != null)
            {
                tempData.AddOrReplace("SystemMessage", systemMessage);
            }

            // inModel selects the partial "_SystemMessage" action instead of the full
            // "SystemMessage" page.
            if (inModel)
                return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_SystemMessage", "Shared", string.Empty);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("SystemMessage", "Shared", string.Empty);
        }

        public string Error404()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("Error404", "Shared", string.Empty);
        }

        #endregion

        #region  通用

        /// <summary>
        /// parentCode is always added, even when null or empty.
        /// </summary>
        public string _GetChildrenArea(string parentCode)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("parentCode", parentCode);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_ChildrenArea", "Common", routeValues);
        }

        #region 表情
        public string _EmotionSelector()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_EmotionSelector", "Common", string.Empty);
        }
        #endregion

        #region 标签
        public string SearchTags()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("SearchTags", "Common", string.Empty);
        }
        #endregion

        #region 用户选择器

        /// <summary>
        /// Every filter is optional; only the ones supplied appear in the query. For
        /// SearchUsers("li", topNumber: 5) the route values are q=li and topNumber=5.
        /// </summary>
        public string SearchUsers(string q = null, string type = null, bool? includeAll = null, int? topNumber = null)
        {
            var routeValues = new RouteValueDictionary();
            if (!string.IsNullOrEmpty(q))
                routeValues.Add("q", q);
            if (!string.IsNullOrEmpty(type))
                routeValues.Add("type", type);
            // includeAll is nullable so that false can be sent on purpose; a plain bool could not
            // tell false from not given.
            if (includeAll.HasValue)
                routeValues.Add("includeAll", includeAll.Value);
            if (topNumber.HasValue)
                routeValues.Add("topNumber", topNumber);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("SearchUsers", "Common", routeValues);
        }

        /// <summary>
        /// Both values are always placed in the dictionary, including a null callback.
        /// </summary>
        public string UserAndTeamSelector(string callback = null, bool showTeam = true)
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("UserAndTeamSelector", "Common", new RouteValueDictionary { { "callback", callback }, { "showTeam", showTeam } });
        }
        
        /// <summary>
        /// The string and organization filters are optional, while teamId and the three flags are
        /// always added, so they appear in the URL even at their defaults of 0 and false.
        /// </summary>
        public string InviteContacts(
            string keyword = null, string firstLetter = null,
            long? organizationId = null, bool isTeam = false, bool isAll = false, bool isShowAlp = false,
            long teamId = 0)
        {
            var routeValues = new RouteValueDictionary();
            if (!string.IsNullOrEmpty(keyword))
                routeValues.Add("keyword", keyword);
            if (!string.IsNullOrEmpty(firstLetter))
                routeValues.Add("firstLetter", firstLetter);
            if (organizationId.HasValue)
                routeValues.Add("organizationId", organizationId);
            routeValues.Add("teamId", teamId);
            routeValues.Add("isTeam", isTeam);
            routeValues.Add("isAll", isAll);
            routeValues.Add("isShowAlp", isShowAlp);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("InviteContacts", "Common", routeValues);
        }

        /// <summary>
        /// objectId and isTeam are always added; tenantTypeId only when non-empty.
        /// </summary>
        public string InviteContact(long objectId, string tenantTypeId = null, bool isTeam = false)
        {
            var routeValues = new RouteValueDictionary();
            if (!string.IsNullOrEmpty(tenantTypeId))
                routeValues.Add("tenantTypeId", tenantTypeId);

            routeValues.Add("objectId", objectId);
            routeValues.Add("isTeam", isTeam);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("InviteContact", "Common", routeValues);
        }

        public string FrequentContacts()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("FrequentContacts", "Common", string.Empty);
        }

        #endregion

        #region @提示

        public string SearchAtUsers()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("SearchAtUsers", "Common", string.Empty);
        }

        #endregion

        #region 文件选择器
        /// <summary>
        /// mediaType is always added, defaulting to MediaType.Attachment; owner, tenant type and
        /// callback are added only when given.
        /// </summary>
        public string _FileSelector(long? ownerId = null, string tenantTypeId = null, MediaType mediaType = MediaType.Attachment, string callback = null)
        {
            var routeValues = new RouteValueDictionary();
            if (ownerId.HasValue)
                routeValues.Add("ownerId", ownerId.Value);
            if (!string.IsNullOrEmpty(tenantTypeId))
                routeValues.Add("tenantTypeId", tenantTypeId);
            if (!string.IsNullOrEmpty(callback))
                routeValues.Add("callback", callback);
            routeValues.Add("mediaType", mediaType);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_FileSelector", "Attachment", routeValues);
        }
        #endregion

        #region 文件上传器

        /// <summary>
        /// Unlike _FileSelector, mediaType here is nullable and left out when not given, while
        /// showSelector is always added.
        /// </summary>
        public string _FileUploader(long? kbId = null, MediaType? mediaType = null, bool showSelector = false,
                                                long? ownerId = null, string tenantTypeId = null,
                                                string callback = null)
        {
            var routeValues = new RouteValueDictionary();
            if (kbId.HasValue)
                routeValues.Add("kbId", kbId.Value);
            if (mediaType.HasValue)
                routeValues.Add("mediaType", mediaType.Value);
            if (ownerId.HasValue)
                routeValues.Add("ownerId", ownerId.Value);
            if (!string.IsNullOrEmpty(tenantTypeId))
                routeValues.Add("tenantTypeId", tenantTypeId);

            if (!string.IsNullOrEmpty(callback))
                routeValues.Add("callback", callback);

            routeValues.Add("showSelector", showSelector);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_FileUploader", "Attachment", routeValues);
        }

        /// <summary>
        /// Uses the Action overload that takes no route values, giving a plain URL to the "Upload"
        /// action of "Attachment".
        /// </summary>
        public string UploadAttachment()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("Upload", "Attachment");
        }

        #endregion

        #region 关注用户
        /// <summary>
        /// The followed user's id is the only route value; _CancelFollowUser below builds the same
        /// shape for the cancel action.
        /// </summary>
        public string _FollowUser(long followedUserId)
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_FollowUser", "Common", new RouteValueDictionary { { "followedUserId", followedUserId } });
        }

        public string _CancelFollowUser(long followedUserId)
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_CancelFollowUser", "Common", new RouteValueDictionary { { "followedUserId", followedUserId } });
        }
        #endregion

        #region 评论

        /// <summary>
        /// Defaults are left out to keep the URL short: ids only when positive, tenant type only
        /// when non-empty, pageIndex only above 1. listStyle is always sent, so _CommentList()
        /// still yields listStyle=0.
        /// </summary>
        public string _CommentList(long parentId = 0, long referenceId = 0, string referenceTenantTypeId = null, int pageIndex = 1, int listStyle = 0)
        {
            var routeValues = new RouteValueDictionary();
            if (parentId > 0)
                routeValues.Add("parentId", parentId);
            if (referenceId > 0)
                routeValues.Add("referenceId", referenceId);
            if (!string.IsNullOrEmpty(referenceTenantTypeId))
                routeValues.Add("referenceTenantTypeId", referenceTenantTypeId);
            if (pageIndex > 1)
                routeValues.Add("pageIndex", pageIndex);
            routeValues.Add("listStyle", listStyle);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("List", "Comment", routeValues);
        }

        /// <summary>
        /// The parameters are renamed on the way out: objectId becomes ReferenceId, tenantTypeId
        /// ReferenceTenantTypeId and ownerId ReferenceOwnerId.
        /// </summary>
        public string _CreateComment(long objectId, string tenantTypeId, long ownerId)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("ReferenceId", objectId);
            routeValues.Add("ReferenceTenantTypeId",tenantTypeId);
            routeValues.Add("ReferenceOwnerId",ownerId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("Comment", "Comment", routeValues);
        }

        public string _ReplyComment(long commentId)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("commentId", commentId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("Reply", "Comment", routeValues);
        }

        /// <summary>
        /// With an id, the current user's delete permission is checked first and an empty string is
        /// returned when it is refused, so a view can test for empty to hide the link. With no id
        /// there is no check and the URL carries no id.
        /// </summary>
        public string _DeleteComment(long? id = null)
        {
            var routeValues = new RouteValueDictionary();
            if (id != null)
            {
                // The check runs before the id is added, so a refused request never produces a URL
                // naming the comment.
                if (!Authorizer.Instance().Comment_Delete(id.Value))
                    return string.Empty;

                routeValues.Add("id", id);
            }

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("Delete", "Comment", routeValues);
        }

        #endregion

        #region 评分

        /// <summary>
        /// objectId is added only when positive; tenantTypeId whenever it is not null, so an empty
        /// string is still sent.
        /// </summary>
        public string Rating(long objectId = 0, string tenantTypeId = null)
        {
            var routeValues = new RouteValueDictionary();
            if (objectId > 0)
                routeValues.Add("objectId", objectId);
            if (tenantTypeId != null)
                routeValues.Add("tenantTypeId", tenantTypeId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("Rating", "Common", routeValues);
        }

        /// <summary>
        /// tenantTypeId, objectId and ownerId are always sent.
        /// </summary>
        public string _SupportOppose(string tenantTypeId, long objectId, long ownerId, bool? support = null)
        {
            var routeValues = new RouteValueDictionary
                {
                    {"tenantTypeId", tenantTypeId},
                    {"objectId", objectId},
                    {"ownerId", ownerId}
                };
            // The vote goes out under the key "operation", and only when support has a value; true
            // and false both count as given.
            if (support != null)
                routeValues.Add("operation", support.Value);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_SupportOppose", "Common", routeValues);

        }

        #endregion

        #region 收藏
        /// <summary>
        /// Each value is optional: a null objectId, empty tenantTypeId or empty favoriteItemKey is
        /// left out.
        /// </summary>
        public string _Favorite(long? objectId, string tenantTypeId, string favoriteItemKey)
        {
            var routeValues = new RouteValueDictionary();
            if (objectId != null)
                routeValues.Add("objectId", objectId);
            if (!string.IsNullOrEmpty(tenantTypeId))
                routeValues.Add("tenantTypeId", tenantTypeId);
            if (!string.IsNullOrEmpty(favoriteItemKey))
                routeValues.Add("favoriteItemKey", favoriteItemKey);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_Favorite", "Favorite", routeValues);
        }

        /// <summary>
        /// pageIndex is always sent, including the default of 1.
        /// </summary>
        public string _FavoriteList(int pageIndex = 1)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("pageIndex", pageIndex);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_FavoriteList", "Favorite", routeValues);
        }

        #endregion

        #region 推荐

        /// <summary>
        /// Builds the recommend-item editor URL. tenantTypeId and recommendItemName are sent only
        /// when non-empty, while recommendTypeId is sent whenever it is not null, so an empty
        /// string still goes out. Numeric ids are sent only when non-zero.
        /// </summary>
        public string _EditRecommendItem(string tenantTypeId = null, long itemId = 0, string recommendItemName = null,
                                         string recommendTypeId = null, long recommendId = 0, long userId = 0, string url = null,bool showInList = true)
        {
            var routeValues = new RouteValueDictionary();
            if (!string.IsNullOrEmpty(tenantTypeId))
                routeValues.Add("tenantTypeId", tenantTypeId);
            // url is encoded here before it becomes a route value, and the URL helper encodes
            // route values once more, so the receiving action gets it still encoded once. The same
            // applies to recommendItemName below.
            if (!string.IsNullOrEmpty(url))
                routeValues.Add("url", Utilities.WebUtility.UrlEncode(url));

            // showInList is sent only when false, so the default of true never appears in the URL.
            if (!showInList)
                routeValues.Add("showInList", showInList);

            if (recommendId != 0)
                routeValues.Add("recommendId", recommendId);
            if (itemId != 0)
                routeValues.Add("itemId", itemId);
            if (recommendTypeId != null)
                routeValues.Add("recommendTypeId", recommendTypeId);

            if (!string.IsNullOrEmpty(recommendItemName))
                routeValues.Add("recommendItemName", Utilities.WebUtility.UrlEncode(recommendItemName));

            if (userId != 0)
                routeValues.Add("userId", userId);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_EditRecommendItem", "Recommend", routeValues);
        }

        /// <summary>
        /// count and showButton are always sent; recommendTypeId only when non-empty.
        /// </summary>
        public string _ManageRecommendItems(string recommendTypeId = null, int count = 10, bool showButton = true)
        {
            var routeValues = new RouteValueDictionary();
            if (!string.IsNullOrEmpty(recommendTypeId))
                routeValues.Add("recommendTypeId", recommendTypeId);
            routeValues.Add("count", count);
            routeValues.Add("showButton", showButton);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_ManageRecommendItems", "Recommend", routeValues);
        }

        /// <summary>
        /// Only recommendTypeId is optional here; with none given the URL has no query.
        /// </summary>
        public string _recommendItemPartial(string recommendTypeId = null)
        {
            var routeValues = new RouteValueDictionary();
            if (!string.IsNullOrEmpty(recommendTypeId))
                routeValues.Add("recommendTypeId", recommendTypeId);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_RecommendItemPartial", "Recommend", routeValues);
        }

        /// <summary>
        /// Both itemId and itemName are always sent, itemName without any encoding beyond what the
        /// URL helper does.
        /// </summary>
        public string _GetRecommendItem(long itemId, string itemName)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("itemId", itemId);
            routeValues.Add("itemName", itemName);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("GetRecommendItem", "Recommend", routeValues);
        }

        /// <summary>
        /// recommendId is sent only when positive, so the default of 0 gives a URL with no id.
        /// </summary>
        public string _DeleteRecommendItem(long recommendId = 0)
        {
            var routeValues = new RouteValueDictionary();
            if (recommendId > 0)
                routeValues.Add("recommendId", recommendId);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_DeleteRecommendItem", "Recommend", routeValues);
        }

        /// <summary>
        /// Has no route values; any ordering data goes with the request itself.
        /// </summary>
        public string _ChangeRecommendDisplayOrder()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_ChangeRecommendDisplayOrder", "Recommend");
        }

        #endregion

        #region 公告

        /// <summary>
        /// announcementId is always placed in the dictionary, even when null.
        /// </summary>
        public string AnnouncementDetail(long? announcementId)
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("AnnouncementDetail", "Announcement", new RouteValueDictionary { { "announcementId", announcementId } });
        }

        public string AnnouncementList()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("AnnouncementList", "Announcement");
        }

        #endregion

        #region 家园

        /// <summary>
        /// Returns a fixed path rather than going through the route helper, so route changes do not
        /// affect this link.
        /// </summary>
        public string MyHome()
        {
            return "/Home";
        }

        /// <summary>
        /// The user's profile goes through the "_Profile" action of "User" with userId as the only
        /// route value.
        /// </summary>
        public string UserProfile(long userId)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("userId", userId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_Profile", "User", routeValues);
        }

        public string _UserDetail(long userId)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("userId", userId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_UserDetail", "User", routeValues);
        }

        public string _ChangeSkin(long userId)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("userId", userId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_ChangeSkin", "User", routeValues);
        }

        /// <summary>
        /// Delegates entirely to UserService, passing the user object through.
        /// </summary>
        public string UserQRCode(User user)
        {
            return userService.GetQRCodeDirectlyUrl(user);
        }

        /// <summary>
        /// userId is optional; with none given the user card URL has no query.
        /// </summary>
        public string _UserCard(long? userId = null)
        {
            var routeValues = new RouteValueDictionary();
            if (userId.HasValue)
                routeValues.Add("userId", userId.Value);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_UserCard", "User", routeValues);
        }

        public string _UserWikis(long userId)
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_Wikis", "User", new RouteValueDictionary { { "userId", userId} });
        }

        #endregion

        #region 消息中心

        /// <summary>
        /// initMenu is always placed in the dictionary, even when null.
        /// </summary>
        public string _MessageCenter(string initMenu = null)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("initMenu", initMenu);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_MessageCenter", "MessageCenter", routeValues);
        }

        public string _MessageSettings()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_MessageSettings", "MessageCenter");
        }

        public string ResetNewMessageCount()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("ResetNewMessageCount", "MessageCenter");
        }


        public string _NoticePanel()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_NoticePanel", "MessageCenter");
        }

        /// <summary>
        /// pageIndex is required and always sent; _RequestList and _ReminderList below follow the
        /// same pattern.
        /// </summary>
        public string _NoticeList(int pageIndex)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("pageIndex", pageIndex);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_NoticeList", "MessageCenter", routeValues);
        }

        public string _DeleteHandledNotices()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_DeleteHandledNotices", "MessageCenter");
        }

        /// <summary>
        /// The notice id is optional; without it the URL targets the action with no noticeId.
        /// </summary>
        public string _SetNoticeHandled(long? noticeId = null)
        {
            var routeValues = new RouteValueDictionary();
            if (noticeId != null)
            {
                routeValues.Add("noticeId", noticeId);
            }

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_SetNoticeHandled", "MessageCenter", routeValues);
        }

        public string _BatchSetNoticesHandled()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_BatchSetNoticesHandled", "MessageCenter");
        }


        public string _RequestPanel()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_RequestPanel", "MessageCenter");
        }

        public string _RequestList(int pageIndex)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("pageIndex", pageIndex);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_RequestList", "MessageCenter", routeValues);
        }

        /// <summary>
        /// requestId is optional, as in _RefuseRequest below.
        /// </summary>
        public string _AcceptRequest(long? requestId = null)
        {
            var routeValues = new RouteValueDictionary();
            if (requestId != null)
            {
                routeValues.Add("requestId", requestId);
            }

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_AcceptRequest", "MessageCenter", routeValues);
        }

        public string _RefuseRequest(long? requestId = null)
        {
            var routeValues = new RouteValueDictionary();
            if (requestId != null)
            {
                routeValues.Add("requestId", requestId);
            }
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_RefuseRequest", "MessageCenter", routeValues);
        }

        public string _AcceptAllRequests()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_AcceptAllRequests", "MessageCenter");
        }

        public string _DeleteHandledRequests()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_DeleteHandledRequests", "MessageCenter");
        }
            

        /// <summary>
        /// toUserId is always sent, so the default produces toUserId=0.
        /// </summary>
        public string _SendMessage(long toUserId = 0)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("toUserId", toUserId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_SendMessage", "MessageCenter", routeValues);
        }

        public string _DeleteSession(long sessionId)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("sessionId", sessionId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_DeleteSession", "MessageCenter", routeValues);
        }
                
        /// <summary>
        /// Both the message id and the session it belongs to are sent.
        /// </summary>
        public string _DeleteMessage(long messageId, long sessionId)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("messageId", messageId);
            routeValues.Add("sessionId", sessionId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_DeleteMessage", "MessageCenter", routeValues);
        }

        public string _UnReadSessionList()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_UnReadSessionList", "MessageCenter");
        }

        /// <summary>
        /// pageIndex defaults to 1 and, unlike _CommentList, is always sent together with userId.
        /// </summary>
        public string SessionList(long userId, int pageIndex = 1)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("pageIndex", pageIndex);
            routeValues.Add("userId", userId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("SessionList", "MessageCenter", routeValues);
        }

        /// <summary>
        /// All three values are required and always sent; MessageList below is the same without
        /// paging.
        /// </summary>
        public string _MessageList(long userId, long sessionId, int pageIndex)
        {
            var routeValues = new RouteValueDictionary();

            routeValues.Add("sessionId", sessionId);
            routeValues.Add("pageIndex", pageIndex);
            routeValues.Add("userId", userId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_MessageList", "MessageCenter", routeValues);
        }

        public string MessageList(long userId, long sessionId)
        {
            var routeValues = new RouteValueDictionary();

            routeValues.Add("sessionId", sessionId);
            routeValues.Add("userId", userId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("MessageList", "MessageCenter", routeValues);
        }

        public string _ReminderPanel()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_ReminderPanel", "MessageCenter");
        }

        public string _ReminderList(int pageIndex)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("pageIndex", pageIndex);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_ReminderList", "MessageCenter", routeValues);
        }

        /// <summary>
        /// All four values are always sent; dateTime and period go into the dictionary as a
        /// DateTime and an enum and are formatted by the URL helper.
        /// </summary>
        public string Reminder(long tenantId, string tenantTypeId, System.DateTime dateTime, ReminderPeriod period)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("tenantId", tenantId);
            routeValues.Add("tenantTypeId", tenantTypeId);
            routeValues.Add("dateTime", dateTime);
            routeValues.Add("period", period);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("Reminder", "MessageCenter", routeValues);
        }

        /// <summary>
        /// The single reminder id is the only route value; DeleteReminders below has none.
        /// </summary>
        public string DeleteReminder(long reminderId)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("reminderId", reminderId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("DeleteReminder", "MessageCenter", routeValues);
        }

        public string DeleteReminders()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("DeleteReminders", "MessageCenter");
        }
        
        #endregion

        #region  搜索

        public string _QuickSearch()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_QuickSearch", "Search");
        }

        /// <summary>
        /// keyword is added only when non-empty.
        /// </summary>
        public string _UserQuickSearch(string keyword = null)
        {
            var routeValues = new RouteValueDictionary();
            if (!string.IsNullOrEmpty(keyword))
                routeValues.Add("keyword", keyword);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_UserQuickSearch", "Search", routeValues);
        }
        #endregion

        #region BoO协作圈

        /// <summary>
        /// The default tab with no selected knowledge base returns the organization's own tenant
        /// URL from TenantTypeService instead of the Home action. Any other tab, or a selected
        /// knowledge base, goes to Organization/Home.
        /// </summary>
        public string OrganizationHome(long id, string tab = "teamActivities", long? selectedKBId = null)
        {
            // For OrganizationHome(5) this branch runs and the tenant URL for organization 5 is
            // returned. OrganizationHome(5, "members") skips it.
            if (tab == "teamActivities" && !selectedKBId.HasValue)
            {
                var tenantTypeService = DIContainer.Resolve<TenantTypeService>();
                // The service is resolved here on each call rather than held in a field like the
                // other services.
                var url = tenantTypeService.GetTenantUrl(TenantTypeIds.Instance().Organization(),id);
                return url;
            }
            var routeValues = new RouteValueDictionary();
            routeValues.Add("id", id);
            // The default tab is left out of the URL; OrganizationHome(5, "members") sends id=5
            // and tab=members.
            if (tab != "teamActivities")
                routeValues.Add("tab", tab);
            if (selectedKBId.HasValue)
                routeValues.Add("selectedKBId", selectedKBId);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("Home", "Organization", routeValues);
        }

        #endregion

        #region 新鲜事

        /// <summary>
        /// ownerTenantTypeId, activityTenantTypeId and activityItemKey are sent only when non-empty
        /// and ownerId only when positive; _GetMoreActivities builds the same values for the
        /// "_MoreActivities" action.
        /// </summary>
        public string _GetNewActivities(string ownerTenantTypeId, long ownerId = 0, string activityTenantTypeId = null,
                                        string activityItemKey = null)
        {
            var routeValues = new RouteValueDictionary();
            if (!string.IsNullOrEmpty(ownerTenantTypeId))
                routeValues.Add("ownerTenantTypeId", ownerTenantTypeId);
            if (ownerId > 0)
                routeValues.Add("ownerId", ownerId);
            if (!string.IsNullOrEmpty(activityTenantTypeId))
                routeValues.Add("activityTenantTypeId", activityTenantTypeId);
            if (!string.IsNullOrEmpty(activityItemKey))
                routeValues.Add("activityItemKey", activityItemKey);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_NewActivities", "Activity", routeValues);
        }

        public string _GetMoreActivities(string ownerTenantTypeId, long ownerId = 0, string activityTenantTypeId = null,
                                         string activityItemKey = null)
        {
            var routeValues = new RouteValueDictionary();
            if (!string.IsNullOrEmpty(ownerTenantTypeId))
                routeValues.Add("ownerTenantTypeId", ownerTenantTypeId);
            if (ownerId > 0)
                routeValues.Add("ownerId", ownerId);
            if (!string.IsNullOrEmpty(activityTenantTypeId))
                routeValues.Add("activityTenantTypeId", activityTenantTypeId);
            if (!string.IsNullOrEmpty(activityItemKey))
                routeValues.Add("activityItemKey", activityItemKey);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_MoreActivities", "Activity", routeValues);
        }
        #endregion

        #region 封面图片地址

        #region 用户头像
        /// <summary>
        /// Loads the user by id and hands the user object, with the requested size, to UserService
        /// for the avatar URL.
        /// </summary>
        public string UserAvatar(long userId, AvatarSizeType avatarSizeType)
        {
            User user = userService.GetUser(userId);

            string url = userService.GetAvatarDirectlyUrl(user,avatarSizeType);
            return url;
        }
        #endregion

        #region 图片

        #region 图片绝对路径
        /// <summary>
        /// Image URL by attachment id and a configured size key. An id of zero or below returns the
        /// resolved default image without a lookup; otherwise the attachment is loaded and passed
        /// to the attachment overload.
        /// </summary>
        public string ImageUrl(long attachmentId, string imageSizeTypeKey,
                                bool enableClientCaching = true, string defaultImageUrl = DefaultImageVirtualUrl)
        {
            if (attachmentId <= 0)
                return Utilities.WebUtility.ResolveUrl(defaultImageUrl);

            var attachment = attachmentService.Get(attachmentId);
            return ImageUrl(attachment, imageSizeTypeKey, enableClientCaching, defaultImageUrl);
        }

        /// <summary>
        /// A null attachment, such as an id that matched nothing, returns the default image.
        /// Otherwise the attachment's store path and full store name are joined and passed to the
        /// string overload.
        /// </summary>
        public string ImageUrl(Attachment attachment, string imageSizeTypeKey,
                                bool enableClientCaching = true, string defaultImageUrl = DefaultImageVirtualUrl)
        {

            if (attachment == null)
                return Utilities.WebUtility.ResolveUrl(defaultImageUrl);

            // FullStoreName is used here, so the path names the stored file itself, which the
            // string overload then maps to a sized variant.
            var relativeDirPath = storeProvider.JoinDirectory(attachment.StorePath,attachment.FullStoreName);
            return ImageUrl(relativeDirPath, imageSizeTypeKey, enableClientCaching, defaultImageUrl);
        }

        /// <summary>
        /// Same flow as the size-key version but with explicit pixel dimensions.
        /// </summary>
        public string ImageUrl(long attachmentId, int imageWidth, int imageHeight,
                                bool enableClientCaching = true, string defaultImageUrl = DefaultImageVirtualUrl)
        {
            if (attachmentId <= 0)
                return Utilities.WebUtility.ResolveUrl(defaultImageUrl);

            var attachment = attachmentService.Get(attachmentId);
            return ImageUrl(attachment, imageWidth, imageHeight, enableClientCaching, defaultImageUrl);
        }

        /// <summary>
        /// Joins StorePath and FullStoreName the same way as the size-key overload and hands the
        /// result to the dimension-based string overload.
        /// </summary>
        public string ImageUrl(Attachment attachment, int imageWidth, int imageHeight,
                                bool enableClientCaching = true, string defaultImageUrl = DefaultImageVirtualUrl)
        {

            if (attachment == null)
                return Utilities.WebUtility.ResolveUrl(defaultImageUrl);

            var relativeDirPath = storeProvider.JoinDirectory(attachment.StorePath,attachment.FullStoreName);
            return ImageUrl(relativeDirPath, imageWidth, imageHeight, enableClientCaching, defaultImageUrl);
        }

        /// <summary>
        /// Last step of the size-key chain. An empty path returns the default image; otherwise the
        /// path may be rewritten to a sized file name and is turned into a direct URL by the store
        /// provider.
        /// </summary>
        public string ImageUrl(string relativeImageUrl, string imageSizeTypeKey, bool enableClientCaching = true, string defaultImageUrl = DefaultImageVirtualUrl)
        {
            // Returning the default here means ImageUrl(null, ...) yields a usable URL rather than
            // failing.
            if (string.IsNullOrEmpty(relativeImageUrl))
                return Utilities.WebUtility.ResolveUrl(defaultImageUrl);


            //如果不是gif，则用指定的尺寸格式，否则图片不动画。
            if (!relativeImageUrl.ToLower().EndsWith(".gif") && !string.IsNullOrEmpty(imageSizeTypeKey))
            {
                // The size key is looked up in the attachment configuration, which supplies width,
                // height and resize method, so the caller only names a size such as "Small".
                var config = AttachmentConfigurationSection.GetConfiguration();
                var imageSizeType = config.ImageSizeTypes[imageSizeTypeKey];
               
                relativeImageUrl = storeProvider.GetSizeImageName(relativeImageUrl, new Size(imageSizeType.Width, imageSizeType.Height),
                                                     imageSizeType.ResizeMethod);
                
                // With client caching the URL depends only on the path; otherwise the current time
                // is also passed to GetDirectlyUrl.
                if (enableClientCaching)
                    return storeProvider.GetDirectlyUrl(relativeImageUrl);

                return storeProvider.GetDirectlyUrl(relativeImageUrl, System.DateTime.Now);

                
            }

            // Reached for GIF images and when no size key is given; the original file is used
            // unchanged.
            if (enableClientCaching)
                return storeProvider.GetDirectlyUrl(relativeImageUrl);

            return storeProvider.GetDirectlyUrl(relativeImageUrl, System.DateTime.Now);


        }

        /// <summary>
        /// Like the size-key overload, but the size comes straight from the arguments and the
        /// resize method is always Crop. There is no key to skip resizing, so every non-GIF image
        /// is mapped to a sized name.
        /// </summary>
        public string ImageUrl(string relativeImageUrl, int imageWidth, int imageHeight,
                                bool enableClientCaching = true, string defaultImageUrl = DefaultImageVirtualUrl)
        {
            if (string.IsNullOrEmpty(relativeImageUrl))
                return Utilities.WebUtility.ResolveUrl(defaultImageUrl);


            //如果不是gif，则用指定的尺寸格式，否则图片不动画。
            if (!relativeImageUrl.ToLower().EndsWith(".gif"))
            {
                // For OrganizationLogo this is new Size(160, 160), so the logo is cropped to a
                // square.
                relativeImageUrl = storeProvider.GetSizeImageName(relativeImageUrl, new Size(imageWidth,imageHeight), Imaging.Filters.ResizeMethod.Crop);

                if (enableClientCaching)
                    return storeProvider.GetDirectlyUrl(relativeImageUrl);

                return storeProvider.GetDirectlyUrl(relativeImageUrl, System.DateTime.Now);
            }

            if (enableClientCaching)
                return storeProvider.GetDirectlyUrl(relativeImageUrl);

            return storeProvider.GetDirectlyUrl(relativeImageUrl, System.DateTime.Now);
        }

        #endregion


        #region 机构LOGO
        /// <summary>
        /// A null logo becomes id 0, which the id overload treats as missing and answers with this
        /// method's own default logo.
        /// </summary>
        public string OrganizationLogo(long? logo, bool enableClientCaching = true)
        {
            const string defaultImageUrl = "~/Content/images/default-logo-organization.png";
            return ImageUrl(logo??0, 160, 160, enableClientCaching, defaultImageUrl);
        }
        #endregion

        #region 标签LOGO

        /// <summary>
        /// Uses the size-key chain with "Small" by default and the shared default logo when the id
        /// is null or zero; KnowledgeTemplateLogo and RecommendItemLogo below do the same.
        /// </summary>
        public string TagLogo(long? logo, string imageSizeTypeKey = "Small",
                                bool enableClientCaching = true)
        {
            return ImageUrl(logo ?? 0, imageSizeTypeKey, enableClientCaching, DefaultLogoVirtualUrl);
        }

        #endregion

        #region 知识模板LOGO

        public string KnowledgeTemplateLogo(long? logo, string imageSizeTypeKey = "Small",
                                bool enableClientCaching = true)
        {
            return ImageUrl(logo ?? 0, imageSizeTypeKey, enableClientCaching, DefaultLogoVirtualUrl);
        }

        #endregion

        #region 推荐图标
        public string RecommendItemLogo(long? logo, string imageSizeTypeKey = "Small",
                                        bool enableClientCaching = true)
        {
            return ImageUrl(logo ?? 0, imageSizeTypeKey, enableClientCaching, DefaultLogoVirtualUrl);
        }
        
        #endregion

        #region 个人主页主图
        /// <summary>
        /// Cropped to 580 by 190, with its own default header image when no image id is set.
        /// </summary>
        public string FeaturedImage(long? featuredImageId, bool enableClientCaching = true)
        {
            const string defaultImageUrl = "~/Content/images/userdetial-header.png";
            return ImageUrl(featuredImageId ?? 0, 580, 190, enableClientCaching, defaultImageUrl);
        }

        #endregion
        #endregion

        #endregion

        #endregion

        #region  知识

        #region 展现类型
        /// <summary>
        /// rootId is sent only when positive.
        /// </summary>
        public string _GetMyKBs(long rootId = 0)
        {
            var routeValues = new RouteValueDictionary();
            if (rootId > 0)
                routeValues.Add("rootId", rootId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_GetMyKBs", "Knowledge", routeValues);
        }

        /// <summary>
        /// mediaType is always sent; kbId only when positive.
        /// </summary>
        public string _GetMyKnowledges(MediaType mediaType, long kbId = 0)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("mediaType", mediaType);
            if (kbId > 0)
                routeValues.Add("kbId", kbId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_GetMyKnowledges", "Knowledge", routeValues);
        }

        /// <summary>
        /// kbId and showUpload are always sent, so the default gives kbId=0.
        /// </summary>
        public string _SelectKnowledgeTemplate(long KbId = 0, bool showUpload = true)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("kbId", KbId);
            routeValues.Add("showUpload", showUpload);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_SelectKnowledgeTemplate", "Knowledge", routeValues);
        }

        #endregion

        #region 知识绑定
        /// <summary>
        /// The selector comes from the "KB" controller, while _KBSelectorList below uses the
        /// "Knowledge" controller with the same two values.
        /// </summary>
        public string _KBSelector(long id, string permissionItemKey)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("id", id);
            routeValues.Add("permissionItemKey", permissionItemKey);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_KBSelector", "KB", routeValues);
        }

        public string _KBSelectorList(long id, string permissionItemKey)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("id", id);
            routeValues.Add("permissionItemKey", permissionItemKey);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_KBSelectorList", "Knowledge", routeValues);
        }
        #endregion

        #region 创建知识栏目
        /// <summary>
        /// Both the source id and tenant type are always sent; CreateKB below does the same with an
        /// owner id.
        /// </summary>
        public string CreateKBCategory(long sourceId, string tenantTypeId)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("sourceId", sourceId);
            routeValues.Add("tenantTypeId", tenantTypeId);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("CreateKBCategory", "Knowledge", routeValues);
        }
        #endregion

        #region 创建知识库
        public string CreateKB(long ownerId, string tenantTypeId)
        {
            var routeValues = new RouteValueDictionary();
            routeValues.Add("ownerId", ownerId);
            routeValues.Add("tenantTypeId", tenantTypeId);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("CreateKB", "Knowledge", routeValues);
        }
        #endregion



        #region 知识库

        /// <summary>
        /// All four values are optional; strings are sent only when non-empty and ids only when
        /// they have a value.
        /// </summary>
        public string _SelectKB(string type = null, string tenantTypeId = null, long? ownerId = null, long? selectedKBId = null)
        {
            var routeValues = new RouteValueDictionary();
            if (!string.IsNullOrEmpty(type))
                routeValues.Add("type", type);
            if (!string.IsNullOrEmpty(tenantTypeId)) 
                routeValues.Add("tenantTypeId",tenantTypeId);

            if(ownerId.HasValue) 
                routeValues.Add("ownerId",ownerId.Value);
            if(selectedKBId.HasValue) 
                routeValues.Add("selectedKBId",selectedKBId.Value);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_SelectKB", "Knowledge", routeValues);
        }

        #endregion

        #region 维客对象
        
        /// <summary>
        /// keyword and tagName are each sent only when non-empty, so MyWikies() gives the plain
        /// "My" action URL.
        /// </summary>
        public string MyWikies(string keyword = null, string tagName = null)
        {
            var routeValues = new RouteValueDictionary();

            if (!string.IsNullOrEmpty(keyword))
                routeValues.Add("keyword", keyword);

            if (!string.IsNullOrEmpty(tagName))
                routeValues.Add("tagName", tagName);
            
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("My", "Wiki", routeValues);
        }
        public string _MyWikies()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_My", "Wiki");
        }

        public string MyEditWikies(string keyword = null)
        {
            var routeValues = new RouteValueDictionary();

            if (!string.IsNullOrEmpty(keyword))
                routeValues.Add("keyword", keyword);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("MyEdit", "Wiki", routeValues);
        }

        public string MyDrafts()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("Drafts", "Wiki");
        }

        #region 编辑

        /// <summary>
        /// Each id is sent only when positive, so WikiEdit() opens a blank editor and
        /// WikiEdit(kbId: 3) one with only kbId=3.
        /// </summary>
        public string WikiEdit(long id = 0, long kbId = 0, long templateId = 0)
        {
            var routeValues = new RouteValueDictionary();
            if (id > 0)
                routeValues.Add("id", id);
            if (kbId > 0)
                routeValues.Add("kbId", kbId);
            if (templateId > 0)
                routeValues.Add("templateId", templateId);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("Edit", "Wiki", routeValues);
        }

        /// <summary>
        /// name is sent only when non-empty.
        /// </summary>
        public string GetKeywordsByName(string name = null)
        {
            var routeValues = new RouteValueDictionary();
            if (!string.IsNullOrEmpty(name))
                routeValues.Add("name", name);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("GetKeywordsByName", "Wiki", routeValues);
        }

        public string _SaveDraft()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_SaveDraft", "Wiki");
        }

        #endregion

        #region 详情

        /// <summary>
        /// id is sent only when positive.
        /// </summary>
        public string WikiDetail(long id = 0)
        {
            var routeValues = new RouteValueDictionary();
            if (id > 0)
                routeValues.Add("id", id);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("Detail", "Wiki", routeValues);
        }

        public string WikiHistory(long id)
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("History", "Wiki", new RouteValueDictionary { { "id", id } });
        }

        /// <summary>
        /// A positive id is checked with Authorizer first and an empty string is returned when
        /// deletion is refused. An id of zero or below skips the check and gives a URL without an
        /// id.
        /// </summary>
        public string _WikiDelete(long id)
        {
            var routeValues = new RouteValueDictionary();
            if (id > 0)
            {
                if (!Authorizer.Instance().Wiki_Delete(id))
                    return string.Empty;

                routeValues.Add("id", id);
            }

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_Delete", "Wiki", routeValues);
        }

        /// <summary>
        /// The edit lock and rollback URLs below always carry the wiki id.
        /// </summary>
        public string _GetEditLock(long id)
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_GetEditLock", "Wiki", new RouteValueDictionary { { "id", id } });
        }

        public string _WikiRollback(long id)
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_Rollback", "Wiki", new RouteValueDictionary { { "id", id } });
        }

        #endregion

        #endregion

        #region 附件

        public string _ImageShow()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_ImageShow", "Attachment");
        }

        public string _VideoShow()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_VideoShow", "Attachment");
        }


        public string _DocumentShow()
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_DocumentShow", "Attachment");
        }

        #region 编辑

        public string _AttachmentEdit(long id)
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_Edit", "Attachment", new RouteValueDictionary { { "id", id } });
        }
        #endregion

        #region 删除

        /// <summary>
        /// Same pattern as _DeleteComment: with an id the delete permission is checked and a
        /// refusal gives an empty string; without an id there is no check.
        /// </summary>
        public string _AttachmentDelete(long? id = null)
        {
            var routeValues = new RouteValueDictionary();
            if (id != null)
            {
                if (!Authorizer.Instance().Attachment_Delete(id.Value))
                    return string.Empty;

                routeValues.Add("id", id.Value);
            }

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_Delete", "Attachment", routeValues);
        }
        #endregion

        #region 详细信息
        public string AttachmentDetail(long id)
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("Detail", "Attachment", new RouteValueDictionary { { "id", id } });
        }

        public string OtherAttachmentDetail(long attachmentId)
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("OtherAttachmentDetail", "Attachment", new RouteValueDictionary { { "attachmentId", attachmentId } });
        }
        #endregion

        #region 历史信息
        public string AttachmentHistory(long id)
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("History", "Attachment", new RouteValueDictionary { { "id", id } });
        }
        #endregion



        #region 附件回滚
        public string _AttachmentRollback(long id)
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_Rollback", "Attachment", new RouteValueDictionary { { "id", id } });
        }

        #endregion

        #region 文件转换

        public string _AttachmentConvert(long id)
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("_Convert", "Attachment", new RouteValueDictionary { { "id", id} });
        }
        #endregion

        #region 附件下载
        
        /// <summary>
        /// Builds a download URL for a knowledge base, an attachment, or both. When an attachment
        /// id is given, the attachment must exist and the current user must be allowed to download
        /// it, or an empty string is returned.
        /// </summary>
        public string AttachmentDownload(long kbId = 0, long attachmentId = 0)
        {
            var routeValues = new RouteValueDictionary();
            // The permission check needs the Attachment object, not just its id, so the attachment
            // is loaded here.
            if (attachmentId > 0)
            {
                var attachment = attachmentService.Get(attachmentId);
                if (attachment == null)
                    return string.Empty;
                if (!Authorizer.Instance().Attachment_Download(attachment))
                    return string.Empty;
            }
            // The route keys are plural, kbIds and attachmentIds, though each carries a single id
            // here.
            if (kbId > 0)
                routeValues.Add("kbIds", kbId);
            if (attachmentId > 0)
                routeValues.Add("attachmentIds", attachmentId);

            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("Download", "Attachment", routeValues);
        }

        #endregion

        #region 文件URL

        #region 绝对路径

        #region 附件转HTML
        /// <summary>
        /// Expects a non-null attachment. The HTML file sits in a folder named after the store name
        /// inside the store path: for StoreName "x" it is "x.html" under StorePath joined with "x".
        /// </summary>
        public string AttachmentHtmlUrl(Attachment attachment )
        {
            return storeProvider.GetDirectlyUrl(storeProvider.JoinDirectory(attachment.StorePath,attachment.StoreName), attachment.StoreName + ".html");
        }
        #endregion

        #region 附件转Pdf
        /// <summary>
        /// The PDF sits directly in the store path as StoreName plus ".pdf", not in a subfolder
        /// like the HTML version.
        /// </summary>
        public string AttachmentPdfUrl(Attachment attachment)
        {
            return storeProvider.GetDirectlyUrl(attachment.StorePath, attachment.StoreName + ".pdf");
        }
        #endregion

        #region 附件转视频
        /// <summary>
        /// The video name is built from FullStoreName plus ".mp4", whereas the PDF uses StoreName.
        /// </summary>
        public string AttachmentVideoUrl(Attachment attachment)
        {
            return storeProvider.GetDirectlyUrl(attachment.StorePath, attachment.FullStoreName + ".mp4");
        }

        /// <summary>
        /// Loads the attachment and passes it on; the result of the lookup is used as returned.
        /// </summary>
        public string AttachmentVideoUrl(long attachmentId)
        {
            var attachment = attachmentService.Get(attachmentId);
            return AttachmentVideoUrl(attachment);
        }

        #endregion

        #region 附件转音频
        /// <summary>
        /// The audio URL points at the stored file itself, with no converted suffix.
        /// </summary>
        public string AttachmentAudioUrl(Attachment attachment)
        {
            return storeProvider.GetDirectlyUrl(attachment.StorePath, attachment.FullStoreName);
        }

        public string AttachmentAudioUrl(long attachmentId)
        {
            var attachment = attachmentService.Get(attachmentId);
            return AttachmentAudioUrl(attachment);
        }

        #endregion

        #region 附件缩略图
        /// <summary>
        /// setServerUrl wraps the result in FullUrl, giving an absolute URL built from the current
        /// request's host.
        /// </summary>
        public string AttachmentThumbnailUrl(long attachmentId, bool enableClientCaching = true, bool setServerUrl = false)
        {
            var attachment = attachmentService.Get(attachmentId);
            string url = AttachmentThumbnailUrl(attachment, enableClientCaching);
            return setServerUrl ? FullUrl(url) : url;
        }

        /// <summary>
        /// Returns the stored thumbnail when the attachment has one, otherwise a placeholder chosen
        /// by media type. A null attachment gets the video placeholder.
        /// </summary>
        public string AttachmentThumbnailUrl(Attachment attachment, bool enableClientCaching = true)
        {
            string strUrl = string.Empty;
            if (attachment == null)
                return Utilities.WebUtility.ResolveUrl(DefaultVideoVirtualUrl);

            // HasThumbnail is nullable; null counts as no thumbnail, same as false.
            if (attachment.HasThumbnail != null && attachment.HasThumbnail.Value)
            {
                strUrl = storeProvider.GetDirectlyUrl(attachment.StorePath, attachment.StoreName + "-thumbnail.jpg");
            }
            else
            {
                // Videos get the video placeholder; every other media type gets the document
                // placeholder.
                if (attachment.MediaType == MediaType.Video)
                    strUrl = Utilities.WebUtility.ResolveUrl(DefaultVideoVirtualUrl);
                else
                    strUrl = Utilities.WebUtility.ResolveUrl(DefaultDocumentVirtualUrl);
            }
            // With caching allowed the URL is returned as built.
            if (enableClientCaching)
                return strUrl;
            // The tick count makes the URL differ on each call, so browser and proxy caches keyed
            // on the URL miss; with "/t.jpg" this gives "/t.jpg?lm=" followed by the current
            // ticks.
            return strUrl + "?lm=" + System.DateTime.Now.Ticks;
        }

        #endregion

        #endregion
        

        #endregion

        #endregion

        #endregion

        #region UserShip
        /// <summary>
        /// 用户信息架构体页面
        /// </summary>
        public string UserShip(long? userId)
        {
            // userId is sent only when it has a value; GetUserShipMemberIds below does the same
            // for its own action.
            var routeValues = new RouteValueDictionary();
            if (userId != null)
                routeValues.Add("userId", userId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("UserShip", "UserShip", routeValues);
        }

        /// <summary>
        /// 获取当前用户架构体内机构成员Id和个人成员Id
        /// </summary>
        public string GetUserShipMemberIds(long? userId)
        {
            var routeValues = new RouteValueDictionary();
            if (userId != null)
                routeValues.Add("userId", userId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("GetUserShipMemberIds", "UserShip", routeValues);
        }

        /// <summary>
        /// 添加成员
        /// </summary>
        public string AddUserShip(string invitationType, string userIds, string organizationIds)
        {
            // All three values are strings passed through as they are, so several ids arrive in
            // whatever format the caller joined them.
            var routeValues = new RouteValueDictionary();
            //成员类别
            if (!string.IsNullOrEmpty(invitationType))
                routeValues.Add("invitationType", invitationType);
            //个人成员
            if (!string.IsNullOrEmpty(userIds))
                routeValues.Add("userIds", userIds);
           //机构成员
            if (!string.IsNullOrEmpty(organizationIds))
                routeValues.Add("organizationIds", organizationIds);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("AddUserShip", "UserShip", routeValues);
        }

        /// <summary>
        /// 删除用户架构体成员
        /// </summary>
        public string DeleteUserShip(long? userId)
        {
            // userId is sent only when it has a value.
            var routeValues = new RouteValueDictionary();
            //成员UserId
            if (userId != null)
                routeValues.Add("userId", userId);
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("DeleteUserShip", "UserShip", routeValues);
        }

        #endregion

        #region 服务依赖

        /// <summary>
        /// These three services are resolved once, when the shared instance is built, and reused
        /// for every call.
        /// </summary>
        public IStoreProvider storeProvider = DIContainer.Resolve<IStoreProvider>();

        public AttachmentService attachmentService = DIContainer.Resolve<AttachmentService>();

        public UserService userService = DIContainer.Resolve<UserService>();

        /// <summary>
        /// Virtual paths starting with "~" are resolved through WebUtility.ResolveUrl wherever they
        /// are returned, so they follow the application's root.
        /// </summary>
        private const string DefaultImageVirtualUrl = "~/Content/images/default-image.png";

        private const string DefaultVideoVirtualUrl = "~/Content/images/default-image-video.png";

        private const string DefaultDocumentVirtualUrl = "~/Content/images/default-image-document.png";
        private const string DefaultLogoVirtualUrl = "~/Content/images/default-logo.png";

        #endregion

    }
}
