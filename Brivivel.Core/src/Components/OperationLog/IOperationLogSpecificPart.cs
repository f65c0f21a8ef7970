/*
 * Holds the settable log fields an IOperationLogSpecificPartProcesser fills: application, source,
 * operation type, target object and description.
 */
namespace Brivivel.Core.Components.OperationLog
{
    public interface IOperationLogSpecificPart
    {
        int ApplicationId { get; set; }
        string Source { get; set; }
        string OperationType { get; set; }
        string OperationObjectName { get; set; }
        long OperationObjectId { get; set; }
        string Description { get; set; }
    }
}
