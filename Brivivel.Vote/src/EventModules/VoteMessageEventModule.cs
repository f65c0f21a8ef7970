/*
 * Sends in-site notices to users mentioned in the description of a newly created vote.
 * RegisterEventHandler has to run once to subscribe Vote_After to the VoteEntity event bus. After
 * that, each after-operation event on a vote reaches the handler, which acts only on creation.
 * Both services are used without null checks, so they must be assigned before the first event
 * fires.
 */
using Brivivel.Events;
using System;
using Brivivel.Vote.Models;
using Brivivel.Core.Components.Notices;
using Brivivel.Core.Data;
using Brivivel.Core.Components.Users;
using Brivivel.Core;
using Brivivel.Environment;
using Brivivel.Vote.Services;
using System.Collections.Generic;
using Brivivel.Vote.Extensions;
using System.ComponentModel;
using System.Web;


namespace Brivivel.Vote.EventModules
{
    public class VoteMessageEventModule : IEventModule
    {
        public NoticeService noticeService { get; set; }
        public AtUserBodyProcessor bodyProcessor { get; set; }

        public void RegisterEventHandler()
        {
            EventBus<VoteEntity>.Instance().After += Vote_After;
	     }

        private void Vote_After(VoteEntity vote, CommonEventArgs eventArgs)
        {
            // Updates and deletions of a vote fall through without sending any notice.
            if (eventArgs.EventOperationType.Equals(EventOperationType.Instance().Create()))
            {
                List<long> atIds = new List<long>();
                List<long> noticeIds = new List<long>();
                // atIds receives the user ids mentioned in the description, and these are the
                // recipients passed to BatchSend.
                bodyProcessor.GetAtIds(vote.Description, out atIds, out noticeIds);

                string voteUrl = SiteUrls.Instance().VoteDetail(vote.Id);
                // Title and URL are HTML-encoded because they go into notice markup. The anchor
                // opens the vote in a 580-pixel side page, and the same width is passed to
                // BatchSend.
                string voteLink = string.Format(@"<a class='pageslide notice-handle' href='javascript:;' data-href='{0}' data-page-width='580'>{1}</a>", HttpUtility.HtmlAttributeEncode(voteUrl), HttpUtility.HtmlEncode(vote.Title));
                // The notice says the author, shown by real name, mentioned the reader in a vote,
                // followed by the link.
                string noticeContent = string.Format("{0} 在投票中@了你，{1}。", HttpUtility.HtmlEncode(UserContext.GetTrueNameByUserId(vote.UserId)), voteLink);  
                noticeService.BatchSend(vote.UserId, atIds, noticeContent, voteUrl,580);
            }
        }
    }
}
