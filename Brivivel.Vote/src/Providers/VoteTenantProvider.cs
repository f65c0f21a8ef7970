/*
 * Describes votes as a tenant type. It gives the display name "投票" (vote), the table "Vote" keyed
 * by "Id", and a detail-page URL. Every vote has an empty name and logo, opens in a blank target,
 * and uses a fixed width of 580.
 */
using Brivivel.Core;
using Brivivel.Core.TenantTypes;
using Brivivel.Vote.Extensions;
using System;
using Brivivel.Core.UI;

namespace Brivivel.Vote.Providers
{
    public class VoteTenantProvider : ITenantProvider
    {
        public string TenantTypeId
        {
            get { return TenantTypeIds.Instance().Vote(); }
        }

        public string TenantTypeName
        {
            get { return "投票"; }
        }

        public string TenantTableName
        {
            get { return "Vote"; }
        }

        public string TenantTableId
        {
            get { return "Id"; }
        }

        /// <summary>
        /// Ignores objectId and always returns an empty name.
        /// </summary>
        public string TenantName(long objectId)
        {
            return String.Empty;
        }

        public string TenantUrl(long objectId)
        {
            return SiteUrls.Instance().VoteDetail(objectId);
        }

        public string TenantLogo(long objectId)
        {
            return String.Empty;
        }

        public PageTarget PageTarget(long objectId)
        {
            return Core.TenantTypes.PageTarget.Blank;
        }

        /// <summary>
        /// The same width is returned for every vote.
        /// </summary>
        public int PageWidth(long objectId)
        {
            return 580;
        }
    }
}
