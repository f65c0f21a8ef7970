// Replacement written for this project for System.Web.Optimization, a library that no registry here serves.
namespace System.Web.Optimization
{
    /// <summary>
    /// Changes the content of one file included in a bundle.
    /// </summary>
    public interface IItemTransform
    {
        string Process(string includedVirtualPath, string input);
    }
}
