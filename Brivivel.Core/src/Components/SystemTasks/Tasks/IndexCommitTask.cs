/*
 * Task that asks each registered searcher's engine to commit, acting only on engines that are a
 * SearchEngine.
 */
using System.Collections.Generic;
using Brivivel.Environment;
using Brivivel.Search;

namespace Brivivel.Core.Components.SystemTasks.Tasks
{
    /// <summary>
    /// 检查索引任务
    /// </summary>
    public class IndexCommitTask : ITask
    {
        public void Execute(SystemTask taskDetail = null)
        {
            var searchers = DIContainer.Resolve<IEnumerable<ISearcher>>();
            foreach (var searcher in searchers)
            {
                // The type test keeps the cast from throwing when a searcher uses another engine
                // implementation.
                if (searcher.SearchEngine is SearchEngine)
                {
                    ((SearchEngine) searcher.SearchEngine).Commit();
                }
            }
        }

    }
}
