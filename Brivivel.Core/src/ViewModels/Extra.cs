/*
 * Three fixed values run 0 to 2: Enable, Text and Link.
 */
namespace Brivivel.Core.ViewModels
{
    public enum Extra
    {
        Enable = 0,

        Text = 1,

        Link = 2
    }
}
