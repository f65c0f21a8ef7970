namespace Brivivel.Core.TenantTypes
{
    /// <summary>
    /// Values 0 to 3; None means no target is given.
    /// </summary>
    public enum PageTarget
    {
        None = 0,

        Self = 1,

        Blank = 2,

        Slide = 3,

        // The name a project's tenant provider gives; no page handles a portal target, so it is
        // the same as giving none.
        Portal = None
    }
}
