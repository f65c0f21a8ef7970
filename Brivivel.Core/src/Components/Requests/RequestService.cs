/*
 * Stores requests sent from one user to several receivers, with NHibernate mappings for requests
 * and their receivers. Create saves the request, adds one receiver row per receiver and notifies
 * each receiver with content rendered from a Razor view chosen by the request Type. Status changes
 * raise an after-update event. GetReuqsts builds a filtered, newest-first, paged query, and most
 * read and bulk methods call it with page 1 and size int.MaxValue to get every match.
 */
using Brivivel.Database.NHibernate;
using NHibernate.Linq;
using Brivivel.Database.Paging;
using Brivivel.Utilities;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using NHibernate.Mapping.Attributes;
using System.Web.Script.Serialization;

namespace Brivivel.Core.Components.Requests
{
	using System.IO;
	using System.Web;
	using Database.NHibernate;
	using Environment;
	using Hubs;
	using Users;
    using RazorEngine;
    using Brivivel.Core.Communication;
    using Brivivel.Events;

    /// <summary>
    /// Mapped to the Request table, with read-write second-level caching.
    /// </summary>
    [Class(Table = "Request")]
    [Cache(1, Usage = CacheUsage.ReadWrite, Include = CacheInclude.All)]
    public class RequestEntity
    {
        [Id(0, Name = "Id")]
        [Generator(1, Class = "native")]
        public virtual long Id { get; set; }

        [Property]
        public virtual long? UserProcessor { get; set; }

        [Property]
        public virtual long UserSender { get; set; }

        [Property]
        public virtual DateTime DateCreated { get; set; }

        [Property]
        public virtual RequestStatus Status { get; set; }

        [Property]
        public virtual string Type { get; set; }

        [Property]
        public virtual string RelativeObjectName { get; set; }

        [Property]
        public virtual long? RelativeObjectId { get; set; }

        [Property]
        public virtual string RelativeObjectUrl { get; set; }

        [Property]
        public virtual string Reason { get; set; }

        /// <summary>
        /// The collection is loaded lazily, and Inverse means the receiver rows own the RequestId
        /// link. ScriptIgnore keeps the collection out of JavaScriptSerializer output.
        /// </summary>
        [ScriptIgnore]
        [Bag(0, Lazy = CollectionLazy.True, Inverse = true)]
        [Key(1, Column = "RequestId")]
        [OneToMany(2, ClassType = typeof(RequestReceivers))]
        public virtual IEnumerable<RequestReceivers> RequestReceivers { get; set; }
    }

    [Class(Table = "RequestReceiver")]
    [Cache(1, Usage = CacheUsage.ReadWrite, Include = CacheInclude.All)]
    public class RequestReceivers
    {
        [Id(0, Name = "Id")]
        [Generator(1, Class = "native")]
        public virtual long Id { get; set; }

        [Property]
        public virtual long RequestId { get; set; }

        [Property]
        public virtual long UserId { get; set; }

        /// <summary>
        /// Insert and Update are false because the RequestId column is already written through the
        /// RequestId property; this reference only reads it.
        /// </summary>
        [ManyToOne(Column = "RequestId", Update = false, Insert = false)]
        public virtual RequestEntity Request { get; set; }
    }

    public class RequestService
    {
        public IRepository<RequestEntity> RequestRepository { get; set; }
        public IRepository<RequestReceivers> ReceiversRepository { get; set; }


        public void Create(RequestEntity request, IEnumerable<long> receiverIds)
        {
            request.DateCreated = DateTime.UtcNow;
            // Saved first so that request.Id, generated by the native generator, is set before the
            // receiver rows refer to it.
            RequestRepository.Create(request);
            if (receiverIds == null)
            {
                // With null receiverIds the request is saved, but nobody gets a notification and
                // the message center is not called.
                return;
            }

            foreach (var recevierId in receiverIds)
            {
                ReceiversRepository.Create(new RequestReceivers
                {
                    RequestId = request.Id,
                    UserId = recevierId
                });

                //发送通知
                string content = RequestViewManager.GetParsedView(request);
                CommunicationClient.SendNavigationMessage(request.UserSender, recevierId, "你有一条新提醒", content, "/mobile#/Request");
            }
            //消息中心 发送即时提醒
            MessageCenterMessenger.SendRequestToUser(request, receiverIds);
        }

        public void ChangeStatus(long requestId, RequestStatus status)
        {
            // Only Accept and Refuse are allowed through this overload; any other status returns
            // without loading or changing the request.
            if (status != RequestStatus.Accept && status != RequestStatus.Refuse)
            {
                return;
            }
            var request = RequestRepository.Get(requestId);
            ChangeStatus(request, status);
        }

        public void ChangeStatus(RequestEntity request, RequestStatus status)
        {
            request.Status = status;
            RequestRepository.Update(request);
            // The overload that takes an entity does no status check and raises the after-update
            // event for each call.
            EventBus<RequestEntity>.Instance().OnAfter(request, new CommonEventArgs(EventOperationType.Instance().Update()));
        }

        public void DeleteHandledRequests(long receiverId)
        {
            //清除已接受的
            var accepted = GetReuqsts(RequestStatus.Accept, null, receiverId, null, 1, int.MaxValue);
            //清除已拒绝的
            var refused = GetReuqsts(RequestStatus.Refuse, null, receiverId, null, 1, int.MaxValue);

            List<RequestEntity> requests = new List<RequestEntity>();
            requests.AddRange(accepted);
            requests.AddRange(refused);
            foreach (var item in requests)
            {
                RequestRepository.Delete(item);
            }
        }

