/*
 * Declares one statistics update per user, fed points per PointCategory and returning a
 * string-to-int dictionary; unlike its siblings, it does not extend IRepository.
 */
using Brivivel.Core.Components.Points.Models;
using System.Collections.Generic;

namespace Brivivel.Core.Components.Points.Repositories
{
    public interface IPointStatisticRepository
    {
        /// <summary>
        /// 更新统计表，目前系统有两种类型的分类（Common、Talk）可统计用户的上月、本月、年度、总和积分,
        /// </summary>
        /// <param name="pointCategory2PointsDictionary">积分分类对应积分的字典</param>
        /// <returns>返回更新统计表后，返回增加的活跃度Key值</returns>
        Dictionary<string, int> UpdateStatistic(long userId, Dictionary<PointCategory, int> pointCategory2PointsDictionary);
    }
}
