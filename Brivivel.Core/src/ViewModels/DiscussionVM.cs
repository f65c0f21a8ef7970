/*
 * Wraps a discussion for display and, when it has no description, builds one on first read from
 * the names of its team members.
 */
using System;
using System.Linq;
using Brivivel.Core.Components.Discussions;
using Brivivel.Core.Components.Users;
using Brivivel.Environment;
namespace Brivivel.Core.ViewModels
{
    /// <summary>讨论组模型
    /// </summary>
    public class DiscussionVM
    {
        /// <summary>
        /// Backing value for Description. The getter stores its computed text here, so the member
        /// lookup runs only once when the result is non-empty.
        /// </summary>
        private string description;

        /// <summary>构造方法</summary>
        /// <param name="discussion">讨论</param>
        public DiscussionVM(Discussion discussion)
        {
            Id = discussion.Id;
            Name = discussion.Name;
            Description = discussion.Description;
        }

        /// <summary>编号</summary>
        public long Id { get; set; }

        /// <summary>标题</summary>
        public string Name { get; set; }

        /// <summary>正文</summary>
        public string Description
        {
            get
            {
                if (string.IsNullOrEmpty(description))
                {
                    // Asks for at most 4 members, passing Id and true, so the getter can tell
                    // whether more than 3 exist. For example, members A, B, C and D give
                    // "A、B、C、D等", while A, B and C give "A、B、C".
                    var users = DIContainer.Resolve<UserService>().GetTeamMembers(Id, true, 4);
                    // With no members this yields an empty string, which is not cached, so every
                    // later read queries the service again.
                    description = string.Join("、", users.Select(n => n.TrueName));
                    if (users.Count() > 3)
                    {
                        description += "等";
                    }
                }

                return description;
            }
            set { description = value; }
        }
    }
}
