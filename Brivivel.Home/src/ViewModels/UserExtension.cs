/*
 * Copies a stored User into the profile form model, field by field. UserProfileVM.AsUser writes
 * these fields back, except UserName, which is only displayed and never written back.
 */
using Brivivel.Core.Components.Users;

namespace Brivivel.Home.ViewModels
{
    public static class UserExtension
    {
        public static UserProfileVM AsUserProfileVM(this User user)
        {
            return new UserProfileVM
            {
                UserName = user.UserName,
                UserId = user.UserId,
                TrueName = user.TrueName,
                School = user.School,
                QQ = user.QQ,
                NickName = user.NickName,
                Mobile = user.Mobile,
                Introduction = user.Introduction,
                Home = user.Home,
                Gender = user.Gender,
                ExtNumber = user.ExtNumber,
                Email = user.Email,
                Birthday = user.Birthday
            };
        }
    }
}
