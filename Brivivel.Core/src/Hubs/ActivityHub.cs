using Microsoft.AspNet.SignalR;

namespace Brivivel.Core.Hubs
{
    /// <summary>
    /// Hub that browsers join to hear of new activities; it has no server methods and is only the
    /// target of ActivityMessenger's pushes. Only signed-in connections may join, so Clients.User
    /// can address a user by name.
    /// </summary>
    [Authorize]
    public class ActivityHub : Hub
    {
    }
}
