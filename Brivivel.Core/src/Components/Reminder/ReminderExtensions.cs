/*
 * Describes a reminder's target. Each method resolves TenantTypeService from the container on
 * every call and passes it the reminder's TenantTypeId and, except for the type name, its
 * ObjectId.
 */
using System;
using Brivivel.Core.TenantTypes;
using Brivivel.Environment;

namespace Brivivel.Core.Components.Reminder
{
    public static class ReminderExtensions
    {
        public static string GetTenantTypeName(this Reminder reminder)
        {
            return DIContainer.Resolve<TenantTypeService>().GetTenantTypeName(reminder.TenantTypeId);
        }

        public static string GetTenantName(this Reminder reminder)
        {
            return DIContainer.Resolve<TenantTypeService>().GetTenantName(reminder.TenantTypeId, reminder.ObjectId);
        }

        public static string GetTenantUrl(this Reminder reminder)
        {
            return DIContainer.Resolve<TenantTypeService>().GetTenantUrl(reminder.TenantTypeId, reminder.ObjectId);
        }

        public static PageTarget GetTenantPageTarget(this Reminder reminder)
        {
            return DIContainer.Resolve<TenantTypeService>().GetTenantPageTarget(reminder.TenantTypeId, reminder.ObjectId);
        }

        public static int GetTenantPageWidth(this Reminder reminder)
        {
            return DIContainer.Resolve<TenantTypeService>().GetTenantPageWidth(reminder.TenantTypeId, reminder.ObjectId);
        }

        public static string GetDescription(this Reminder reminder)
        {
            var service = DIContainer.Resolve<TenantTypeService>();
            string typeName = service.GetTenantTypeName(reminder.TenantTypeId);
            string tenantName = service.GetTenantName(reminder.TenantTypeId, reminder.ObjectId);

            string result = string.Empty;
            // A positive Ahead puts its display text, with 前 replaced by 后, between the tenant
            // name and 开始. When Ahead is zero, the text is only the type name, the tenant name and
            // 开始.
            if ((int)reminder.Ahead > 0)
            {
                string ahead = reminder.Ahead.EnumMetadataDisplay().Replace("前", "后");
                result = string.Format("{0} {1} {2}开始", typeName, tenantName, ahead);
            }
            else
            {
                result = string.Format("{0} {1} 开始", typeName, tenantName);
            }
            return result;
        }


    }
}
