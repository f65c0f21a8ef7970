/*
 * Declares a category tree store: moving a node under a new parent, listing a tenant type's and
 * user's categories or roots, and walking to ancestors or children.
 */
using Brivivel.Database.Repositories;
using System.Collections.Generic;
namespace Brivivel.Core.Components.Categories.Repositories
{
    public interface ICategoryRepository : IRepository<Category>
    {
        void Move(long categoryId, long parentCategoryId);

        IEnumerable<Category> GetCategories(string tenantTypeId, long userId);

        IEnumerable<Category> GetAncestorCategories(long categoryId);

        IEnumerable<Category> GetChildCategories(long parentId, bool includeDescendant);

        IEnumerable<Category> GetRootCategories(string tenantTypeId, long userId);
    }
}
