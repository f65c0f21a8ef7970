/*
 * Adds task permission checks to Authorizer as extension methods; each returns whether a user may
 * act on a task. The rules rest on the task's creator, person in charge, membership, owner team
 * and privacy flag. Administrators are let in only for delete and view. The overloads that take an
 * id load the task through a TaskService resolved from DIContainer and pass it to the overload
 * that takes the entity.
 */
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Environment;
using Brivivel.Task.Models;
using Brivivel.Task.Services;

namespace Brivivel.Task.Extensions
{
    public static class AuthorizerExtensions
    {
        /// <summary>
        /// Tasks with the User tenant type may always be created. For any other tenant, the user
        /// must be a team member of ownerId. The authorizer itself is not consulted.
        /// </summary>
        public static bool Task_Create(this Authorizer authorizer, long ownerId, string tenantTypeId, long userId)
        {
            if(tenantTypeId != Core.Components.Users.TenantTypeIdsExtensions.User(Core.TenantTypes.TenantTypeIds.Instance()) && !DIContainer.Resolve<UserService>().IsTeamMember(userId, ownerId))
            {
                return false;
            }
            return true;
        }

        public static bool Task_Delete(this Authorizer authorizer, long taskId, long userId)
        {
            var task = DIContainer.Resolve<TaskService>().Get(taskId);
            return authorizer.Task_Delete(task, userId);
        }

        public static bool Task_Delete(this Authorizer authorizer, TaskEntity task, long userId)
        {
            //任务的创建者具有删除权限
            if(userId == task.UserCreated) { return true; }
            //具有后台管理员权限的用户可以删除
            if(authorizer.IsAdministrator(userId)) { return true; }
            return false;
        }

        /// <summary>
        /// Only the creator may finish; unlike update, the person in charge may not.
        /// </summary>
        public static bool Task_Finish(this Authorizer authorizer, TaskEntity task, long userId)
        {
            if(userId == task.UserCreated) { return true; }
            return false;
        }

        public static bool Task_Start(this Authorizer authorizer, TaskEntity task, long userId)
        {
            if(userId == task.UserCreated) { return true; }
            return false;
        }

        public static bool Task_Update(this Authorizer authorizer, long taskId, long userId)
        {
            var taskService = DIContainer.Resolve<TaskService>();
            var task = taskService.Get(taskId);
            return authorizer.Task_Update(task, userId);
        }

        /// <summary>
        /// The person in charge is checked first, then the creator; either is enough.
        /// </summary>
        public static bool Task_Update(this Authorizer authorizer, TaskEntity task, long userId)
        {
            //负责人具有更新权限
            if(userId == task.UserIncharge) { return true; }
            //创建者具有更新权限
            if (userId == task.UserCreated) { return true; }
            return false;
        }

        /// <summary>
        /// Only the creator may hand the task to a new person in charge.
        /// </summary>
        public static bool Task_ChangeManager(this Authorizer authorizer, TaskEntity task, long userId)
        {
            //创建者具有更改负责人的权限
            if(userId == task.UserCreated) { return true; }
            return false;
        }

        /// <summary>
        /// Members may always view. For a non-User tenant, members of the owning team may view. A
        /// User-tenant task is open to anyone unless IsPrivate is set. Administrators are checked
        /// last. Example: a private personal task is visible only to its members and to
        /// administrators.
        /// </summary>
        public static bool Task_View(this Authorizer authorizer, TaskEntity task, long userId)
        {
            var taskService = DIContainer.Resolve<TaskService>();
            var userService = DIContainer.Resolve<UserService>();
            if(taskService.IsMember(userId, task.Id))
            {
                return true;
            }
            if(task.TenantTypeId != Core.Components.Users.TenantTypeIdsExtensions.User(Core.TenantTypes.TenantTypeIds.Instance()))
            {
                if(userService.IsTeamMember(userId, task.OwnerId))
                {
                    return true;
                }
            }
            else if(!task.IsPrivate) { return true; }
            //具有后台管理权限的用户可以查看
            if(authorizer.IsAdministrator(userId)) { return true; }
            return false;
        }

        /// <summary>
        /// Only members may comment; the creator and administrators get no separate allowance here.
        /// </summary>
        public static bool Task_Comment(this Authorizer authorizer, TaskEntity task, long userId)
        {
            var taskService = DIContainer.Resolve<TaskService>();
            if(taskService.IsMember(userId, task.Id))
            {
                return true;
            }
            return false;
        }
    }
}
