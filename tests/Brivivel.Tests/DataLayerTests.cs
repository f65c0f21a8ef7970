/*
 * Tests Core's permission, tag, attitude and user services straight against the database. Each
 * test resolves its service from DIContainer, writes rows under a number taken from the clock or a
 * unique name, and reads them back through the same service. The data from one run is not removed,
 * so keys drawn fresh on each run keep its assertions apart from rows that earlier runs left
 * behind.
 */
using System;
using System.Linq;
using Brivivel.Core.Components.Attitudes;
using Brivivel.Core.Components.Permissions;
using Brivivel.Core.Components.Permissions.Models;
using Brivivel.Core.Components.Tags;
using Brivivel.Core.Components.Users;
using Brivivel.Environment;
using Xunit;

namespace Brivivel.Tests
{
    /// <summary>
    /// The given SQL Server forms of Core's repositories, run by the data layer against MariaDB.
    /// </summary>
    [Collection("Core")]
    public class DataLayerTests
    {
        /// <summary>
        /// Ticks modulo one billion always fall in 0..999,999,999. For example, ticks ending in
        /// ...001234567 give 1234567. Two calls within the same tick give the same value.
        /// </summary>
        private static long NewId()
        {
            return DateTime.Now.Ticks % 1000000000;
        }

        [Fact]
        public void ARolesPermissionsAreReplacedAndTheOldRowsGo()
        {
            var permissionService = DIContainer.Resolve<PermissionService>();
            long referenceId = NewId();
            // The second call passes only Wiki_Delete for the same reference and "KB". The
            // assertion expects Wiki_Create and Wiki_Edit to be gone, so an update must replace
            // the whole set rather than add to it.
            permissionService.UpdatePermissionInRole(referenceId, "KB", new[] { new PermissionInRole { PermissionItemKey = "Wiki_Create", RoleName = "Administrator" }, new PermissionInRole { PermissionItemKey = "Wiki_Edit", RoleName = "Administrator" } });
            permissionService.UpdatePermissionInRole(referenceId, "KB", new[] { new PermissionInRole { PermissionItemKey = "Wiki_Delete", RoleName = "Administrator" } });

            Assert.Equal(new[] { "Wiki_Delete" }, permissionService.GetPermissionInRoles(referenceId, "KB").Select(p => p.PermissionItemKey).ToArray());
        }

        [Fact]
        public void ATagAddedToAnItemTwiceStandsOnce()
        {
            var tagService = DIContainer.Resolve<TagService>();
            long referenceId = NewId();
            string tagName = CoreFixture.Unique("标签");
            // The same tag goes on the same item twice. Only one reference may come back.
            tagService.AddTagReference(referenceId, "Knowledge", tagName, 1);
            tagService.AddTagReference(referenceId, "Knowledge", tagName, 1);

            var references = tagService.GetTagReferences(referenceId, "Knowledge").ToList();
            Assert.Single(references);
            Assert.Equal(tagName, references[0].TagName);
        }

        [Fact]
        public void AnAttitudeIsRecordedOncePerItem()
        {
            var attitudeService = DIContainer.Resolve<AttitudeService>();
            long objectId = NewId();
            // Users 1 and 2 support and user 3 opposes the same object. Each user's attitude
            // counts once, which gives two supports and one opposition.
            attitudeService.Support(1, objectId, "Knowledge");
            attitudeService.Support(2, objectId, "Knowledge");
            attitudeService.Oppose(3, objectId, "Knowledge");

            var attitude = attitudeService.GetAttitude(objectId, "Knowledge");
            Assert.Equal(2, attitude.SupportCount);
            Assert.Equal(1, attitude.OpposeCount);
        }

        [Fact]
        public void TheUsersWhoseBirthdayComesWithinAWeekAreListed()
        {
            var userService = DIContainer.Resolve<UserService>();
            // Builds a user with a unique name whose birthday falls the given number of days from
            // today, thirty years back. Only the month and day can then decide whether the user is
            // listed.
            Func<int, User> create = days =>
            {
                string userName = CoreFixture.Unique("birthday");
                return userService.Create(new User { UserName = userName, Password = "Secret@1", TrueName = "生日", Email = userName + "@example.test", Birthday = DateTime.Today.AddDays(days).AddYears(-30) }, 1);
            };
            // Plus three days lies inside the coming week. Minus three is already past, and plus
            // twenty-one is beyond the week. Only the first user may appear in the list.
            User inThreeDays = create(3), threeDaysAgo = create(-3), inThreeWeeks = create(21);

            var listed = userService.GetUsersByBirthday().Select(u => u.UserId).ToList();
            Assert.Contains(inThreeDays.UserId, listed);
            Assert.DoesNotContain(threeDaysAgo.UserId, listed);
            Assert.DoesNotContain(inThreeWeeks.UserId, listed);
        }
    }
}
