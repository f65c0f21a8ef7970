/*
 * Declares the link between items and categories, cleared or read from either side; item ids are
 * paired with a tenant type id, category ids are not.
 */
using Brivivel.Core.Components.Categories;
using Brivivel.Database.Repositories;
using System.Collections.Generic;
namespace Brivivel.Core.Components.Categories.Repositories
{
    public interface IItemInCategoryRepository : IRepository<ItemInCategory>
    {
        void ClearItemsFromCategory(long categoryId);

        void ClearCategoriesFromItem(long itemId, string tenantTypeId);

        IEnumerable<long> GetItemsOfCategory(long categoryId);

        IEnumerable<long> GetCategoryIdsOfItem(long itemId, string tenantTypeId);
    }
}
