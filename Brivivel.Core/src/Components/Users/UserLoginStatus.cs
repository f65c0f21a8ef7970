/*
 * Login outcomes are 0, 1, 3 and 100, and aliases share values, so LockedOut equals IsBanned.
 */
namespace Brivivel.Core.Components.Users
{
    public enum UserLoginStatus
    {
        Success,

        InvalidCredentials,

        Banned = 3,

        UnknownError = 100,

        OK = Success,

        PasswordError = InvalidCredentials,

        IsBanned = Banned,

        LockedOut = Banned
    }
}
