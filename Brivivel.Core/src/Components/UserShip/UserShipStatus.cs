/*
 * Two status values, where NoExamine is an alias equal to Unhandled, 0.
 */
namespace Brivivel.Core.Components.UserShip
{
    public enum UserShipStatus
    {
        Unhandled = 0,

        Accept = 1,

        NoExamine = Unhandled,
    }
}
