using Brivivel.Core.Components.Points;

namespace Brivivel.Core.Components.KnowledgeManagement
{
    /// <summary>
    /// 知识库的积分项目Key（公司知识计给用户，团队知识计给团队）。
    /// </summary>
    public static class PointItemKeysExtensions
    {
        /// <summary>
        /// Create and delete keys come in pairs; per the class summary, company knowledge points go
        /// to the user and team knowledge points to the team.
        /// </summary>
        public static string CreateCompanyKnowledge(this PointItemKeys pointItemKeys)
        {
            return "CreateCompanyKnowledge";
        }

        public static string DeleteCompanyKnowledge(this PointItemKeys pointItemKeys)
        {
            return "DeleteCompanyKnowledge";
        }

        public static string CreateTeamKnowledge(this PointItemKeys pointItemKeys)
        {
            return "CreateTeamKnowledge";
        }

        public static string DeleteTeamKnowledge(this PointItemKeys pointItemKeys)
        {
            return "DeleteTeamKnowledge";
        }
    }
}
