using Brivivel.Core.Components.Users;

namespace Brivivel.Core.Security.Authentication
{
    /// <summary>
    /// Sign-in state for the current request.
    /// </summary>
    public interface IAuthenticationService
    {
        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="user">登录的用户对象</param>
        /// <param name="rememberPassword">是否记住账户密码</param>
        void SignIn(User user,bool rememberPassword);
        
        /// <summary>
        /// 用户退出
        /// </summary>
        void SignOut();

        /// <summary>
        /// 查询当前用户对象
        /// </summary>
        /// <returns>当前登录用户对象</returns>
        User GetAuthenticatedUser();
    }
}
