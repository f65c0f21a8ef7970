using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Brivivel.Tests
{
    /// <summary>
    /// The site as test.sh starts it (fastcgi-mono-server4 behind nginx), over HTTP.
    /// </summary>
    public class SiteTests
    {
        private static readonly string siteUrl = TestSettings.SiteUrl;

        private static string PostLogin(string userName, string password)
        {
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer() };
            using (var client = new HttpClient(handler) { BaseAddress = new Uri(siteUrl) })
            {
                var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "UserName", userName }, { "Password", password } });
                return client.PostAsync("Account/Login", form).Result.Content.ReadAsStringAsync().Result;
            }
        }

        [Fact]
        public void TheStartRanToItsEndAndTheLoginPageAnswers()
        {
            string log = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../020_BrivivelWeb/App_Data/Logs/log.txt"));
            Assert.Contains("站点已启动", log);

            using (var client = new HttpClient { BaseAddress = new Uri(siteUrl) })
            {
                string page = client.GetStringAsync("Account/Login").Result;
                Assert.Contains("name=\"UserName\"", page);
            }
        }

        [Fact]
        public void TheAdministratorSignsInAndSeesItsName()
        {
            string page = PostLogin("admin", "Admin@123");

            Assert.Contains("管理员", page);
            Assert.DoesNotContain("name=\"Password\"", page);
        }

        [Fact]
        public void AWrongPasswordOrAnEmptyUserNameKeepsTheLoginPageWithItsMessage()
        {
            Assert.Contains("用户名密码不匹配", PostLogin("admin", "wrong"));
            Assert.Contains("请输入用户名", PostLogin("", "Admin@123"));
        }
    }
}
