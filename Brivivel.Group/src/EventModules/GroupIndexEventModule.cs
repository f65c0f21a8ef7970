/*
 * Keeps the group search index in step with group changes. Once RegisterEventHandler has attached
 * Group_After to the GroupEntity event bus, each create, update or delete event becomes the
 * matching insert, update or delete on the searcher. Events raised before registration are not
 * indexed.
 */
using System;
using Brivivel.Events;
using Brivivel.Group.Models;
using Brivivel.Group.Search;
using Brivivel.Group.Services;

namespace Brivivel.Group.EventModules
{
    /// <summary>
    /// 小组的搜索索引的事件模块
    /// </summary>
    public class GroupIndexEventModule : IEventModule
    {
        /// <summary>
        /// 小组的搜索索引
        /// </summary>
        public Lazy<GroupSearcher> groupSearcher { get; set; }
        /// <summary>
        /// 小组服务接口
        /// </summary>
        public GroupService groupService { get; set; }

        /// <summary>
        /// 将事件模块包含的功能注册到事件处理器上
        /// </summary>
        public void RegisterEventHandler()
        {
            //小组更改后的处理事件
            EventBus<GroupEntity>.Instance().After += Group_After;
        }

        /// <summary>
        /// 小组更改后的处理事件
        /// </summary>
        /// <param name="group">更改后的小组对象</param>
        /// <param name="eventArgs">事件的参数</param>
        private void Group_After(GroupEntity group, CommonEventArgs eventArgs)
        {
            //创建
            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {
                // groupSearcher is Lazy, so the searcher is built only when the first create,
                // update or delete event reaches it.
                groupSearcher.Value.Insert(group);
                return;
            }

            //修改
            if (eventArgs.EventOperationType == EventOperationType.Instance().Update())
            {
                groupSearcher.Value.Update(group);
                return;
            }

            //删除
            if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                // Deletion needs only the id. Operation types other than these three leave the
                // index unchanged.
                groupSearcher.Value.Delete(group.Id);
                return;
            }
        }
    }
}
