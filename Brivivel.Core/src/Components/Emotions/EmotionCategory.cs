using System.Collections.Generic;

namespace Brivivel.Core.Components.Emotions
{
    /// <summary>
    /// 表情分类：表情图片目录下的一个子目录。
    /// </summary>
    public class EmotionCategory
    {
        /// <summary>
        /// 分类名称（子目录名）
        /// </summary>
        public string CategoryName { get; set; }

        /// <summary>
        /// 分类下的表情
        /// </summary>
        public IList<Emotion> Emotions { get; set; }
    }
}
