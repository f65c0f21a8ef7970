/*
 * Lets the knowledge management component treat organizations as owners of knowledge bases. It
 * supplies the organization tenant type, builds a base's URL on the organization home page and
 * decides who leads a base.
 */
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Users;
using Brivivel.Core.TenantTypes;
using System.Collections.Generic;
using System.Linq;

namespace Brivivel.Organization.Providers
{
    public class OrganizationKnowledgeBaseProvider : IKnowledgeBaseProvider
    {
        public OrganizationService organizationService
        {
            get;
            set;
        }

        public string TenantTypeId
        {
            get { return TenantTypeIds.Instance().Organization(); }
        }

        public string KbUrl(long ownerId, long? kbId = null)
        {
            return Core.SiteUrls.Instance().OrganizationHome(ownerId, "teamKnowledgeBase", kbId);
        }

        /// <summary>
        /// A user leads when they are the organization's person in charge or the person in charge
        /// of any organization returned as its parent. For example, user 7 in charge of a parent
        /// leads even if the organization's own is user 3. A missing organization gives false.
        /// </summary>
        public bool IsKBLeader(long ownerId, long userId)
        {
            var organization = this.organizationService.Get(ownerId);
            if (organization == null)
            {
                return false;
            }
            if (organization.UserInCharge != null)
            {
                if (organization.UserInCharge.Value == userId)
                {
                    return true;
                }
            }
            IEnumerable<long> userInCharges = this.organizationService.GetParentOrganizations(organization.Id).Where(n => n.UserInCharge.HasValue).Select(n => n.UserInCharge.Value);
            if (userInCharges.Contains(userId))
            {
                return true;
            }
            return false;
        }
    }
}
