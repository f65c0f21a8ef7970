/*
 * Resolves who is mentioned or notified in content, from two kinds of input. One is a JSON object
 * mapping keys such as "user", "organization", "group" and "project" to id lists. The other is
 * body text carrying markers like "@Name[uid:42]" or "@Name[oid:7]". The JSON methods turn the
 * lists into user ids or test one user's membership, expanding organizations through their child
 * organizations. GetAtIds extracts marker ids, and Process uses it to replace markers with HTML
 * links.
 */
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Users;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Helpers;
using Brivivel.Search;

namespace Brivivel.Core.Data
{
    public class AtUserBodyProcessor
    {
        public UserService userService { get; set; }
        public OrganizationService organizationService { get; set; }

        public void GetAtOrNoticeIds(string atOrNoticeUser, out List<long> userIds, out List<long> organizationIds)
        {
            userIds = new List<long>();
            organizationIds = new List<long>();
            // Null or empty input leaves both lists empty; duplicates are removed, so
            // {"user":[1,1,2]} gives user ids 1 and 2.
            if (!string.IsNullOrEmpty(atOrNoticeUser))
            {
                var dict = Json.Decode<Dictionary<string, List<long>>>(atOrNoticeUser);
                if (dict.ContainsKey("user"))
                {
                    userIds = dict["user"].Distinct().ToList();
                }
                if (dict.ContainsKey("organization"))
                {
                    organizationIds = dict["organization"].Distinct().ToList();
                }
            }
        }

        /// <summary>
        /// 获取指定正文中所@和被通知的用户的ID
        /// 其中，要@和被通知部门，将自动转化为该部门下所有用户
        /// </summary>
        public IEnumerable<long> GetAtOrNoticeUserIds(string body)
        {
            var userIds = new List<long>();
            var organizationIds = new List<long>();

            if (string.IsNullOrEmpty(body))
                return new List<long>();

            var dict = Json.Decode<Dictionary<string, List<long>>>(body);
            if (dict.ContainsKey("user"))
            {
                // The decoded user list is extended in place with organization members, and only
                // the final Distinct removes repeats.
                userIds = dict["user"];
            }
            if (dict.ContainsKey("organization"))
            {
                organizationIds = dict["organization"].Distinct().ToList();
                var orgIds = new List<long>();
                // The named organizations are kept alongside their child organizations, so members
                // of the parents and of every returned child are added. Group and project keys are
                // not read here.
                orgIds.AddRange(organizationIds);
                foreach (var orgId in organizationIds)
                {
                    orgIds.AddRange(organizationService.GetChildOrganizations(orgId, false, true).Select(n => n.Id));
                }
                foreach (var orgId in orgIds)
                {
                    userIds.AddRange(userService.GetTeamMemberIds(orgId));
                }
            }
            return userIds.Distinct();
        }

