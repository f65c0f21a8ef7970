/*
 * Reacts to user lifecycle events on the User event bus. When a user is created, it creates a
 * category for that user tagged with the follow tenant type; when a user is deleted, it removes
 * that user's category data through CategoryService. RegisterEventHandler must run before these
 * events fire.
 */
using Brivivel.Core.Components.Categories;
using Brivivel.Core.Components.Following;
using Brivivel.Core.TenantTypes;
using Brivivel.Events;

namespace Brivivel.Core.Components.Users.EventModules
{
    /// <summary>
    /// 用户对分类的事件模块
    /// </summary>
    public class UserCategoryEventModule : IEventModule
    {
        public CategoryService categoryService { get; set; }

        /// <summary>
        /// 将事件处理程序注册到事件核心类中
        /// </summary>
        public void RegisterEventHandler()
        {
            (EventBus<User>.Instance()).After += User_After;
        }

        /// <summary>
        /// 创建和删除用户成功之后
        /// </summary>
        /// <param name="user"></param>
        /// <param name="eventArgs"></param>
        private void User_After(User user, CommonEventArgs eventArgs)
        {
            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {
                // Name and description share the same text, and UserId ties the category to the
                // new user.
                var cate = new Category
                               {
                                   Description = "常用联系人",
                                   Name = "常用联系人",
                                   UserId = user.UserId,
                                   TenantTypeId = TenantTypeIds.Instance().Follow()
                               };

                categoryService.Create(cate);

            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                // Other operation types, such as updates, fall through and leave categories
                // untouched.
                categoryService.DeleteUserData(user.UserId);
            }

        }
    }
}
