/*
 * Adds lookup of one Position by name to the generic repository.
 */
using Brivivel.Database.Repositories;

namespace Brivivel.Core.Components.Positions.Repositories
{
    public interface IPositionRepository : IRepository<Position>
    {
        Position GetByName(string positionName);
    }
}
