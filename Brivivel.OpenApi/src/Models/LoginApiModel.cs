namespace Brivivel.OpenApi.Models
{
    /// <summary>
    /// 用帐号密码登录
    /// </summary>
    public class LoginApiModel
    {
        /// <summary>帐号</summary>
        public string UserName { get; set; }

        /// <summary>密码</summary>
        public string Password { get; set; }
    }
}
