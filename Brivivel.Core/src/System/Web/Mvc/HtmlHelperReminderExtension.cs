/*
 * Renders the Reminder editor template for an item on behalf of the current user, passing the
 * item, date and period to it through ViewData. It renders nothing when a repeating reminder is
 * already due.
 */
using System.Web.Mvc.Html;

namespace System.Web.Mvc
{
    public static class HtmlHelperReminderExtension
    {
        public static MvcHtmlString Reminder(this HtmlHelper helper, long tenantId,
            string tenantTypeId, DateTime dateTime,
            Brivivel.Core.Components.Reminder.ReminderPeriod period=Brivivel.Core.Components.Reminder.ReminderPeriod.None)
        {
            // Needs a signed-in user; a null CurrentUser throws when its UserId is read below.
            var currentUser = Brivivel.Core.Components.Users.UserContext.CurrentUser;

            var reminderService = Brivivel.Environment.DIContainer.Resolve<Brivivel.Core.Components.Reminder.ReminderService>();

            var reminder = reminderService.Get(currentUser.UserId, tenantId, tenantTypeId);

            if (reminder == null || reminder.Id <= 0)
            {
                // Without a saved reminder, the passed dateTime is compared with local time; a
                // saved reminder's DateRemind is compared with UTC below.
                if(period > Brivivel.Core.Components.Reminder.ReminderPeriod.None && dateTime<=DateTime.Now)
                {
                    return MvcHtmlString.Empty;
                }

                helper.ViewData.Add("reminderType", Brivivel.Core.Components.Reminder.ReminderType.None);
            }
            else
            {
                if (reminder.Period > Brivivel.Core.Components.Reminder.ReminderPeriod.None && reminder.DateRemind <= DateTime.UtcNow)
                {
                    return MvcHtmlString.Empty;
                }

                helper.ViewData.Add("reminderType", reminder.Ahead);
            }

            // ViewData.Add throws if a key is already present, so the view must not hold these
            // keys beforehand.
            helper.ViewData.Add("tenantId", tenantId);
            helper.ViewData.Add("tenantTypeId", tenantTypeId);
            helper.ViewData.Add("dateTime", dateTime);
            helper.ViewData.Add("period", period);

            return helper.EditorForModel("Reminder");
        }
    }
}
