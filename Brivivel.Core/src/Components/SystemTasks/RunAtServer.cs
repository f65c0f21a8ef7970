/*
 * Selects which of three server kinds something runs at.
 */
namespace Brivivel.Core.Components.SystemTasks
{
    public enum RunAtServer
    {
        Master,
        Slave,
        Search
    }
}
