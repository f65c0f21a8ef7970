namespace Brivivel.Core.TenantTypes
{
    /// <summary>
    /// None means no target is given.
    /// </summary>
    public enum PageTarget
    {
        None = 0,

        Self = 1,

        Blank = 2,

        Slide = 3,

        /// <summary>在门户页面中打开</summary>
        Portal = 4
    }
}
