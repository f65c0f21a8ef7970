/*
 * Awards or charges user points for wiki activity through PointService, skipping drafts and wikis
 * with a positive ReferenceId. Creation and deletion are booked to the wiki's creator. An update
 * is booked to the modifier only when the fetched histories hold no entry modified by that user.
 */
using Brivivel.Core.Components.Points;
using Brivivel.Events;
using System;
using System.Linq;

namespace Brivivel.Core.Components.Wikies.EventModules
{
    public class WikiPointEventModule : IEventModule
    {
        public PointService pointService { get; set; }

        public WikiService wikiService { get; set; }

        public void RegisterEventHandler()
        {
            EventBus<Wiki>.Instance().After += Wiki_After;
        }

        private void Wiki_After(Wiki wiki, CommonEventArgs eventArgs)
        {
            string itemKey = string.Empty;
            string message = string.Empty;

            if (wiki.IsDraft || wiki.ReferenceId > 0)
            {
                return;
            }

            if (eventArgs.EventOperationType == EventOperationType.Instance().Create())
            {
                itemKey = PointItemKeys.Instance().CreateWiki();
                message = "撰写文章，系统奖励积分";

                pointService.AddUserPoint(wiki.UserCreated, itemKey, message);
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Update())
            {
                //修改的第一次计算积分
                var histories = wikiService.GetHistories(wiki.Id, 10000, 1);
                // This counts the returned history entries by the current modifier; zero means
                // this user's first edit, which earns points, and any later edit by the same user
                // earns nothing.
                if (histories.Count(n => n.UserModified == wiki.UserModified) == 0)
                {
                    itemKey = PointItemKeys.Instance().EditWiki();
                    message = "编辑文章，系统奖励积分";
                    pointService.AddUserPoint(wiki.UserModified, itemKey, message);
                }
            }
            else if (eventArgs.EventOperationType == EventOperationType.Instance().Delete())
            {
                itemKey = PointItemKeys.Instance().DeleteWiki();
                message = "删除文章，系统扣除积分";
                // Deletion books the DeleteWiki item against the creator, not against whoever
                // deleted the wiki.
                pointService.AddUserPoint(wiki.UserCreated, itemKey, message);
            }
        }
    }
}
