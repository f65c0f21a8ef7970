/*
 * Records a user's star rating of an object and keeps the object's totals in step. Scores outside
 * 1 to 5 and repeat ratings are rejected. A valid score inserts the record, then creates or
 * increments the matching result row, and then raises a create event for the record. Both
 * repositories are assigned from outside and must be set before use.
 */
using System;
using Brivivel.Core.Components.StarRating.Repositories;
using Brivivel.Events;

namespace Brivivel.Core.Components.StarRating
{
    /// <summary>
    /// 星级评价服务：用户给对象打分（每人每对象一次），并汇总对象的评价结果。
    /// </summary>
    public class StarRatingService
    {
        public IStarRatingRecordRepository starRatingRecordRepository { get; set; }

        public IStarRatingResultRepository starRatingResultRepository { get; set; }

        /// <summary>
        /// 用户给对象打分（1 到 5）；已评价过或分值无效时返回 false。
        /// </summary>
        public bool Rating(long userId, long objectId, string tenantTypeId, int rating, long ownerId)
        {
            // The range test runs first, so an invalid score returns false without a lookup.
            if (rating < 1 || rating > 5 || starRatingRecordRepository.Get(userId, objectId, tenantTypeId) != null)
            {
                return false;
            }
            var record = new StarRatingRecord
            {
                UserId = userId,
                ObjectId = objectId,
                TenantTypeId = tenantTypeId,
                OwnerId = ownerId,
                Rating = rating,
                DateCreated = DateTime.UtcNow
            };
            starRatingRecordRepository.Insert(record);

            StarRatingResult result = starRatingResultRepository.Get(objectId, tenantTypeId);
            // The first rating creates the result with a count of 1 and a sum equal to the score.
            // Later ratings add to it: count 2 and sum 7 plus a 4 becomes count 3 and sum 11.
            if (result == null)
            {
                result = new StarRatingResult { ObjectId = objectId, TenantTypeId = tenantTypeId, OwnerId = ownerId, RatingCount = 1, RatingSum = rating };
                starRatingResultRepository.Insert(result);
            }
            else
            {
                result.RatingCount += 1;
                result.RatingSum += rating;
                starRatingResultRepository.Update(result);
            }
            // The event args carry only the operation type, with no user id.
            EventBus<StarRatingRecord>.Instance().OnAfter(record, new CommonEventArgs(EventOperationType.Instance().Create()));
            return true;
        }

        /// <summary>
        /// 对象的评价结果，没有评价时为 null。
        /// </summary>
        public StarRatingResult GetStarRatingResult(long objectId, string tenantTypeId)
        {
            return starRatingResultRepository.Get(objectId, tenantTypeId);
        }

        /// <summary>
        /// 用户对对象的评价记录，没有时为 null。
        /// </summary>
        public StarRatingRecord GetStarRatingRecord(long userId, long objectId, string tenantTypeId)
        {
            return starRatingRecordRepository.Get(userId, objectId, tenantTypeId);
        }
    }
}
