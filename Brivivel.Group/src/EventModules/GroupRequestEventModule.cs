/*
 * Turns decisions on join-group requests into membership changes. After a request entity changes,
 * Request_After ignores requests of any other type. For updates whose status is Accept or Refuse,
 * it calls AllowApply or RefuseApply on groupService with the sender and the related object id.
 * Creation, deletion and other statuses cause no membership change.
 */
using Brivivel.Core.Components.Requests;
using Brivivel.Events;
using Brivivel.Group.Extensions;
using Brivivel.Group.Services;

namespace Brivivel.Group.EventModules
{
    /// <summary>
    /// 请求的事件模块
    /// </summary>
    public class GroupRequestEventModule : IEventModule
    {
        /// <summary>
        /// 小组服务
        /// </summary>
        public GroupService groupService { get; set; }

        /// <summary>
        /// 将事件模块包含的功能注册到事件处理器上
        /// </summary>
        public void RegisterEventHandler()
        {
            EventBus<RequestEntity>.Instance().After += Request_After;
        }

        /// <summary>
        /// 请求更改后的处理事件
        /// </summary>
        /// <param name="request">更改后的请求对象</param>
        /// <param name="eventArgs">事件参数</param>
        private void Request_After(RequestEntity request, CommonEventArgs eventArgs)
        {
            //请求类型不一样的不处理
            if (!request.Type.Equals(RequestTypeExtention.ApplyJoinGroup(RequestType.Instance)))
            {
                return;
            }

            //申请加入小组对象的更改

            //更改请求
            if (eventArgs.EventOperationType == EventOperationType.Instance().Update())
            {
                //请求被批准后，用户加入请求的小组
                if (request.Status == RequestStatus.Accept)
                {
                    // RelativeObjectId is nullable, and .Value throws InvalidOperationException
                    // when it is empty, so accepted or refused join requests must carry it.
                    groupService.AllowApply(request.UserSender, request.RelativeObjectId.Value);
                    return;
                }

                //请求被拒绝后，将请求中的用户拒绝加入小组
                if (request.Status == RequestStatus.Refuse)
                {
                    groupService.RefuseApply(request.UserSender, request.RelativeObjectId.Value);
                }
            }
        }
    }
}
