/*
 * Implements the iOS token store by forwarding every call to the SqliteHelper cached under the key
 * "IOS", whose rows live in the data source Sqlite_IOS.
 */
namespace Brivivel.DeviceTokeService
{
    public class IOSDeviceTokeService : IDeviceTokeService
    {
        /// <summary>
        /// The helper key also forms the database name, so changing it points to a different store.
        /// </summary>
        private const string helperKey = "IOS";

        public bool AddUserDeviceToken(long userId, string token)
        {
            return SqliteHelper.DefaultHelper(helperKey).AddUserDeviceToken(userId, token);
        }

        public string GetUserToken(long userId)
        {
            return SqliteHelper.DefaultHelper(helperKey).GetUserToken(userId);
        }

        public bool DeleteUserDeviceToken(long userId)
        {
            return SqliteHelper.DefaultHelper(helperKey).DeleteUserDeviceToken(userId);
        }

        public bool UpdateUserDeviceToken(long userId, string token)
        {
            return SqliteHelper.DefaultHelper(helperKey).UpdateUserDeviceToken(userId, token);
        }
    }
}
