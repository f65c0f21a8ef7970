namespace Brivivel.Core.Components.Attitudes
{
    /// <summary>
    /// 态度的样式，记录态度在UI上显示的样式
    /// </summary>
    public enum AttitudeStyle
    {
        /// <summary>
        /// 类似
        /// </summary>
        Like = 0,
        /// <summary>
        /// 支持/反对
        /// </summary>
        Support = 1,
        /// <summary>
        /// The 支持/反对 summary above belongs to Support (1). SupportOppose (2) has none.
        /// </summary>
        SupportOppose = 2,
        /// <summary>
        /// 顶/踩
        /// </summary>
        UpDown = 3
    }
}
