namespace Brivivel.Search
{
    /// <summary>
    /// The orders that lists and searches of the modules ask for; each service or repository
    /// reads the members that it knows and falls back to its own default for the others.
    /// </summary>
    public enum OrderBy
    {
        Default = 0,
        Ascending,
        AsceToDate,
        ByCommentNumDesc,
        ByDateModifiedDesc,
        ByHitCountDesc,
        ByName,
        CommentDateDescending,
        CreatedDateDescending,
        DESC,
        Desc,
        DateCreateAsc,
        DateCreateDesc,
        DateCreated,
        DateCreatedDesc,
        DateCreated_Desc,
        dateCreated_desc,
        DateModified,
        DateModifiedDesc,
        DateModified_Desc,
        IdAsc,
        IdDesc,
        LastModifyTime,
        Latest,
        Recent,
        Recommended,
        UserModifiedAsc,
        UserModifiedDesc
    }
}
