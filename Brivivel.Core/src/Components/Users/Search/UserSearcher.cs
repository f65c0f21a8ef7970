/*
 * Keeps a Lucene-backed user index in step with user data and answers user searches against it.
 * The constructor resolves the index folder and gets the engine that every other member uses.
 * userService and organizationService are assigned from outside and must be set before
 * RebuildIndex or Search run. Index writes turn User objects into index documents and pass them
 * on, keyed by the user id field. Search builds a query from a keyword, a range and an
 * organization scope, runs it, then loads the full User records for the returned ids from
 * userService and attaches the search's paging figures.
 */
using Brivivel.Core.Components.Organizations;
using Brivivel.Database.Paging;
using Brivivel.Search;
using Brivivel.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Brivivel.Core.Components.Users.Search
{
    public class UserSearcher : ISearcher
    {
        /// <summary>
        /// Created once in the constructor and shared by every index write and every search.
        /// </summary>
        private ISearchEngine searchEngine;

        public UserService userService { get; set; }

        public OrganizationService organizationService { get; set; }

        public UserSearcher()
        {
            Name = "用户搜索";
            // The factory gets the virtual path, while IndexPath holds its mapped physical form.
            string path = "~/App_Data/IndexFiles/User";
            IndexPath = WebUtility.GetPhysicalFilePath(path);
            searchEngine = SearcherFactory.GetSearchEngine(path);
        }

        public string Name { get; private set; }

        public string IndexPath { get; private set; }

        public ISearchEngine SearchEngine
        {
            get { return searchEngine; }
        }

        /// <summary>
        /// Rebuilds the whole index page by page, 1000 users at a time, telling the engine which
        /// batch starts the rebuild and which one ends it.
        /// </summary>
        public void RebuildIndex()
        {
            int pageSize = 1000;
            int pageIndex = 1;

            bool beginRebuild = true;
            bool completeRebuild = false;

            while (!completeRebuild)
            {
                var users = userService.GetUsers(pageIndex, pageSize);
                // Worked case: with a PageCount of 3, pages 1 and 2 send false and page 3 sends
                // true, which ends the loop; if PageCount is 0 or 1, the first pass both begins
                // and completes the rebuild.
                completeRebuild = pageIndex >= users.PageCount;

                var documents = UserIndexDocument.Convert(users);
                searchEngine.RebuildIndex(documents, beginRebuild, completeRebuild);

                // Only the first batch is sent as the start.
                beginRebuild = false;
                pageIndex++;
            }
        }

        public void Insert(User user)
        {
            Insert(new[] { user });
        }

        public void Insert(IEnumerable<User> users)
        {
            // Select is lazy, so each user is converted only as the engine enumerates the
            // sequence.
            var documents = users.Select(n => UserIndexDocument.Convert(n));
            searchEngine.Insert(documents, true);
        }

        public void Delete(long userId)
        {
            // Matches the user id field against the id written as a decimal string.
            searchEngine.Delete(userId.ToString(), UserIndexDocument.UserId, true);
        }

        public void Delete(IEnumerable<long> userIds)
        {
            // Each id is a separate engine call, so a list of n ids means n delete operations.
            foreach (var userId in userIds)
            {
                searchEngine.Delete(userId.ToString(), UserIndexDocument.UserId, true);
            }
        }

        public void Update(User user)
        {
            var document = UserIndexDocument.Convert(user);
            // Replaces the indexed document that the user id field matches.
            searchEngine.Update(document, UserIndexDocument.UserId, true);
        }

        public void Update(IEnumerable<User> users)
        {
            var documents = UserIndexDocument.Convert(users);
            searchEngine.Update(documents, UserIndexDocument.UserId, true);
        }

        /// <summary>
        /// Returns null rather than an empty set when neither a keyword nor an organization is
        /// given, so callers must check for null.
        /// </summary>
        public PagingDataSet<User> Search(string keyword = null, UserSearchRange searchRange = UserSearchRange.All, int pageSize = 20, int pageIndex = 1, long? organizationId = null, bool includeChildOrganization = true, bool includePrivateOrganization = false, bool isIncludeSelf = true)
        {
            if (string.IsNullOrEmpty(keyword) && !organizationId.HasValue)
            {
                return null;
            }

            var searchQuery = default(Lucene.Net.Search.Query);
            var searchFilter = default(Lucene.Net.Search.Filter);
            var sort = default(Lucene.Net.Search.Sort);

            var builder = new SearchBuilder(10);
            // Without a keyword, organizationId must have a value, because the earlier check
            // returns otherwise; the organization scope alone selects users, and results are
            // sorted by true name.
            if (string.IsNullOrEmpty(keyword))
            {
                if (includeChildOrganization)
                {
                    // The list starts with the organization itself and then adds its children. For
                    // organization 5 with children 7 and 9, the field may match "5", "7" or "9".
                    var organizationIdList = new List<string> { organizationId.Value.ToString() };
                    var childOrganizations = organizationService.GetChildOrganizations(organizationId.Value, includePrivateOrganization: includePrivateOrganization);
                    if (childOrganizations != null && childOrganizations.Count() > 0)
                    {
                        organizationIdList.AddRange(childOrganizations.Select(n => n.Id.ToString()));
                    }
                    builder.WithFields(UserIndexDocument.OrganizationId, organizationIdList, true, BoostLevel.Level6, false);
                }
                else
                {
                    builder.WithField(UserIndexDocument.OrganizationId, organizationId.ToString(), true, BoostLevel.Level6, false);
                }
                builder.SortByString(UserIndexDocument.TrueNameToSort, false);
            }
            else
            {
                // Any range outside the five listed leaves this dictionary empty, so no phrase
                // clauses are added.
                var fieldBoosts = new Dictionary<string, BoostLevel>();
                switch (searchRange)
                {
                    case UserSearchRange.Name:
                        fieldBoosts.Add(UserIndexDocument.TrueName, BoostLevel.Level6);
                        fieldBoosts.Add(UserIndexDocument.PinyinName, BoostLevel.Level2);
                        fieldBoosts.Add(UserIndexDocument.NickName, BoostLevel.Level2);
                        fieldBoosts.Add(UserIndexDocument.ShortPinyinName, BoostLevel.Level2);
                        fieldBoosts.Add(UserIndexDocument.UserName, BoostLevel.Level0);
                        break;
                    case UserSearchRange.Home:
                        fieldBoosts.Add(UserIndexDocument.Home, BoostLevel.Level6);
                        break;
                    case UserSearchRange.School:
                        fieldBoosts.Add(UserIndexDocument.School, BoostLevel.Level6);
                        break;
                    case UserSearchRange.Tag:
                        fieldBoosts.Add(UserIndexDocument.Tag, BoostLevel.Level6);
                        break;
                    case UserSearchRange.All:
                        fieldBoosts.Add(UserIndexDocument.TrueName, BoostLevel.Level6);
                        fieldBoosts.Add(UserIndexDocument.PinyinName, BoostLevel.Level2);
                        fieldBoosts.Add(UserIndexDocument.NickName, BoostLevel.Level2);
                        fieldBoosts.Add(UserIndexDocument.ShortPinyinName, BoostLevel.Level2);
                        fieldBoosts.Add(UserIndexDocument.UserName, BoostLevel.Level0);
                        fieldBoosts.Add(UserIndexDocument.Home, BoostLevel.Level0);
                        fieldBoosts.Add(UserIndexDocument.School, BoostLevel.Level0);
                        fieldBoosts.Add(UserIndexDocument.Tag, BoostLevel.Level0);
                        break;
                }

                // Tag keywords go into the phrase clauses exactly as typed; keywords for every
                // other range pass through SegmentForPhraseQuery first.
                if (searchRange == UserSearchRange.Tag)
                {
                    builder.WithPhrases(fieldBoosts, keyword, Lucene.Net.Search.Occur.SHOULD, false);
                }
                else
                {
                    builder.WithPhrases(fieldBoosts, ClauseScrubber.SegmentForPhraseQuery(keyword), Lucene.Net.Search.Occur.SHOULD, false);
                }

                // With a keyword, the organization scope is optional. Its clauses get no boost and
                // true as the final argument, unlike the branch without a keyword.
                if (organizationId.HasValue)
                {
                    if (includeChildOrganization)
                    {
                        var organizationIdList = new List<string> { organizationId.Value.ToString() };
                        var childOrganizations = organizationService.GetChildOrganizations(organizationId.Value, includePrivateOrganization: includePrivateOrganization);
                        if (childOrganizations != null && childOrganizations.Count() > 0)
                        {
                            organizationIdList.AddRange(childOrganizations.Select(n => n.Id.ToString()));
                        }
                        builder.WithFields(UserIndexDocument.OrganizationId, organizationIdList, true, null, true);
                    }
                    else
                    {
                        builder.WithField(UserIndexDocument.OrganizationId, organizationId.ToString(), true, null, true);
                    }
                }
            }

            // The caller is excluded only when someone is signed in; anonymous searches ignore
            // isIncludeSelf.
            if (!isIncludeSelf && UserContext.CurrentUser != null)
            {
                builder.NotWithField(UserIndexDocument.UserId, UserContext.CurrentUser.UserId.ToString());
            }

            builder.BuildQuery(ref searchQuery, ref searchFilter, ref sort);

            // Paging values of zero or less are raised to 1, so pageIndex 0 and pageSize -5 become
            // page 1 with a size of 1.
            var resultDataSet = searchEngine.Search(searchQuery, searchFilter, sort, pageIndex > 0 ? pageIndex : 1, pageSize > 0 ? pageSize : 1);
            var resultDocuments = resultDataSet.ToList();
            var userIds = new List<long>();
            // Only the stored user id of each hit is read; the User objects themselves come from
            // userService.
            foreach (var document in resultDocuments)
            {
                var userId = long.Parse(document.Get(UserIndexDocument.UserId));
                userIds.Add(userId);
            }

            var users = userService.GetUsers(userIds);
            // The paging figures are copied from the search result, so TotalRecords counts index
            // hits, not the users that were loaded.
            var dataSet = new PagingDataSet<User>(users)
            {
                TotalRecords = resultDataSet.TotalRecords,
                PageSize = resultDataSet.PageSize,
                PageIndex = resultDataSet.PageIndex,
                QueryDuration = resultDataSet.QueryDuration
            };
            return dataSet;
        }
    }
}
