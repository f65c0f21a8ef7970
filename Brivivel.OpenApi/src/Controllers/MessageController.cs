/*
 * Web API endpoints let the current user list, read and delete message sessions, send text or
 * attachment messages, and fetch unread messages. A session is either one-to-one, when its owner
 * type is the user tenant type and UserId and OwnerId are the two participants, or team-owned,
 * where OwnerType picks an ITeamService and OwnerId is the team. GetSessionModel turns a session
 * into a view model with name, logo and unread count for the caller. Both send endpoints resolve a
 * session by id or by owner, check the caller's rights, create the session if none exists, then
 * send through MessageService. The class-level attribute puts every action behind user
 * authorization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Net.Http;
using TenantTypeIdsExtensions = Brivivel.Core.Components.Users.TenantTypeIdsExtensions;

using Brivivel.Core;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Messaging;
using Brivivel.Core.Components.Teams;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Mvc;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.ViewModels;

namespace Brivivel.OpenApi.Controllers
{	
	[WebApiUserAuthorize]
	public class MessageController : ApiController
	{
        /// <summary>
        /// Maps a user to its TrueName; used to build a fallback name for teams that have none.
        /// </summary>
        static Func<User, string> selctNameFunc = n => n.TrueName;

        /// <summary>
        /// One service per team tenant type; each is matched by its TenantTypeId against a
        /// session's OwnerType.
        /// </summary>
        public IEnumerable<ITeamService> teamServices { get; set; }
        public AttachmentService attachmentService { get; set; }
        public TenantTypeService tenantTypeService { get; set; }
        public MessageService messageService { get; set; }
        public UserService userService { get; set; }

        [HttpGet, Route("api/Message/GetSessions")]
        public OpenApiResult GetSessions(int pageSize, int pageIndex)
        {
            var currentUserId = UserContext.CurrentUser.UserId;
            var result = new List<MessageSessionVM>();
            // Sessions whose team can no longer be found yield null from GetSessionModel and are
            // skipped, so a page can hold fewer than pageSize items.
            foreach (var session in messageService.GetUserSessions(currentUserId, pageSize, pageIndex))
            {
                var model = GetSessionModel(session);
                if (model != null) result.Add(model);
            }
            return new OpenApiResult(true, "操作成功", result);
        }

		[HttpGet, Route("api/Message/GetSession")]
		public OpenApiResult GetSession(long sessionId)
		{
            var session = messageService.GetSession(sessionId);
            if (session == null)
            {
                return new OpenApiResult(false, null);
            }
            // One-to-one sessions are visible only to their two participants; team sessions only
            // to members of the owning team.
            if (session.OwnerType == TenantTypeIdsExtensions.User(TenantTypeIds.Instance()))
            {
                var currentUserId = UserContext.CurrentUser.UserId;
                if ((currentUserId != session.UserId) && (currentUserId != session.OwnerId))
                {
                    return new OpenApiResult(false, "无权操作");
                }
            }
            else if (!userService.IsTeamMember(UserContext.CurrentUser.UserId, session.OwnerId))
            {
                return new OpenApiResult(false, "无权操作");
            }
            var result = GetSessionModel(session);

            return new OpenApiResult(true, "操作成功", result);
		}

		[HttpPost, Route("api/Message/ReadSession")]
		public OpenApiResult ReadSession(long sessionId)
		{
            // Ids of zero or below are ignored, yet the call still reports success.
            if (sessionId > 0)
            {
                messageService.ReadSession(UserContext.CurrentUser.UserId, sessionId);
            }
			return new OpenApiResult(true, "操作成功");
		}

		[HttpPost, Route("api/Message/DeleteSession")]
		public OpenApiResult DeleteSession(long sessionId)
		{
            messageService.DeleteUserSession(UserContext.CurrentUser.UserId, sessionId);
			return new OpenApiResult(true, "操作成功");
		}

		[HttpPost, Route("api/Message/DeleteSessions")]
		public OpenApiResult DeleteSessions()
		{
            // Uses the overload that takes only the user id, so no session id comes from the
            // request.
            messageService.DeleteUserSession(UserContext.CurrentUser.UserId);
			return new OpenApiResult(true, "操作成功");
		}
        
        
        /// <summary>
        /// 获取单个会话
        /// </summary>

        private MessageSessionVM GetSessionModel(MessageSession session)
        {
            // Name and logo depend on the session kind: for one-to-one sessions they come from the
            // other participant, for team sessions from the team. The method returns null when the
            // team service or the team is missing; GetSessions drops such results, while
            // GetSession returns them as success with no data.
            var currentUserId = UserContext.CurrentUser.UserId;
            var sessionName = string.Empty;
            var sessionLogo = string.Empty;

            if (session.OwnerType == TenantTypeIdsExtensions.User(TenantTypeIds.Instance()))
            {
                // Picks the other participant: for a session with UserId 5 and OwnerId 9, caller 9
                // gets target 5 and caller 5 gets target 9.
                var targetUserId = (currentUserId == session.UserId ? session.OwnerId : session.UserId);

                sessionName = UserContext.GetTrueNameByUserId(targetUserId);
                sessionLogo = SiteUrls.Instance().UserAvatar(targetUserId, AvatarSizeType.normal);
            }
            else
            {
                var teamService = teamServices.FirstOrDefault(n => n.TenantTypeId == session.OwnerType);
                var team = teamService != null ? teamService.Get(session.OwnerId) : null;
                if (team == null)
                {
                    return null;
                }

                sessionName = team.Name;

                if (string.IsNullOrEmpty(sessionName))
                {
                    var members = userService.GetTeamMembers(team.Id, true, 4);
                    if (members.Any())
                    {
                        // Returned member names are joined with 、 and 等 is appended when more than
                        // three came back, e.g. members A, B, C, D give A、B、C、D等, while A, B, C
                        // give A、B、C.
                        sessionName = String.Join("、", members.Select(selctNameFunc));
                        if (members.Count() > 3)
                        {
                            sessionName += "等";
                        }
                    }
                }

                sessionLogo = tenantTypeService.GetTenantLogo(session.OwnerType, session.OwnerId);
            }

            // The caller may have no per-session record, in which case LastReadMessageId keeps the
            // view model's default.
            var memberInSession = messageService.GetUserInSession(currentUserId, session.Id);
            var unReadMessageCount = messageService.GetUnReadMessageCount(currentUserId, session.Id);

            var sessionModel = new MessageSessionVM(session);
            if (memberInSession != null) sessionModel.LastReadMessageId = memberInSession.LastReadMessageId;
            sessionModel.UnReadMessageCount = unReadMessageCount;
            sessionModel.Name = sessionName;
            sessionModel.Logo = sessionLogo;
            // InTeam is only computed for team sessions; one-to-one sessions keep the default
            // value.
            if (session.OwnerType != TenantTypeIdsExtensions.User(TenantTypeIds.Instance()))
            {
                sessionModel.InTeam = userService.IsTeamMember(currentUserId, session.OwnerId);
            }
            return sessionModel;
        }

        [HttpPost, Route("api/Message/SendTextMessage")]
        public OpenApiResult SendTextMessage(Models.MessageApiModel messageApiModel)
		{
            var currentUserId = UserContext.CurrentUser.UserId;

            #region 验证合法性
            // Lookup order: a positive SessionId wins; otherwise a one-to-one session is found by
            // the pair of OwnerId and caller, and a team session by OwnerId and OwnerType.
            MessageSession session = null;

            if (messageApiModel.SessionId > 0)
            {
                session = messageService.GetSession(messageApiModel.SessionId);
            }
            else
            {
                if (messageApiModel.OwnerType == TenantTypeIdsExtensions.User(TenantTypeIds.Instance()))
                {
                    session = messageService.GetSession(messageApiModel.OwnerId, currentUserId);
                }
                else
                {
                    session = messageService.GetSession(messageApiModel.OwnerId, messageApiModel.OwnerType);

                }
            }

            // Once a session is found, its stored owner fields replace the request's, so the
            // checks below run against persisted values.
            var ownerId = session != null ? session.OwnerId : messageApiModel.OwnerId;
            var ownerType = session != null ? session.OwnerType : messageApiModel.OwnerType;

            if (ownerType == TenantTypeIdsExtensions.User(TenantTypeIds.Instance()))
            {
                if (session != null)
                {
                    if ((currentUserId != session.UserId) && (currentUserId != session.OwnerId))
                    {
                        return new OpenApiResult(false, "无权操作");
                    }

                    // The requested OwnerId must also belong to the found session; e.g. a session
                    // between users 5 and 9, sent by 5 with OwnerId 7, is rejected.
                    if ((messageApiModel.OwnerId != session.UserId) && (messageApiModel.OwnerId != session.OwnerId))
                    {
                        return new OpenApiResult(false, "无权操作");
                    }
                }
                else if (messageApiModel.OwnerId == currentUserId)
                {
                    return new OpenApiResult(false, "不能给自己发消息");
                }
            }
            else
            {
                var teamService = teamServices.FirstOrDefault(n => n.TenantTypeId == ownerType);
                if (teamService == null)
                {
                    return new OpenApiResult(false, "会话已失效");
                }
                var team = teamService.Get(ownerId);
                if (team == null)
                {
                    // A session whose team no longer exists is deleted before the expired-session
                    // result is returned.
                    if (session != null) messageService.DeleteSession(session.Id);
                    return new OpenApiResult(false, "会话已失效");
                }

                if (!userService.IsTeamMember(currentUserId, ownerId))
                {
                    return new OpenApiResult(false, "无权操作");
                }
            }
            #endregion

            // Session is null here only when none matched, so ownerId and ownerType above came
            // from the request; the caller becomes UserId, and for one-to-one sessions OwnerId is
            // the recipient.
            if (session == null)
            {
                session = new MessageSession
                {
                    UserId = currentUserId,
                    OwnerId = messageApiModel.OwnerId,
                    OwnerType = messageApiModel.OwnerType,
                    LastMessageId = 0,
                    LastMessageDate = DateTime.UtcNow
                };

                messageService.CreateSession(session);
            }

            var message = new Message
            {
                UserId = currentUserId,
                Body = messageApiModel.Body,
                DateCreated = DateTime.UtcNow,
                PostWay = Miscellaneous.ClientType.Api
            };

            // session.Id of the stored or newly created session selects where the message goes;
            // the view model is then built from the same message object.
            messageService.SendMessage(session.Id, message);

            var messageViewModel = messageService.GetMessageViewModel(session.Id, message);

            return new OpenApiResult(true, "发送成功", messageViewModel);
        }

        [HttpPost, Route("api/Message/SendAttachmentMessage")]
        public OpenApiResult SendAttachmentMessage()
        {
            #region 验证合法性

            // Non-multipart requests raise HTTP 415 instead of returning an OpenApiResult.
            if (!Request.Content.IsMimeMultipartContent())
            {
                throw new HttpResponseException(System.Net.HttpStatusCode.UnsupportedMediaType);
            }

            // Files and form fields are read from HttpContext.Current rather than from
            // Request.Content.
            var httpRequest = HttpContext.Current.Request;
            if ((httpRequest.Files == null) || (httpRequest.Files.Count == 0))
            {
                return new OpenApiResult(false, "没有检测到任何附件");
            }

            var messageApiModel = new Models.MessageApiModel();

            // Each form field is optional; a missing one leaves its default (SessionId 0 means
            // lookup by owner), and a non-numeric value makes long.Parse throw.
            if (httpRequest.Form.AllKeys.Contains("SessionId"))
            {
                messageApiModel.SessionId = long.Parse(httpRequest.Form.GetValues("SessionId").FirstOrDefault());
            }

            if (httpRequest.Form.AllKeys.Contains("OwnerId"))
            {
                messageApiModel.OwnerId = long.Parse(httpRequest.Form.GetValues("OwnerId").FirstOrDefault());
            }

            if (httpRequest.Form.AllKeys.Contains("OwnerType"))
            {
                messageApiModel.OwnerType = httpRequest.Form.GetValues("OwnerType").FirstOrDefault();
            }

            var currentUserId = UserContext.CurrentUser.UserId;

            // Session lookup and permission checks repeat those of SendTextMessage.
            MessageSession session = null;

            if (messageApiModel.SessionId > 0)
            {
                session = messageService.GetSession(messageApiModel.SessionId);
            }
            else
            {
                if (messageApiModel.OwnerType == TenantTypeIdsExtensions.User(TenantTypeIds.Instance()))
                {
                    session = messageService.GetSession(messageApiModel.OwnerId, currentUserId);
                }
                else
                {
                    session = messageService.GetSession(messageApiModel.OwnerId, messageApiModel.OwnerType);

                }
            }

            var ownerId = session != null ? session.OwnerId : messageApiModel.OwnerId;
            var ownerType = session != null ? session.OwnerType : messageApiModel.OwnerType;

            if (ownerType == TenantTypeIdsExtensions.User(TenantTypeIds.Instance()))
            {
                if (session != null)
                {
                    if ((currentUserId != session.UserId) && (currentUserId != session.OwnerId))
                    {
                        return new OpenApiResult(false, "无权操作");
                    }

                    if ((messageApiModel.OwnerId != session.UserId) && (messageApiModel.OwnerId != session.OwnerId))
                    {
                        return new OpenApiResult(false, "无权操作");
                    }
                }
                else if (messageApiModel.OwnerId == currentUserId)
                {
                    return new OpenApiResult(false, "不能给自己发消息");
                }
            }
            else
            {
                var teamService = teamServices.FirstOrDefault(n => n.TenantTypeId == ownerType);
                if (teamService == null)
                {
                    return new OpenApiResult(false, "会话已失效");
                }
                var team = teamService.Get(ownerId);
                if (team == null)
                {
                    if (session != null) messageService.DeleteSession(session.Id);
                    return new OpenApiResult(false, "会话已失效");
                }

                if (!userService.IsTeamMember(currentUserId, ownerId))
                {
                    return new OpenApiResult(false, "无权操作");
                }
            }
            #endregion

            #region 保存
            // Session creation follows the same rules as in SendTextMessage; the attachments are
            // processed only after this step.
            if (session == null)
            {
                session = new MessageSession
                {
                    UserId = currentUserId,
                    OwnerId = messageApiModel.OwnerId,
                    OwnerType = messageApiModel.OwnerType,
                    LastMessageId = 0,
                    LastMessageDate = DateTime.UtcNow
                };

                messageService.CreateSession(session);
            }

            var message = new Message
            {
                UserId = currentUserId,
                DateCreated = DateTime.UtcNow,
                PostWay = Miscellaneous.ClientType.Api
            };

            #region 保存附件
            // Extension rules come from the attachment configuration section and are checked
            // against every MediaType.
            var setting = AttachmentConfigurationSection.GetConfiguration();

            if (httpRequest.Files != null && httpRequest.Files.Count > 0)
            {
                var attachments = new List<Attachment>();

                var mediaDictionary = new Dictionary<string, List<string>>();

                // Files are validated and uploaded one at a time; a disallowed extension returns
                // at once, after earlier files were already uploaded and before any message is
                // sent.
                for (var i = 0; i < HttpContext.Current.Request.Files.Count; i++)
                {
                    var file = HttpContext.Current.Request.Files[i];

                    if (!setting.ValidateFileExtensions(file.FileName, MediaType.All))
                    {
                        return new OpenApiResult(false, "不允许上传该格式的附件");
                    }

                    var knowledge = attachmentService.Upload(currentUserId, new System.Web.HttpPostedFileWrapper(file));
                    attachments.Add(knowledge);

                    // Groups uploaded ids by kind, e.g. two images with ids 12 and 13 and a PDF
                    // with id 14 give {"image":["12","13"],"file":["14"]}.
                    var mediaType = "file";
                    switch (knowledge.MediaType)
                    {
                        case MediaType.Image:
                            mediaType = "image";
                            break;
                        case MediaType.Audio:
                            mediaType = "audio";
                            break;
                        case MediaType.Video:
                            mediaType = "video";
                            break;
                        default:
                            mediaType = "file";
                            break;
                    }

                    if (mediaDictionary.ContainsKey(mediaType))
                    {
                        mediaDictionary[mediaType].Add(knowledge.Id.ToString());
                    }
                    else
                    {
                        var ids = new List<string>();
                        ids.Add(knowledge.Id.ToString());

                        mediaDictionary.Add(mediaType, ids);
                    }
                }

                // The grouped ids are stored on the message as JSON; Body is never set for
                // attachment messages.
                message.Attachments = System.Web.Helpers.Json.Encode(mediaDictionary);
            }
            #endregion

            messageService.SendMessage(session.Id, message);

            var messageViewModel = messageService.GetMessageViewModel(session.Id, message);

            return new OpenApiResult(true, "发送成功", messageViewModel);
            #endregion
        }

        [HttpGet, Route("api/Message/GetUnReadMessages")]
        public OpenApiResult GetUnReadMessages(long sessionId)
        {
            var currentUser = UserContext.CurrentUser;

            // The session is loaded first so that its owner type decides which access rule applies
            // below.
            var session = messageService.GetSession(sessionId);
            if (session == null)
            {
                return new OpenApiResult(false, null);
            }

            if (session.OwnerType != TenantTypeIdsExtensions.User(TenantTypeIds.Instance()))
            {
                if (!userService.IsTeamMember(currentUser.UserId, session.OwnerId))
                {
                    // 退出该团队 但是会话还未删除
                    return new OpenApiResult(true, null);
                }
            }
            else if ((currentUser.UserId != session.UserId) && (currentUser.UserId != session.OwnerId))
            {
                return new OpenApiResult(false, "无权操作");
            }

            // Each unread message is converted to its view model separately, in the order the
            // service returns them.
            var unReadMessages = messageService.GetUnReadMessages(currentUser.UserId, sessionId);

            var messages = new List<MessageVM>();
            foreach (var message in unReadMessages)
            {
                messages.Add(messageService.GetMessageViewModel(sessionId, message));
            }

            return new OpenApiResult(true, "操作成功", messages);
        }
    }
}
