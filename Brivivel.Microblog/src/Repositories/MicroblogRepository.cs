/*
 * Implements IMicroblogRepository over the Microblog table with PetaPoco Sql builders. The paged
 * queries compose optional filters and hand them to GetPagingEntities, while the counts and user
 * removal run SQL through CreateDAO. GetResolvedBody runs the stored body through the four body
 * processors and caches the result under a key tied to the entity version.
 */
namespace Brivivel.Microblog.Repositories
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Brivivel.Database.Paging;
    using Brivivel.Database.PetaPoco;
    using Brivivel.Database.Repositories;
    using Brivivel.Core.Components.Users;
    using Brivivel.Core.Components.KnowledgeManagement;
    using Brivivel.Core.Data;
    using Brivivel.Utilities;
    using Brivivel.Core.Components.Emotions;
    using Brivivel.Core.Components.ShortUrls;
    using Brivivel.Microblog.Services;
    using Brivivel.Microblog.Models;

    public class MicroblogRepository : Repository<MicroblogEntity>, IMicroblogRepository
    {
        /// <summary>
        /// None of the four processors is checked for null, so all must be assigned before
        /// GetResolvedBody runs.
        /// </summary>
        public TopicBodyProcessor topicBodyProcessor { get; set; }
        public AtUserBodyProcessor atUserBodyProcessor { get; set; }
        public EmotionBodyProcessor emotionBodyProcessor { get; set; }
        public UrlBodyProcessor urlBodyProcessor { get; set; }
        public void DeleteUser(long userId, User takeOver, bool takeOverAll)
        {
            List<Sql> sqlList = new List<Sql>();
            // Posts are reassigned to takeOver only when takeOverAll is true and takeOver is
            // given. Any other combination, including takeOverAll with a null takeOver, deletes
            // every post of userId.
            if (takeOverAll && takeOver != null)
            {
                sqlList.Add(Sql.Builder.Append("update Microblog set UserId = @0 where UserId = @1", takeOver.UserId, userId));
            }
            else
            {
                sqlList.Add(Sql.Builder.Append("delete from Microblog where UserId = @0", userId));
            }
            this.CreateDAO().Execute(sqlList);
        }

        public PagingDataSet<MicroblogEntity> GetMicroblogsForAdmin(MicroblogQuery query, int pageSize, int pageIndex)
        {
            var sql = Sql.Builder.Select("*");
            var sqlFrom = sql.From("Microblog");
            // Each supplied filter adds a Where, and PetaPoco joins consecutive Where calls with
            // AND, so every filter must hold.
            if (query.UserId != null)
            {
                sqlFrom.Where("UserId = @0", query.UserId.Value);
            }
            if (!String.IsNullOrEmpty(query.TenantTypeId))
            {
                sqlFrom.Where("TenantTypeId = @0", query.TenantTypeId);
            }
            if (query.OwnerId != null)
            {
                sqlFrom.Where("OwnerId = @0", query.OwnerId.Value);
            }
            // Only an isOriginal of true narrows the result, to rows whose OriginalId is 0. Both
            // false and null leave it unfiltered.
            if (query.isOriginal != null)
            {
                if (query.isOriginal.Value)
                {
                    sqlFrom.Where("OriginalId = 0");
                }
            }
            if(!string.IsNullOrEmpty(query.Keyword))
            {
                // The keyword is passed through StripSQLInjection and wrapped in percent signs, so
                // it matches anywhere in Body.
                sqlFrom.Where("Body like @0","%"+StringUtility.StripSQLInjection(query.Keyword)+"%");
            }
            if (query.StartDate != null)
            {
                sqlFrom.Where("DateCreated >= @0", query.StartDate.Value);
            }
            if (query.EndDate != null)
            {
                // One day is added to the end date so that posts created later on that day still
                // pass.
                sqlFrom.Where("DateCreated <= @0", query.EndDate.Value.AddDays(1));
            }
            sqlFrom.OrderBy("Id desc");
            return this.GetPagingEntities(pageSize, pageIndex, sqlFrom);
        }

        public PagingDataSet<MicroblogEntity> GetMicroblogsByOwnerId(long ownerId, string tenantTypeId, int pageSize, int pageIndex, Search.OrderBy orderBy)
        {
            var sql = Sql.Builder.Select("*");
            var sqlFrom = sql.From("Microblog");
            sqlFrom.Where("OwnerId = @0", ownerId).Where("TenantTypeId = @0", tenantTypeId);
            // IdDesc and Desc sort by highest id first. IdAsc and every other value sort
            // ascending.
            switch (orderBy)
            {
                case Search.OrderBy.IdAsc:
                    sqlFrom.OrderBy("Id ASC");
                    break;
                case Search.OrderBy.IdDesc:
                case Search.OrderBy.Desc:
                    sqlFrom.OrderBy("Id DESC");
                    break;
                default:
                    sqlFrom.OrderBy("Id ASC");
                    break;
            }
            return this.GetPagingEntities(pageSize, pageIndex, sqlFrom);
        }

        /// <summary>
        /// 获取微博处理后的内容
        /// </summary>
        /// <param name="microblogId"></param>
        /// <returns></returns>
        public string GetResolvedBody(long microblogId)
        {
            // The key embeds the entity version from RealTimeCacheHelper, so once the version
            // changes, the old cached text is no longer looked up.
            var cachingKey = string.Format("MicroblogResolvedBody::{0}:{1}",
                RealTimeCacheHelper.GetEntityVersion(microblogId), microblogId);

            var body = cacheService.Get<string>(cachingKey);
            if (String.IsNullOrEmpty(body))
            {
                MicroblogEntity entity = Get(microblogId);
                // A missing entity or an empty body returns an empty string, and nothing is
                // cached.
                if (entity == null || String.IsNullOrEmpty(entity.Body))
                {
                    return String.Empty;
                }

                body = entity.Body;

                #region Process
                // Each processor works on the output of the previous one, so reordering these
                // calls changes the resulting markup.
                body = this.atUserBodyProcessor.Process(body);
                body = this.topicBodyProcessor.Process(body, entity.TenantTypeId, entity.Id, entity.OwnerId);
                body = this.emotionBodyProcessor.Process(body);
                body = this.urlBodyProcessor.Process(body);
                #endregion

                cacheService.Set(cachingKey, body, Caching.CachingExpirationType.ObjectCollection);
            }
            return body;
        }



        public IEnumerable<int> GetMicroblogCount(IEnumerable<DateTime> dateTimes, StatisticType statisticType)
        {
            Sql builder = Sql.Builder;
            // Builds a single query with one SELECT per date, joined by union. Each SELECT is
            // tagged with its position i as Orderby, and these distinct tags keep union from
            // merging equal counts. The Day type counts one day from each date, and any other type
            // counts one month. With three dates, the rows come back ordered 0, 1, 2 and yield
            // three counts.
            for (int i = 0; i < dateTimes.Count(); i++)
            {
                if (i > 0)
                {
                    builder.Append(@"union");
                }
                DateTime datetime = dateTimes.ElementAt(i);
                if (statisticType == StatisticType.Day)
                {
                    builder.Append("select @2 as Orderby, count(*) as Count from Microblog where DateCreated >= @0 and DateCreated< @1", datetime, datetime.AddDays(1), i);
                }
                else
                {
                    builder.Append("select @2 as Orderby, count(*) as Count from Microblog where DateCreated >= @0 and DateCreated< @1", datetime, datetime.AddMonths(1), i);
                }
            }
            // With no dates, no ORDER BY is appended, because there is no SELECT to attach it to.
            if (dateTimes.Any()) builder.Append("order by Orderby");
            return (CreateDAO().Fetch<dynamic>(builder).Select(n => n.Count)).Cast<int>();
        }


        public int GetTotalMicroblogCount(DateTime datetime)
        {
            var sql = Sql.Builder.Select("count(*)");
            var sqlFrom = sql.From("Microblog");
            // Counts only posts created strictly before datetime.
            var sqlWhere = sqlFrom.Where("DateCreated <@0", datetime);
            return this.CreateDAO().ExecuteScalar<int>(sqlWhere);
        }
    }
}
