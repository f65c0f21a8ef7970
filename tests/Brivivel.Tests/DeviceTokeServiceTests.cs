/*
 * Runs one iOS token for a fixed user id through add, read, update and delete. It checks each
 * call's boolean result and the value read back after it.
 */
using Brivivel.DeviceTokeService;
using Xunit;

namespace Brivivel.Tests
{
    public class DeviceTokeServiceTests
    {
        [Fact]
        public void AddsReadsUpdatesAndDeletesAnIosToken()
        {
            const long userId = 4242;
            // This delete's result is ignored. Its only job is to start the run with no token for
            // this user, whatever an earlier run left.
            DeviceTokeService.DeviceTokeService.DeleteUserDeviceToken(DeviceType.IOS, userId);

            Assert.True(DeviceTokeService.DeviceTokeService.AddUserDeviceToken(DeviceType.IOS, userId, "token-a"));
            Assert.Equal("token-a", DeviceTokeService.DeviceTokeService.GetUserDeviceToken(DeviceType.IOS, userId));

            Assert.True(DeviceTokeService.DeviceTokeService.UpdateUserDeviceToken(DeviceType.IOS, userId, "token-b"));
            Assert.Equal("token-b", DeviceTokeService.DeviceTokeService.GetUserDeviceToken(DeviceType.IOS, userId));

            Assert.True(DeviceTokeService.DeviceTokeService.DeleteUserDeviceToken(DeviceType.IOS, userId));
            Assert.Null(DeviceTokeService.DeviceTokeService.GetUserDeviceToken(DeviceType.IOS, userId));
            // Once the token is deleted, an update is expected to return false rather than
            // succeed.
            Assert.False(DeviceTokeService.DeviceTokeService.UpdateUserDeviceToken(DeviceType.IOS, userId, "token-c"));
        }
    }
}
