/*
 * Declares knowledge base membership with two roles, managers and experts, each added, removed and
 * listed per knowledge base id; GetExpertsOfTag returns User objects by tag name, not member
 * records.
 */
using System.Collections.Generic;
using Brivivel.Database.Repositories;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Components.Users;
namespace Brivivel.Core.Components.KnowledgeManagement.Repositories
{
    public interface IKnowledgeBaseMemberRepository : IRepository<KnowledgeBaseMember>
	{
        void AddManager(long kbId, long userId);

        void RemoveManager(long kbId, long userId);

        void AddExpert(long kbId, long userId);

        void RemoveExpert(long kbId, long userId);

        IEnumerable<KnowledgeBaseMember> GetManagers(long kbId);

        IEnumerable<KnowledgeBaseMember> GetExperts(long kbId);

        IEnumerable<User> GetExpertsOfTag(string tagName);
	}
}
