/*
 * Reads emoticon images from disk and puts them into text. GetEmotionCategories scans each
 * subfolder of the emoticon folder as one category and keeps the result in a static field shared
 * by all instances. EmoticonTransforms builds a lookup by description from that cached list and
 * replaces each bracketed description in a body with an image tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Brivivel.Utilities;

namespace Brivivel.Core.Components.Emotions
{
    /// <summary>
    /// 表情服务：从表情图片目录（EmotionDirectory 下每个子目录一个分类）读出表情，
    /// 并把正文里的 [描述] 换成表情图片。
    /// </summary>
    public class EmotionService
    {
        /// <summary>
        /// 表情图片目录
        /// </summary>
        public const string EmotionDirectory = "~/Content/Emotions";

        /// <summary>
        /// Extensions are lowercased before the check, so "Smile.PNG" counts as an image.
        /// </summary>
        private static readonly string[] imageExtensions = { ".gif", ".png", ".jpg", ".jpeg" };
        /// <summary>
        /// Matches 1 to 20 characters between square brackets, excluding brackets, line breaks,
        /// angle brackets and double quotes, so "[smile]" is a candidate but bracketed markup or
        /// multi-line text is not.
        /// </summary>
        private static readonly Regex emotionPattern = new Regex(@"\[([^\[\]\r\n<>""]{1,20})\]", RegexOptions.Compiled);
        /// <summary>
        /// The whole list reference is replaced and the list is never changed in place; volatile
        /// makes a newly built list visible to other threads.
        /// </summary>
        private static volatile IList<EmotionCategory> cachedCategories;

        /// <summary>
        /// 表情分类（按目录名排序，分类内按文件名排序）。
        /// </summary>
        /// <param name="useCache">是否使用上次读出的结果；false 时重读目录</param>
        public IList<EmotionCategory> GetEmotionCategories(bool useCache)
        {
            // The field is read once into a local so that the null check and the returned value
            // refer to the same list.
            IList<EmotionCategory> categories = cachedCategories;
            if (useCache && categories != null)
            {
                return categories;
            }
            categories = new List<EmotionCategory>();
            string root = WebUtility.GetPhysicalFilePath(EmotionDirectory);
            // A missing folder gives an empty list, and that empty list is cached as well.
            if (!string.IsNullOrEmpty(root) && Directory.Exists(root))
            {
                // Ordinal sorting keeps the order independent of culture.
                foreach (string directory in Directory.GetDirectories(root).OrderBy(d => d, StringComparer.Ordinal))
                {
                    string categoryName = Path.GetFileName(directory);
                    var emotions = Directory.GetFiles(directory)
                        .Where(f => imageExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                        .OrderBy(f => f, StringComparer.Ordinal)
                        .Select(f => new Emotion
                        {
                            Description = Path.GetFileNameWithoutExtension(f),
                            ImageUrl = WebUtility.ResolveUrl(EmotionDirectory + "/" + categoryName + "/" + Path.GetFileName(f))
                        })
                        .ToList();
                    categories.Add(new EmotionCategory { CategoryName = categoryName, Emotions = emotions });
                }
            }
            // If two threads rebuild at once, the last one to finish is kept.
            cachedCategories = categories;
            return categories;
        }

        /// <summary>
        /// 把正文里的 [描述] 换成对应的表情图片；没有对应表情的保持原样。
        /// </summary>
        public string EmoticonTransforms(string body)
        {
            // Text with no "[" cannot contain a tag, so the category lookup and dictionary build
            // are skipped.
            if (string.IsNullOrEmpty(body) || body.IndexOf('[') < 0)
            {
                return body;
            }
            var emotions = new Dictionary<string, Emotion>();
            foreach (EmotionCategory category in GetEmotionCategories(true))
            {
                foreach (Emotion emotion in category.Emotions)
                {
                    // A description found in several categories keeps the first one, in folder
                    // order; matching is case-sensitive.
                    if (!emotions.ContainsKey(emotion.Description))
                    {
                        emotions.Add(emotion.Description, emotion);
                    }
                }
            }
            if (emotions.Count == 0)
            {
                return body;
            }
            return emotionPattern.Replace(body, match =>
            {
                Emotion emotion;
                if (emotions.TryGetValue(match.Groups[1].Value, out emotion))
                {
                    // The description is HTML-encoded for the alt and title attributes, and the
                    // image URL is inserted as resolved.
                    string description = WebUtility.HtmlEncode(emotion.Description);
                    return string.Format("<img src=\"{0}\" alt=\"{1}\" title=\"{1}\" />", emotion.ImageUrl, description);
                }
                // An unknown description keeps the original text, brackets included.
                return match.Value;
            });
        }
    }
}
