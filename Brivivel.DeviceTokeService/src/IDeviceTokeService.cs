/*
 * Declares the device types and the per-type token store contract: add, read, delete and update,
 * keyed by user id.
 */
namespace Brivivel.DeviceTokeService
{
    public enum DeviceType
    {
        IOS
    }

    public interface IDeviceTokeService
    {
        bool AddUserDeviceToken(long userId, string token);
        string GetUserToken(long userId);
        bool DeleteUserDeviceToken(long userId);
        bool UpdateUserDeviceToken(long userId, string token);
    }
}
