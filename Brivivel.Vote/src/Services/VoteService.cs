/*
 * Handles storage for votes, their options and the individual results cast on options, using three
 * repositories and two body processors that are set from outside. Options belong to a vote through
 * VoteId, and results point to an option through OptionId. So any vote-level question, such as who
 * voted, goes through the option table. Creating and deleting a vote raise after-events on the
 * EventBus; updates and option changes raise none. A vote's attachments are kept on the vote as a
 * JSON dictionary mapping a media kind to a list of ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Vote;
using Brivivel.Vote.Models;
using Brivivel.Vote.Services;
using Brivivel.Database.NHibernate;
using Brivivel.Database.Paging;
using Brivivel.Core;
using System.Web.Helpers;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Emotions;
using Brivivel.Core.Components.ShortUrls;
using Brivivel.Events;
using NHibernate.Linq;

namespace Brivivel.Vote.Services
{
    public class VoteService 
    {
        public IRepository<VoteEntity> voteRespository { get; set; }

        public IRepository<VoteOption> voteOptionRespository { get; set; }

        public IRepository<VoteResult> voteResultRespository { get; set; }

        public EmotionBodyProcessor emotionBodyProcessor { get; set; }

        public UrlBodyProcessor urlBodyProcessor { get; set; }

        /// <summary>
        /// 根据id获取投票信息
        /// </summary>
        public VoteEntity GetVote(long voteId)
        {
            // The options query is queued as an NHibernate future, and its result is not kept.
            // Queued futures are sent together with the vote future below when that one is
            // resolved.
            GetOptions(voteId).ToFuture();
            // SingleOrDefault yields null when no vote has this id.
            VoteEntity vote = voteRespository.Fetch(n => n.Id == voteId).ToFuture().SingleOrDefault();
            return (vote);
        }

        /// <summary>
        /// 根据id获取投票信息
        /// </summary>
        public VoteEntity Get(long voteId)
        {
            // Plain repository load, without the options batch that GetVote queues.
            return voteRespository.Get(voteId);
        }

        public void GetAttachments(VoteEntity vote, out IEnumerable<long> imageIds,
             out IEnumerable<long> videoIds, out IEnumerable<long> musicIds, out IEnumerable<long> fileIds)
        {

            // All four outputs start as null and stay null for any kind that is absent from the
            // JSON, so callers must check each one. A null vote or an empty Attachment returns
            // with all four null.
            imageIds = null;
            videoIds = null;
            fileIds = null;
            musicIds = null;

            if (vote == null || string.IsNullOrEmpty(vote.Attachment))
            {
                return;
            }

            // Example: an Attachment of {"image":[3,4],"file":[9]} sets imageIds to [3,4] and
            // fileIds to [9], and leaves videoIds and musicIds null.
            var attachmentIds = Json.Decode<Dictionary<string, IEnumerable<long>>>(vote.Attachment);

            if (attachmentIds.ContainsKey("image"))
            {
                imageIds = attachmentIds["image"];
            }
            if (attachmentIds.ContainsKey("video"))
            {
                videoIds = attachmentIds["video"];
            }
            if (attachmentIds.ContainsKey("music"))
            {
                musicIds = attachmentIds["music"];
            }
            if (attachmentIds.ContainsKey("file"))
            {
                fileIds = attachmentIds["file"];
            }
        }

        /// <summary>
        /// 创建{投票}信息
        /// </summary>
        public void CreateVote(VoteEntity vote)
        {
            voteRespository.Create(vote);

            // The event is raised only after Create returns, so handlers are not notified if the
            // insert throws.
            EventBus<VoteEntity>.Instance().OnAfter(vote,
                    new CommonEventArgs(EventOperationType.Instance().Create()));
        }

        /// <summary>
        /// 更新{填写投票数据}信息
        /// </summary>
        public void UpdateVote(VoteEntity vote)
        {
            // Unlike create and delete, an update raises no event.
            voteRespository.Update(vote);
        }

        /// <summary>
        /// 根据Id删除{投票}信息
        /// </summary>
        public void DeleteVote(long voteId)
        {
            // The entity is loaded first so the overload can both delete it and hand it to the
            // delete event.
            var vote = voteRespository.Get(voteId);

            DeleteVote(vote);
            
        }
        /// <summary>
        /// 删除{投票}信息
        /// </summary>
        public void DeleteVote(VoteEntity vote)
        {
            voteRespository.Delete(vote);

            EventBus<VoteEntity>.Instance().OnAfter(vote,
                    new CommonEventArgs(EventOperationType.Instance().Delete()));
        }

        /// <summary>
        /// 获取租户列表新的前几个
        /// </summary>
        public IEnumerable<VoteEntity> GetNewerVotes(string tenantTypeId, long? ownerId, int topNum = 2)
        {
            // Each filter applies only when given: an empty tenantTypeId or a null ownerId means
            // no restriction. Example: GetNewerVotes(null, 5) gives the two newest votes of owner
            // 5 across all tenant types.
            var query = voteRespository.Table;

            if (!string.IsNullOrEmpty(tenantTypeId))
            {
                query = query.Where(n => n.TenantTypeId == tenantTypeId);
            }

            if (ownerId.HasValue)
            {
                query = query.Where(n => n.OwnerId == ownerId.Value);
            }

            query = query.OrderByDescending(n => n.DateCreated);

            // The query is returned unexecuted, so it runs when the caller enumerates it.
            return query.Take(topNum);

        }

        /// <summary>
        /// 获取将要发送的正文
        /// </summary>
        public string GetResolvedBody(long voteId)
        {
            var vote = Get(voteId);

            // A missing vote and a vote with no description both give an empty string.
            if (vote == null || string.IsNullOrEmpty(vote.Description))
            {
                return string.Empty;
            }
            var body = vote.Description;

            // The emotion step runs before the URL step, so the URL processor sees the emotion
            // processor's output.
            body = emotionBodyProcessor.Process(body);

            body = urlBodyProcessor.Process(body);

            return body;
        }

        #region Option

        /// <summary>
        /// 根据id获取项目
        /// </summary>
        public VoteOption GetOption(long optionId)
        {
            return voteOptionRespository.Get(optionId);
        }

        /// <summary>
        /// 创建{投票选项}
        /// </summary>
        public void CreateOption(VoteOption option)
        {
            voteOptionRespository.Create(option);
        }
        /// <summary>
        /// 更新{投票选项}
        /// </summary>
        public void UpdateOption(VoteOption option)
        {
            voteOptionRespository.Update(option);
        }

        /// <summary>
        /// 获取某投票的选项
        /// </summary>
        private IQueryable<VoteOption> GetOptions(long voteId)
        {
            return voteOptionRespository.Fetch(n => n.VoteId == voteId);
        }

        /// <summary>
        /// 获取{投票}总数
        /// </summary>
        public int GetResultCount(long voteId)
        {
            // The total is the sum of the options' Count fields, not a count of result rows. It
            // therefore relies on CastVote raising Count for every result it stores.
            return voteOptionRespository.Fetch(n => n.VoteId == voteId).Sum(n => n.Count);
        }

        /// <summary>
        /// 投票
        /// </summary>
        public void CastVote(long userId, long optionId)
        {
            // Each call stores one VoteResult for this user and option, stamped in UTC. Only after
            // that is the option's counter raised.
            voteResultRespository.Create(new VoteResult
            {
                UserId = userId,
                OptionId = optionId,
                DateCreated = DateTime.UtcNow
            });

            // The counter is incremented by a single update statement in the database, so two
            // casts on the same option at the same moment each add one.
            voteOptionRespository.Table.Where(n => n.Id == optionId)
                .Update(n => new VoteOption { Count = n.Count + 1 });
        }

        /// <summary>
        /// 获取投票结果
        /// </summary>
        public PagingDataSet<VoteResult> GetResults(long optionId, int pageSize, int pageIndex)
        {
            // Results come oldest first. Note that the repository takes pageIndex before pageSize,
            // the reverse of this method's parameters.
            return voteResultRespository.GetPagingData(n => n.OptionId == optionId,
                n => n.Asc(m => m.DateCreated), pageIndex, pageSize);
        }

        public List<long> GetVorterIds(long voteId)
        {
            // optionIds is left as an unexecuted query and is used inside the results query below,
            // so the option ids are not loaded into memory first.
            var optionIds = voteOptionRespository.Fetch(n => n.VoteId == voteId).Select(n=>n.Id);

            // There is one entry per result row, not per person. A user who picked two options of
            // the same vote appears twice.
            var userIds = voteResultRespository.Table.Where(n => optionIds.Contains(n.OptionId)).Select(n=>n.UserId).ToList();

            return userIds;
        }

        #endregion
    }
}
