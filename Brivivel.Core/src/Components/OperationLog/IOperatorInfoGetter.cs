using Brivivel.Events;

namespace Brivivel.Core.Components.OperationLog
{
    /// <summary>
    /// Takes no arguments and returns OperatorInfo from Brivivel.Events.
    /// </summary>
    public interface IOperatorInfoGetter
    {
        OperatorInfo GetOperatorInfo();
    }
}