        public void AcceptAllRequests(long receiverId)
        {
            // Each request goes through ChangeStatus, so one update event is raised per accepted
            // request.
            var reuqests = GetUnhandledInvitations(receiverId, 1, int.MaxValue);
            foreach (var item in reuqests)
            {
                ChangeStatus(item, RequestStatus.Accept);
            }

        }

        public RequestEntity GetRequest(long id)
        {
            return RequestRepository.Get(id);
        }

        public int GetUnhandledInvitationsCount(long receiverId)
        {
            // Loads every unhandled request and counts it; a null or empty result gives 0.
            var invitations = GetUnhandledInvitations(receiverId, 1, int.MaxValue);
            if (invitations != null && invitations.Any())
            {
                return invitations.Count();
            }
            return 0;
        }

        public PagingDataSet<RequestEntity> GetAllInvitations(long receiverId, int pageIndex, int pageSize)
        {
            return GetReuqsts(null, null, receiverId, null, pageIndex, pageSize);
        }

        public PagingDataSet<RequestEntity> GetUnhandledInvitations(long receiverId, int pageIndex, int pageSize)
        {
            return GetReuqsts(RequestStatus.Unhandled, null, receiverId, null, pageIndex, pageSize);
        }

        public PagingDataSet<RequestEntity> GetReuqsts(RequestStatus? status, string requestType, long? receiverId, long? relativeObjectId, int pageIndex, int pageSize)
        {
            // Each null or empty argument leaves its filter out, and the filters that remain are
            // combined with AND.
            var query = RequestRepository.Table;
            if (status.HasValue)
            {
                query = query.Where(n => n.Status == status.Value);
            }
            if (!string.IsNullOrEmpty(requestType))
            {
                query = query.Where(n => n.Type == requestType);
            }
            if (receiverId.HasValue)
            {
                // Limits the results to requests whose Id appears among the RequestIds of this
                // user's receiver rows.
                var reqIds = (from n in ReceiversRepository.Fetch(n => n.UserId == receiverId)
                              select n.RequestId);
                query = query.Where(n => reqIds.Contains(n.Id));
            }
            if (relativeObjectId.HasValue)
            {
                query = query.Where(n => n.RelativeObjectId == relativeObjectId);
            }
            query = query.OrderByDescending(n => n.DateCreated);
            // The count covers all matching requests before paging, so TotalRecords reports the
            // full total and not just one page.
            int totalCount = query.ToFuture().Count();

            // pageIndex starts at 1. For example, pageIndex 3 with pageSize 20 skips 40 rows and
            // takes the next 20.
            var result = query.Skip((pageIndex - 1) * pageSize).Take(pageSize);
            return new PagingDataSet<RequestEntity>(result)
            {
                PageIndex = pageIndex,
                PageSize = pageSize,
                TotalRecords = totalCount
            };
        }

        public IEnumerable<RequestEntity> GetRequestsBySenderIds(IEnumerable<long> senderIds, RequestStatus status, string requestType, long? relativeObjectId)
        {
            // Unlike GetReuqsts, all four filters always apply, so a null requestType or
            // relativeObjectId is still compared rather than skipped.
            IQueryable<RequestEntity> query = RequestRepository.Fetch(n => senderIds.Contains(n.UserSender)).Where(n => n.Status == status).Where(n => n.Type == requestType).Where(n => n.RelativeObjectId == relativeObjectId);
            return query;
        }

    }

    public class RequestType
    {
        /// <summary>
        /// The private constructor means Instance is the only RequestType there is.
        /// </summary>
        private RequestType() { }

        public static RequestType Instance = new RequestType();
    }

    public class RequestViewManager
    {
        /// <summary>
        /// Caches the virtual view path for each request Type once a view has been found.
        /// </summary>
        private static ConcurrentDictionary<string, string> RequestViews = new ConcurrentDictionary<string, string>();

        public static string GetViewPath(RequestEntity requestEntity)
        {
            string key = string.Format("{0}", requestEntity.Type);
            string view;
            if (RequestViews.TryGetValue(key, out view))
            {
                return view;
            }
            // The shared ~/Views/Requests folder is checked before any application folder.
            view = string.Format("~/Views/Requests/{0}.cshtml", requestEntity.Type);
            if (File.Exists(WebUtility.GetPhysicalFilePath(view)))
            {
                RequestViews.TryAdd(key, view);
                return view;
            }
            string appsPath = WebUtility.GetPhysicalFilePath("~/Applications/");
            // Application folders are checked in the order the directory listing returns them, and
            // the first match wins. For example, Type "Invite" found under the folder Team gives
            // "~/Applications/Team/Views/Requests/Invite.cshtml".
            foreach (string appPath in Directory.GetDirectories(appsPath))
            {
                view = appPath + @"\Views\Requests\" + requestEntity.Type + ".cshtml";
                if (File.Exists(view))
                {
                    view = "~/Applications/" + Path.GetFileName(appPath) + "/Views/Requests/" + requestEntity.Type + ".cshtml";
                    RequestViews.TryAdd(key, view);
                    return view;
                }
            }
            // A missing view is not cached, so the search runs again on the next call for that
            // Type.
            return string.Empty;
        }

        public static string GetParsedView(RequestEntity requestEntity)
        {
            string view = GetViewPath(requestEntity);
            if (string.IsNullOrEmpty(view))
            {
                // When no view exists the notification content is empty, and Create still sends
                // its messages.
                return string.Empty;
            }
            view = WebUtility.GetPhysicalFilePath(view);
            var ViewContent = File.ReadAllText(view);
            // The template is compiled once per view and rendered with each request.
            string result = Razor.Parse<RequestEntity>(ViewContent, requestEntity, view);
            return result;
        }
    }


}
