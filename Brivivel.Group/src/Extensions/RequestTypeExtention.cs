using Brivivel.Core.Components.Requests;

namespace Brivivel.Group.Extensions
{
    /// <summary>
    /// The request type of an application to join a group; the request event module compares
    /// RequestEntity.Type against this string.
    /// </summary>
    public static class RequestTypeExtention
    {
        public static string ApplyJoinGroup(this RequestType requestType)
        {
            return "ApplyJoinGroup";
        }
    }
}
