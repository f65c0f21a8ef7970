/*
 * Five avatar sizes run 0 to 4, and the other names alias them; for example, Size30 equals Small,
 * 3.
 */
namespace Brivivel.Core.Components.Users
{
    public enum AvatarSizeType
    {
        Large = 0,

        Big = 1,

        Medium = 2,

        Small = 3,

        Mini = 4,

        Middle = Medium,

        Mid = Medium,

        normal = Medium,

        xl = Large,

        Size30 = Small,
    }
}
