namespace Brivivel.DeviceTokeService
{
    /// <summary>
    /// Each value selects its own helper key and so its own database file.
    /// </summary>
    public enum DeviceType
    {
        IOS
    }

    public interface IDeviceTokeService
    {
        bool AddTokeService(long userId, string token);
        string GetUserToken(long userId);
        bool DelegateUserDeviceToken(long userId);
        bool UpdateUserDeviceToken(long userId, string token);
    }
}
