/*
 * Pairs a tenant type and count type with an int array of StageDays.
 */
namespace Brivivel.Core.Components.Counting
{
    public interface ICountRegister
    {
        string TenantTypeId { get; }
        
        string CountType { get; }

        int[] StageDays { get; }
    }
}
