namespace Brivivel.Microblog.Models
{
    /// <summary>
    /// Member order fixes the values 0 to 3. Reordering changes the meaning of any stored
    /// number.
    /// </summary>
    public enum ShareRange
    {
        Followers,
        AtUsers,
        AllUsers,
        Private
    }
}
