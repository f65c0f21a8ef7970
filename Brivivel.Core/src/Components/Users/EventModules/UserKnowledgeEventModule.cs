/*
 * Subscribes a handler to the After event of the User event bus when RegisterEventHandler runs,
 * and exposes a settable KnowledgeService property.
 */
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.Organizations;
using Brivivel.Events;

namespace Brivivel.Core.Components.Users.EventModules
{
    /// <summary>
    /// 用户对知识库的事件模块
    /// </summary>
    public class UserKnowledgeEventModule : IEventModule
    {
        /// <summary>
        /// Assigned from outside the class; nothing here sets it.
        /// </summary>
        public KnowledgeService knowledgeService { get; set; }

        /// <summary>
        /// 将事件处理程序注册到事件核心类中
        /// </summary>
        public void RegisterEventHandler()
        {
            (EventBus<User>.Instance()).After += User_After;
        }


        /// <summary>
        /// 用户事件之后
        /// </summary>
        /// <param name="user"></param>
        /// <param name="eventArgs"></param>
        private void User_After(User user, CommonEventArgs eventArgs)
        {
        }
    }
}
