namespace Brivivel.Core.Settings
{
    /// <summary>
    /// Length limits shared by validation; all of them count characters of the text.
    /// </summary>
    public static class TextLengthSettings
    {
        /// <summary>
        /// 正文的最大长度
        /// </summary>
        public const int BODY_MAXLENGTH = 100000;

        /// <summary>
        /// 正文的最小长度
        /// </summary>
        public const int BODY_MINLENGTH = 1;

        /// <summary>
        /// 名称的最大长度
        /// </summary>
        public const int NAME_MAXLENGTH = 32;

        /// <summary>
        /// 名称的最小长度
        /// </summary>
        public const int NAME_MINLENGTH = 1;

        /// <summary>
        /// 题目的最大长度
        /// </summary>
        public const int SUBJECT_MAXLENGTH = 64;

        /// <summary>
        /// 题目的最小长度
        /// </summary>
        public const int SUBJECT_MINLENGTH = 1;

        /// <summary>
        /// 说明的最大长度
        /// </summary>
        public const int DESCRIPTION_MAXLENGTH = 200;
    }
}
