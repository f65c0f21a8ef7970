/*
 * Listens for updated requests and, for the two link-invitation types, carries the answer over to
 * the link that UserShipService.Add created. Acceptance marks the link accepted and sends a notice
 * to the other party, and refusal deletes the link. The handler is attached only when
 * RegisterEventHandler is called, and all other operations and request types are ignored.
 */
using Brivivel.Core.Components.Notices;
using Brivivel.Core.Components.Requests;
using Brivivel.Core.Components.Users;
using Brivivel.Environment;
using Brivivel.Events;
using System;
using System.Linq;

namespace Brivivel.Core.Components.UserShip
{
    public class UserShiprRequestEventModule : IEventModule
    {
        public UserShipService usService { get; set; }
        public NoticeService noticeService { get; set; }

        public void RegisterEventHandler()
        {
            EventBus<RequestEntity>.Instance().After += Request_After;
        }

        private void Request_After(RequestEntity request, CommonEventArgs eventArgs)
        {
            if (eventArgs.EventOperationType == EventOperationType.Instance().Update())
            {
                if (request.Type == RequestType.Instance.UserShipAddSubordinate() || request.Type == RequestType.Instance.UserShipAddSuperior())
                {
                    // The receiver is the one user Add addressed the request to; it is 0 if the
                    // request has no receivers.
                    var userId = request.RequestReceivers.Select(n => n.UserId).FirstOrDefault();

                    if (request.Status == RequestStatus.Accept)
                    {
                        // RelativeObjectId holds the link's Id set by Add, so it must have a value
                        // here.
                        usService.AcceptUserShip(request.RelativeObjectId.Value);

                        var us = usService.Get(request.RelativeObjectId.Value);

                        // When the receiver is the parent, the notice goes to the child and names
                        // the parent; otherwise it goes to the parent and names the child, each
                        // with a link to the recipient's own link page.
                        if (userId == us.ParentUserId)
                        {
                            var url = SiteUrls.Instance().UserShip(us.ChildUserId);
                            var urlClick = string.Format("<a href='javascript:;' data-href='{0}' class='pageslide notice-handle' data-page-width='404'>点击查看</a>", url);
                            var userLink = string.Format("<a href='javascript:;' data-href='{0}' class='pageslide' data-page-width='580'>{1}</a>", SiteUrls.Instance().UserProfile(us.ParentUserId), System.Net.WebUtility.HtmlEncode(UserContext.GetTrueNameByUserId(us.ParentUserId)));
                            var messageBody = string.Format("{0} 已成为了你的汇报对象，{1}。", userLink, urlClick);
                            noticeService.Send(userId, us.ChildUserId, messageBody, url, 404);
                        }
                        else
                        {
                            var url = SiteUrls.Instance().UserShip(us.ParentUserId);
                            var urlClick = string.Format("<a href='javascript:;' data-href='{0}' class='pageslide notice-handle' data-page-width='404'>点击查看</a>", url);
                            var userLink = string.Format("<a href='javascript:;' data-href='{0}' class='pageslide' data-page-width='580'>{1}</a>", SiteUrls.Instance().UserProfile(us.ChildUserId), System.Net.WebUtility.HtmlEncode(UserContext.GetTrueNameByUserId(us.ChildUserId)));
                            var messageBody = string.Format("你已成为了 {0} 的汇报对象，{1}。", userLink, urlClick);
                            noticeService.Send(userId, us.ParentUserId, messageBody, url, 404);
                        }
                    }
                    else if (request.Status == RequestStatus.Refuse)
                    {
                        // Sender and receiver may appear in either role, so the delete matches
                        // both directions.
                        usService.DeleteUserShip(request.UserSender, userId);
                    }

                    // The NHibernate session is closed after any answered invitation of these
                    // types, whatever its status.
                    DIContainer.Resolve<Database.NHibernate.SessionManager>().CloseSession();
                }
            }
        }
    }
}
