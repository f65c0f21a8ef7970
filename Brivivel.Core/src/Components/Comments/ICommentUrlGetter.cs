/*
 * Per tenant type, builds a comment's detail URL and resolves the object a comment belongs to.
 */
namespace Brivivel.Core.Components.Comments
{
    public interface ICommentUrlGetter
    {
        string TenantTypeId { get; }

        string GetCommentDetailUrl(long commentedObjectId, long id, long? userId = null);

        CommentedObject GetCommentedObject(long commentedObjectId);
    }
}
