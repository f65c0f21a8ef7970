namespace Brivivel.Database.Entities
{
    /// <summary>
    /// An entity that a repository keeps: EntityId is the value of its primary key.
    /// </summary>
    public interface IEntity
    {
        object EntityId { get; }
    }
}
