/*
 * Task that resolves all ISearcher instances from the container and calls Optimize on each engine
 * that is a SearchEngine, leaving other engine types untouched.
 */
using System.Collections.Generic;
using Brivivel.Environment;
using Brivivel.Search;

namespace Brivivel.Core.Components.SystemTasks.Tasks
{
    /// <summary>
    ///  优化Lucene索引系统任务
    /// </summary>
    public class LuceneIndexOptimizeTask : ITask
    {
        /// <summary>
        /// 开始执行任务
        /// </summary>
        public void Execute(SystemTask taskDetail)
        {
            var searchers = DIContainer.Resolve<IEnumerable<ISearcher>>();
            foreach (var searcher in searchers)
            {
                // The type check guards the cast, so a searcher with a different engine type is
                // simply skipped.
                if (searcher.SearchEngine is SearchEngine)
                {
                    ((SearchEngine) searcher.SearchEngine).Optimize();
                }
            }
        }

    }
}
