// Plain stand-in written for this project for NPinyin, which no registry here serves. Spelling
// Chinese characters in pinyin needs a table of every character's reading, which this stand-in
// does not have: GetPinyin keeps Latin text and leaves Chinese characters as they are.
// GetInitials uses what .NET itself offers: the 3755 common characters (GB2312 level 1) are
// ordered by their pinyin, so the initial of one of them follows from its GB2312 code; rarer
// characters stay as they are. Heteronyms take the reading of their place in that order.
using System.Text;

namespace NPinyin
{
    /// <summary>
    /// Pinyin of Chinese text, as far as it can be had without a reading table.
    /// </summary>
    public static class Pinyin
    {
        /// <summary>
        /// The first GB2312 code of each initial's characters, and the initials in the same order.
        /// </summary>
        private static readonly int[] initialStarts =
        {
            0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC,
            0xC2E8, 0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9,
            0xD4D1
        };

        private const string initials = "ABCDEFGHJKLMNOPQRSTWXYZ";

        /// <summary>
        /// The end (exclusive) of GB2312 level 1.
        /// </summary>
        private const int levelOneEnd = 0xD7FA;

        private static readonly Encoding gb2312 = GetGb2312();

        /// <summary>
        /// The text in pinyin. Without a reading table, Chinese characters are kept as they are;
        /// other text is kept too.
        /// </summary>
        public static string GetPinyin(string text)
        {
            return text;
        }

        /// <summary>
        /// The initials of the text: each common Chinese character becomes the capital initial of its
        /// pinyin; every other character is kept.
        /// </summary>
        public static string GetInitials(string text)
        {
            if (string.IsNullOrEmpty(text) || gb2312 == null)
            {
                return text;
            }
            var result = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                result.Append(GetInitial(c));
            }
            return result.ToString();
        }

        private static char GetInitial(char c)
        {
            if (c < 0x4E00 || c > 0x9FFF)
            {
                return c;
            }
            byte[] bytes = gb2312.GetBytes(c.ToString());
            if (bytes.Length != 2)
            {
                return c;
            }
            int code = (bytes[0] << 8) | bytes[1];
            if (code < initialStarts[0] || code >= levelOneEnd)
            {
                return c;
            }
            int index = initialStarts.Length - 1;
            while (code < initialStarts[index])
            {
                index--;
            }
            return initials[index];
        }

        private static Encoding GetGb2312()
        {
            try
            {
                return Encoding.GetEncoding(936, EncoderFallback.ReplacementFallback, DecoderFallback.ReplacementFallback);
            }
            catch (System.ArgumentException)
            {
                return null;
            }
            catch (System.NotSupportedException)
            {
                return null;
            }
        }
    }
}
