/*
 * Supplies the "FinishProject" operation type that ProjectTaskEventModule matches to finish
 * project tasks.
 */
namespace Brivivel.Project.Extensions
{
    using Brivivel.Events;
    public static class ProjectEventOperationTypeExtensions
    {
        public static string FinishProject(this EventOperationType operationType)
        {
            return "FinishProject";
        }
    }
}
