/*
 * Keeps the user search index in step with user and tag events. Created users are inserted.
 * Updated users are updated in the index, or deleted from it once their organization is the one
 * returned by GetLeavedId. A tag reference on a user re-indexes that user. The searcher is lazy,
 * so it is only built when the first event needs it.
 */
using System;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Tags;
using Brivivel.Core.Components.Users.Search;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;

namespace Brivivel.Core.Components.Users.EventModules
{
    /// <summary>
    /// 用户对索引的事件模块
    /// </summary>
    public class UserIndexEventModule : IEventModule
    {
        public UserService userService { get; set; }
        public OrganizationService orgService { get; set; }

        /// <summary>
        /// 用户搜索器
        /// </summary>
        public Lazy<UserSearcher> userSearcher { get; set; }


        /// <summary>
        /// 将事件处理程序注册到事件核心类中
        /// </summary>
        public void RegisterEventHandler()
        {
            (EventBus<User>.Instance()).After += User_After;
            (EventBus<TagReference>.Instance()).After += TagReference_After;
        }

        /// <summary>
        /// 创建和更新用户成功之后
        /// </summary>
        /// <param name="user"></param>
        /// <param name="eventArgs"></param>
        private void User_After(User user, CommonEventArgs eventArgs)
        {
            // A null user is ignored before any index work.
            if(user==null)
            {
                return;
            }
            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {
                userSearcher.Value.Insert(user);
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Update())
            {
                // A user now in this organization is removed from the index instead of having
                // their entry updated.
                if (user.GetOrganization().Id == orgService.GetLeavedId())
                {
                    userSearcher.Value.Delete(user.UserId);
                    
                }
                else
                {
                    userSearcher.Value.Update(user);
                }
                

            }
        }


        private void TagReference_After(TagReference tr, CommonEventArgs eventArgs)
        {
            // Tag references for any other tenant type are ignored; only references on users
            // affect this index.
            if(tr.ReferenceTenantTypeId != TenantTypeIds.Instance().User())
            {
                return;
            }

            // The user is reloaded by ReferenceId so the index entry is rebuilt from the stored
            // record.
            var user = userService.GetUser(tr.ReferenceId);

            userSearcher.Value.Update(user);
        }
    }
}
