/*
 * Flattens a schedule entity into a calendar-ready view model. Times become local-time strings,
 * the all-day flag comes from the duration, and the person in charge is resolved to a display name
 * and an avatar URL.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Users;

namespace Brivivel.Schedule.Models
{
    public class ScheduleDTO
    {
        public long id { get; set; }
        public string title { get; set; }
        public string start { get; set; }
        public string end { get; set; }
        public bool allDay { get; set; }
        public bool isPrivate { get; set; }
        public long userId { get; set; }
        public string userTrueName { get; set; }
        public string userAvatarSrc { get; set; }

        public ScheduleDTO()
        {
        }

        public ScheduleDTO(ScheduleEntity schedule)
        {
            this.id = schedule.Id;
            this.title = schedule.Name;
            // Converted with ToLocalTime and formatted to minute precision, so seconds are
            // dropped.
            this.start = schedule.DateTimeStart.ToLocalTime().ToString("yyyy-MM-dd HH:mm");
            this.end = schedule.DateTimeEnd.ToLocalTime().ToString("yyyy-MM-dd HH:mm");
            // Derived from the duration, not from the entity's IsAllday flag. For example, 09:00
            // to 09:00 the next day is 24 hours, so it is true, while 23 hours gives false.
            this.allDay = (schedule.DateTimeEnd - schedule.DateTimeStart).TotalHours >= 24;
            this.isPrivate = schedule.IsPrivate;
            // Holds the person in charge, not the creator, and must be set before the avatar URL
            // below reads it.
            this.userId = schedule.UserInCharge;
            this.userTrueName = UserContext.GetTrueNameByUserId(schedule.UserInCharge);
            this.userAvatarSrc = SiteUrls.Instance().UserAvatar(this.userId, AvatarSizeType.Size30);

        }
    }
}
