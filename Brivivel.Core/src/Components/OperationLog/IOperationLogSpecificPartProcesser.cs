/*
 * Fills an IOperationLogSpecificPart from an entity and event operation type; the second overload
 * also receives the entity's historyData.
 */
namespace Brivivel.Core.Components.OperationLog
{
    public interface IOperationLogSpecificPartProcesser<TEntity>
    {
        void Process(TEntity entity, string eventOperationType, IOperationLogSpecificPart operationLogSpecificPart);

        void Process(TEntity entity, string eventOperationType, TEntity historyData, IOperationLogSpecificPart operationLogSpecificPart);
    }
}
