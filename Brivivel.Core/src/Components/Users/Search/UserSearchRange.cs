namespace Brivivel.Core.Components.Users.Search
{
    /// <summary>
    /// The values are fixed integers from 0 to 5 that name the field a user search covers.
    /// </summary>
    public enum UserSearchRange
    {
        Name = 0,
        Home = 1,
        School = 2,
        Tag = 3,
        All = 4,
        WorkmateRecently = 5
    }
}
