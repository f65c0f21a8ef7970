/*
 * An empty SignalR hub whose context MessageCenterMessenger uses to push message-center events;
 * [Authorize] admits only authenticated connections.
 */
using Brivivel.Core.Components.Notices;
using Brivivel.Core.Components.Reminder;
using Brivivel.Core.Components.Requests;
using Brivivel.Core.Components.Users;
using Brivivel.Logging;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Hubs;
using System.Collections.Concurrent;
using System.Web;

namespace Brivivel.Core.Hubs
{
    [Authorize]
    public class MessageCenterHub : Hub
    {
        public MessageCenterHub()
        {
        }
    }
}
