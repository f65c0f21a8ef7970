namespace Brivivel.Core.Components.Emotions
{
    /// <summary>
    /// 表情：正文里写作 [Description]，显示为 ImageUrl 的图片。
    /// </summary>
    public class Emotion
    {
        /// <summary>
        /// 表情描述（图片文件名去掉扩展名）
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 表情图片的地址
        /// </summary>
        public string ImageUrl { get; set; }
    }
}
