/*
 * Routes each user device-token operation to a backend chosen by device type. A new backend object
 * is made on every call. Only DeviceType.IOS maps to a backend; any other type makes the call
 * return false or an empty string.
 */
namespace Brivivel.DeviceTokeService
{
    public static class DeviceTokeService
    {
        #region StaticMethod
        public static bool AddUserDeviceToken(DeviceType type, long userId, string token)
        {
            IDeviceTokeService service = GetDeviceTokeService(type);
            if (service != null)
            {
                // Removing any earlier token first, ignoring the result, lets add act as replace,
                // so the user keeps a single stored token.
                service.DeleteUserDeviceToken(userId);
                return service.AddUserDeviceToken(userId, token);
            }
            return false;
        }

        public static string GetUserDeviceToken(DeviceType type, long userId)
        {
            IDeviceTokeService service = GetDeviceTokeService(type);
            if (service != null)
            {
                return service.GetUserToken(userId);
            }
            // An unsupported type yields an empty string, while a supported type with no stored
            // row yields the backend's result, which is null for the IOS backend.
            return string.Empty;
        }

        public static bool DeleteUserDeviceToken(DeviceType type, long userId)
        {
            IDeviceTokeService service = GetDeviceTokeService(type);
            return service != null && service.DeleteUserDeviceToken(userId);
        }

        public static bool UpdateUserDeviceToken(DeviceType type, long userId, string token)
        {
            IDeviceTokeService service = GetDeviceTokeService(type);
            return service != null && service.UpdateUserDeviceToken(userId, token);
        }
        #endregion
        static IDeviceTokeService GetDeviceTokeService(DeviceType type)
        {
            IDeviceTokeService s = null;
            switch (type)
            {
                case DeviceType.IOS:
                    s = new IOSDeviceTokeService();
                    break;
                default:
                    break;
            }
            return s;
        }
    }
}
