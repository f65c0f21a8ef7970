/*
 * Enums for user-deletion methods, numbered 1 to 3, and for profile-completeness items.
 */
namespace Brivivel.Core.Components.Users
{
    public enum DeleteUserMethodEnum
    {
        /// <summary>
        /// 移交
        /// </summary>
        Move = 1,

        /// <summary>
        /// 交接
        /// </summary>
        TakeOver = 2,

        /// <summary>
        /// 删除
        /// </summary>
        Delete = 3
    }

    public enum ProfileIntegrityItems
    {
        Avatar,

        Birthday,

        /// <summary>
        /// The explicit 3 leaves 2 unused, and IM through Introduction follow as 4 to 8.
        /// </summary>
        HomeArea = 3,

        IM,

        Mobile,

        EducationExperience,

        WorkExperience,

        Introduction,
    }
}
