/*
 * Builds links to the Vote controller's actions as extension methods on SiteUrls. Each method
 * passes an action name, the "Vote" controller and the area from RouteRegistration to
 * CachedUrlHelper.Action. Optional arguments are put into a RouteValueDictionary only when
 * present, so an absent value leaves that parameter out of the URL. DeleteVote also asks the
 * Authorizer first and gives an empty string when the current user may not delete the vote.
 */
using System;
using Brivivel.Core;
using Brivivel.Mvc.Routes;
using Brivivel.Core.Security.Authorize;
using System.Web.Routing;
using Brivivel.Vote.Models;

namespace Brivivel.Vote.Extensions
{
    public static class SiteUrlsExtensions
    {
        /// <summary>
        /// Both parameters are optional. A null voteId or a null isFromRightSide adds no route
        /// value, so CastVote(null) yields the bare action URL.
        /// </summary>
        public static string CastVote(this SiteUrls siteUrls, long? voteId,
            bool? isFromRightSide = null)
        {

            var routeValues = new RouteValueDictionary();
            if (voteId.HasValue)
            {
                routeValues.Add("voteId", voteId);
            }
            if (isFromRightSide.HasValue)
            {
                routeValues.Add("isFromRightSide", isFromRightSide);
            }
            return CachedUrlHelper.Action("CastVote", "Vote", RouteRegistration.Area, routeValues);
        }

        public static string MobileCastVote(this SiteUrls siteUrls)
        {
            // This link never has route values.
            return CachedUrlHelper.Action("MobileCastVote", "Vote", RouteRegistration.Area);
        }

        public static string GetVoters(this SiteUrls siteUrls, long optionId)
        {
            // The optionId is always included, taken from an anonymous object whose property name
            // becomes the route key.
            return CachedUrlHelper.Action("GetVoters", "Vote", RouteRegistration.Area, new RouteValueDictionary(
                new
                {
                    optionId=optionId
                }));
        }

        /// <summary>
        /// sourceId is left out when null. viewResult is added only when true, so passing false
        /// gives the same URL as omitting it.
        /// </summary>
        public static string VoteDetail(this SiteUrls siteUrls, long? sourceId, bool viewResult = false)
        {
            var routeValues = new RouteValueDictionary();

            if (sourceId.HasValue)
            {
                routeValues.Add("sourceId", sourceId);
            }

            if (viewResult)
            {
                routeValues.Add("viewResult", viewResult);
            }

            return CachedUrlHelper.Action("VoteDetail", "Vote", RouteRegistration.Area, routeValues);
        }

        public static string DeleteVote(this SiteUrls siteUrls, long? voteId)
        {
            var routeValues = new RouteValueDictionary();

            if (voteId.HasValue)
            {
                // When the Authorizer denies deleting this vote, an empty string comes back
                // instead of a URL, which a view can test to hide the link. A null voteId skips
                // this check and yields the URL without a voteId.
                if (!Authorizer.Instance().Vote_Delete(voteId.Value))
                {
                    return string.Empty;
                }
                routeValues.Add("voteId", voteId);
            }

            return CachedUrlHelper.Action("_DeleteVote", "Vote", RouteRegistration.Area, routeValues);
        }

        public static string RightSideVoteDetail(this SiteUrls siteUrls, long? voteId, bool? requestViewResult)
        {
            var routeValues = new RouteValueDictionary();

            if (voteId.HasValue)
            {
                routeValues.Add("voteId", voteId);
            }
            // requestViewResult is nullable here, so an explicit false is still added to the
            // route. This differs from viewResult in VoteDetail, which is dropped when false.
            if (requestViewResult.HasValue)
            {
                routeValues.Add("requestViewResult", requestViewResult);
            }

            return CachedUrlHelper.Action("RightSideVoteDetail", "Vote", RouteRegistration.Area, routeValues);
        }
    }
}
