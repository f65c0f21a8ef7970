namespace Brivivel.Core.Components.Attitudes
{
    /// <summary>
    /// Unidirection is 0 and Bidirection is 1. Keep these numbers fixed if the mode is stored as an
    /// int.
    /// </summary>
    public enum AttitudeMode
    {
        /// <summary>
        /// 单向模式
        /// </summary>
        Unidirection = 0,
        /// <summary>
        /// 双向模式
        /// </summary>
        Bidirection = 1
    }
}
