/*
 * Runs a task; taskDetail is optional and defaults to null.
 */
namespace Brivivel.Core.Components.SystemTasks
{
    public interface ITask
    {
        void Execute(SystemTask taskDetail = null);
    }
}
