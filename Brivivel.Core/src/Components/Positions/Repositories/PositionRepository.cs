/*
 * Position repository that clears each user's PositionId before a position row is removed, and
 * looks positions up by name.
 */
namespace Brivivel.Core.Components.Positions.Repositories
{
    using Brivivel.Core.Components.Users.Repositories;
    using Brivivel.Database.PetaPoco;
    using Brivivel.Database.Repositories;

    public class PositionRepository : Repository<Position>, IPositionRepository
    {
        public UserRepository userRepository { get; set; }
        /// <summary>
        /// Users with this PositionId are fetched from the users table, set to null and saved
        /// through userRepository one by one before the base delete runs.
        /// </summary>
        public override int Delete(Position entity)
        {
            var sql = Sql.Builder.Select("*").From("users");
            sql.Where("PositionId = @0", entity.Id);
            var userLst = CreateDAO().Fetch<Users.User>(sql);
            foreach (Users.User user in userLst)
            {
                user.PositionId = null;
                userRepository.Update(user);
            }
            return base.Delete(entity);
        }
        public override int DeleteByEntityId(object entityId)
        {
            // Loading the entity first routes deletion by id through the user-clearing override;
            // an unknown id returns 0.
            var position = Get(entityId);
            if (position == null)
            {
                return 0;
            }
            return Delete(position);
        }

        /// <summary>
        /// First row whose Name matches, or null when none does.
        /// </summary>
        public Position GetByName(string positionName)
        {
            var sql = Sql.Builder.Select("*").From("Position");
            sql.Where("Name = @0", positionName);
            return CreateDAO().FirstOrDefault<Position>(sql);
        }

    }
}
