namespace Brivivel.Imaging.Filters
{
    /// <summary>
    /// How an image is brought to a size.
    /// </summary>
    public enum ResizeMethod
    {
        /// <summary>
        /// 等比缩放到指定尺寸以内(never enlarged)
        /// </summary>
        Scale,

        /// <summary>
        /// 缩放并居中裁剪为指定尺寸
        /// </summary>
        Crop,

        /// <summary>
        /// 大于指定尺寸时裁剪,否则等比缩放
        /// </summary>
        AutoCrop
    }
}