        /// <summary>
        /// 判断指定用户是否属于指定内容被@或被通知的用户之列
        /// 其中，要@和被通知部门，将自动转化为该部门下所有用户
        /// </summary>
        public bool IsAtOrNoticeUser(long userId, string body)
        {
            if (string.IsNullOrEmpty(body))
                return false;
            // Checks stop at the first match: the user list, then each organization and its child
            // organizations, then group ids, then project ids, all tested with IsTeamMember.
            var dict = Json.Decode<Dictionary<string, IEnumerable<long>>>(body);
            if (dict.ContainsKey("user"))
            {
                var userIds = dict["user"];
                if (userIds.Contains(userId))
                    return true;
            }
            if (dict.ContainsKey("organization"))
            {
                var organizationIds = dict["organization"].Distinct();
                foreach (var orgId in organizationIds)
                {
                    if (userService.IsTeamMember(userId, orgId))
                        return true;
                    //判断子部门
                    var childOrgs = organizationService.GetChildOrganizations(orgId, false, true);
                    foreach(var org in childOrgs)
                    {
                        if (userService.IsTeamMember(userId, org.Id))
                            return true;
                    }
                }
            }
            if (dict.ContainsKey("group"))
            {
                var groupIds = dict["group"].Distinct();
                foreach (var groupId in groupIds)
                {
                    if (userService.IsTeamMember(userId, groupId))
                        return true;
                }
            }
            if (dict.ContainsKey("project"))
            {
                var projectIds = dict["project"].Distinct();
                foreach (var projectId in projectIds)
                {
                    if (userService.IsTeamMember(userId, projectId))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取指定正文中所@的用户和部门的ID
        /// </summary>
        public void GetAtIds(string body, out List<long> userIds, out List<long> organizationIds)
        {
            userIds = new List<long>();
            organizationIds = new List<long>();
            if (string.IsNullOrEmpty(body) || !body.Contains("@"))
            {
                return;
            }
            // The @ prefix is optional and lazily matched, so a bare "[uid:42]" is also found, and
            // the digits are captured by name. For example, "hi @Li[uid:42] and @Ops[oid:7]" gives
            // user id 42 and organization id 7. Digit runs beyond the long range make long.Parse
            // throw.
            var userIdStr = "\\@*?\\[uid:(?<userId>\\d+)\\]";
            var organizationIdStr = "\\@*?\\[oid:(?<organizationId>\\d+)\\]";

            var userRegex = new Regex(userIdStr, RegexOptions.Singleline | RegexOptions.Multiline);
            var organizationRegex = new Regex(organizationIdStr, RegexOptions.Singleline | RegexOptions.Multiline);
            var matches = userRegex.Matches(body);
            foreach (Match match in matches)
            {
                var groups = match.Groups;
                userIds.Add(long.Parse(groups["userId"].Value));
            }

            var organizationMatches = organizationRegex.Matches(body);
            foreach (Match match in organizationMatches)
            {
                var groups = match.Groups;
                organizationIds.Add(long.Parse(groups["organizationId"].Value));
            }
        }

        public string Process(string body)
        {
            // Text without any @ is returned unchanged before any lookups.
            if (string.IsNullOrEmpty(body) || !body.Contains("@"))
            {
                return body;
            }
            var userIds = new List<long>();
            var organizationIds = new List<long>();
            GetAtIds(body, out userIds, out organizationIds);

            if (userIds.Count > 0)
            {
                var users = userService.GetUsers(userIds);
                foreach (var user in users)
                {
                    // Only the exact text "@" + current TrueName + "[uid:" + id + "]" is replaced.
                    // A marker whose name differs from the stored TrueName stays in the body
                    // unchanged, as do ids that resolve to no user.
                    var search = "@" + user.TrueName + "[uid:" + user.UserId + "]";
                    // The name is HTML-encoded inside the generated link, and a space follows each
                    // anchor.
                    body = body.Replace(search, string.Format("<a href=\"javascript:;\" data-href=\"{1}\" data-page-width=\"580\" class=\"pageslide\" data-card-url=\"{2}\" data-card-id=\"{3}\">@{0}</a> ", HttpUtility.HtmlEncode(user.TrueName), SiteUrls.Instance().UserProfile(user.UserId), SiteUrls.Instance()._UserCard(user.UserId), "card_" + user.UserId));
                }
            }

            if (organizationIds.Count > 0)
            {
                var organizations = organizationService.Gets(organizationIds);
                foreach (var item in organizations)
                {
                    // Organization markers follow the same exact-match rule using the
                    // organization's Name, linking through OrganizationHome with "teamActivities".
                    var search = "@" + item.Name + "[oid:" + item.Id + "]";
                    body = body.Replace(search, string.Format("<a href=\"{1}\" title=\"{0}\">@{0}</a> ", HttpUtility.HtmlEncode(item.Name), SiteUrls.Instance().OrganizationHome(item.Id, "teamActivities")));
                }
            }

            return body;
        }
    }
}
