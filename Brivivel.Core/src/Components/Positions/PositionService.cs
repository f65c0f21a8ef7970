/*
 * Service for positions that forwards lookups, listing, creation and updates to the injected
 * repository, and on deletion first uses the injected user service to detach users; both
 * properties must be set before any method is used.
 */
namespace Brivivel.Core.Components.Positions
{
    #region using

    using System.Collections.Generic;
    using Brivivel.Core.Components.Positions.Repositories;
    using Brivivel.Core.Components.Users;

    #endregion

    public class PositionService
    {
        public IPositionRepository positionRepository { get; set; }
        public UserService userService { get; set; }
        public Position Get(long positionId)
        {
            return positionRepository.Get(positionId);
        }

        public Position Get(string positionName)
        {
            return positionRepository.GetByName(positionName);
        }

        /// <summary>
        /// A missing position gives an empty string, never null.
        /// </summary>
        public string GetName(long positionId)
        {
            var position = Get(positionId);
            if (position == null)
            {
                return string.Empty;
            }
            return position.Name;
        }
        public IEnumerable<Position> GetAll()
        {
            return positionRepository.GetAll();
        }

        public bool Create(Position position)
        {
            // Insert returns an object, so if it is not a boxed long the cast yields null and
            // Create reports false, just as it does for an id of zero or less.
            var newPositionId = positionRepository.Insert(position) as long?;
            return newPositionId.HasValue && newPositionId.Value > 0;
        }

        public void Update(Position position)
        {
            positionRepository.Update(position);
        }
        /// <summary>
        /// 删除指定Id的职位对象（删除前该职位下的用户职位设置为空）
        /// </summary>
        public bool Delete(long positionId)
        {
            IEnumerable<User> allUsers = userService.GetUsersByPositionId(positionId);
            foreach (var user in allUsers)
            {
                user.PositionId = null;
                userService.Update(user);
            }
            // True only when the repository reports a deleted row; an unknown id makes it return
            // 0.
            return positionRepository.DeleteByEntityId(positionId) > 0;
        }
    }
}
