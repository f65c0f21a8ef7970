/*
 * Keeps registrations in process-wide static maps that are never persisted, so they must be made
 * again after each start. ChangeCount reads them to decide whether per-day rows are written and
 * how far back they are pruned. The repository stores the totals and daily rows.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Brivivel.Core.Components.Counting.Repositories;

namespace Brivivel.Core.Components.Counting
{
    /// <summary>
    /// 计数服务：登记各租户类型的计数（总数、每日计数、阶段计数），改变并读取计数。
    /// </summary>
    public class CountService
    {
        /// <summary>
        /// Static, so every instance in the process shares them. Only the keys matter; the bool
        /// values are always true.
        /// </summary>
        private static readonly ConcurrentDictionary<string, bool> registeredCounts = new ConcurrentDictionary<string, bool>();
        private static readonly ConcurrentDictionary<string, bool> registeredCountsPerDay = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// The key is "tenantTypeId:countType" from GetStageKey, and the value holds the stage
        /// lengths in days, positive and sorted ascending.
        /// </summary>
        private static readonly ConcurrentDictionary<string, int[]> registeredStageDays = new ConcurrentDictionary<string, int[]>();

        private ICountRepository countRepository;

        public CountService()
            : this(new CountRepository())
        {
        }

        public CountService(ICountRepository countRepository)
        {
            this.countRepository = countRepository;
        }

        /// <summary>
        /// 登记租户类型的总数计数。
        /// </summary>
        public void RegisterCounts(string tenantTypeId)
        {
            if (!string.IsNullOrEmpty(tenantTypeId))
            {
                // Registering the same tenant type again has no effect.
                registeredCounts[tenantTypeId] = true;
            }
        }

        /// <summary>
        /// 登记租户类型的每日计数：此后它的计数变化同时按天记录。
        /// </summary>
        public void RegisterCountPerDay(string tenantTypeId)
        {
            if (!string.IsNullOrEmpty(tenantTypeId))
            {
                registeredCounts[tenantTypeId] = true;
                registeredCountsPerDay[tenantTypeId] = true;
            }
        }

        /// <summary>
        /// 登记租户类型某计数类型的阶段计数（最近若干天的和）。
        /// </summary>
        public void RegisterStageCount(string tenantTypeId, string countType, params int[] stageDays)
        {
            // A call without a tenant type or without stage days registers nothing.
            if (string.IsNullOrEmpty(tenantTypeId) || stageDays == null || stageDays.Length == 0)
            {
                return;
            }
            RegisterCountPerDay(tenantTypeId);
            // Example: (30, 7, 7, -1) is stored as [7, 30]. If all values are 0 or less, an empty
            // array is stored, but the tenant type is still registered for per-day counting.
            registeredStageDays[GetStageKey(tenantTypeId, countType)] = stageDays.Where(d => d > 0).Distinct().OrderBy(d => d).ToArray();
        }

        /// <summary>
        /// 改变对象的计数。
        /// </summary>
        /// <param name="tenantTypeId">租户类型ID</param>
        /// <param name="objectId">计数对象ID</param>
        /// <param name="countType">计数类型</param>
        /// <param name="changeCount">变化数（可为负）</param>
        /// <param name="isRealTime">是否即时计数；计数都直接写入，此参数只为调用方表明意图</param>
        public void ChangeCount(string tenantTypeId, long objectId, string countType, int changeCount = 1, bool isRealTime = true)
        {
            if (string.IsNullOrEmpty(tenantTypeId) || changeCount == 0)
            {
                return;
            }
            // Changes made before RegisterCountPerDay or RegisterStageCount was called have no
            // daily rows.
            bool perDay = registeredCountsPerDay.ContainsKey(tenantTypeId);
            countRepository.ChangeCount(tenantTypeId, countType, objectId, changeCount, perDay);
            if (perDay)
            {
                int[] stageDays;
                // With stages [7, 30], daily rows dated before today's UTC date minus 30 days are
                // deleted. This runs on every change.
                if (registeredStageDays.TryGetValue(GetStageKey(tenantTypeId, countType), out stageDays) && stageDays.Length > 0)
                {
                    // 每日计数只需保留到最长的阶段
                    countRepository.DeletePerDayCountsBefore(tenantTypeId, countType, DateTime.UtcNow.Date.AddDays(-stageDays.Max()));
                }
            }
        }

        /// <summary>
        /// 获取对象某种计数的总数。
        /// </summary>
        public int Get(string tenantTypeId, string countType, long objectId)
        {
            // Returns the repository's total for the triple; unregistered tenant types can still
            // be read.
            return countRepository.Get(tenantTypeId, countType, objectId);
        }

        private static string GetStageKey(string tenantTypeId, string countType)
        {
            // A null countType gives the same key as an empty one, for example "blog:".
            return tenantTypeId + ":" + (countType ?? string.Empty);
        }
    }
}
