/*
 * Names how a user relates to a project in repository list queries.
 */
namespace Brivivel.Project.Models
{
    public enum ProjectUserRelation
    {
        Incharge = 0,
        Appointed = 1,
        Joined = 2,
        Related = 3,
        Spectator=4
    }

}
