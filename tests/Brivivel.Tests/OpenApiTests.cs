using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Brivivel.Tests
{
    /// <summary>
    /// The open API (013) of the site that test.sh starts, as the mobile and desktop clients call it.
    /// </summary>
    public class OpenApiTests
    {
        private static readonly string siteUrl = ConfigurationManager.AppSettings["TestSiteUrl"];

        private static HttpClient Client()
        {
            return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(siteUrl) };
        }

        private static JObject Call(HttpClient client, HttpMethod method, string url, string json = null)
        {
            var request = new HttpRequestMessage(method, url) { Content = new StringContent(json ?? string.Empty, Encoding.UTF8, "application/json") };
            var response = client.SendAsync(request).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JObject.Parse(response.Content.ReadAsStringAsync().Result);
        }

        private static HttpClient SignedIn(string userName)
        {
            var client = Client();
            Assert.True((bool)Call(client, HttpMethod.Post, "api/Account/Login", "{\"UserName\":\"" + userName + "\",\"Password\":\"User@123\"}")["status"]);
            return client;
        }

        [Fact]
        public void TwoClientsTalkInADiscussionAndTheMessageIsUnreadUntilRead()
        {
            var zhangsan = SignedIn("zhangsan");
            Assert.Equal("我的公司", (string)Call(zhangsan, HttpMethod.Get, "api/Team/GetUserTeams")["data"]["Organization"][0]["TeamName"]);
            long discussionId = (long)Call(zhangsan, HttpMethod.Post, "api/Team/CreateDiscussion?userIds=3")["data"]["Id"];
            string body = "你好 " + Guid.NewGuid();
            long sessionId = (long)Call(zhangsan, HttpMethod.Post, "api/Message/SendTextMessage", "{\"OwnerId\":" + discussionId + ",\"OwnerType\":\"Discussion\",\"Body\":\"" + body + "\"}")["data"]["SessionId"];

            var lisi = SignedIn("lisi");
            var unread = (JArray)Call(lisi, HttpMethod.Get, "api/Message/GetUnReadMessages?sessionId=" + sessionId)["data"];
            Assert.Equal(body, (string)Assert.Single(unread)["Message"]);
            Call(lisi, HttpMethod.Post, "api/Message/ReadSession?sessionId=" + sessionId);
            Assert.Empty((JArray)Call(lisi, HttpMethod.Get, "api/Message/GetUnReadMessages?sessionId=" + sessionId)["data"]);
        }

        [Fact]
        public void AWrongPasswordAndAMissingSignInAreRefused()
        {
            var client = Client();
            var login = Call(client, HttpMethod.Post, "api/Account/Login", "{\"UserName\":\"zhangsan\",\"Password\":\"wrong\"}");
            Assert.False((bool)login["status"]);
            Assert.Equal(HttpStatusCode.Unauthorized, client.GetAsync("api/Team/GetUserTeams").Result.StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, client.GetAsync("api/Communication/GetReceivers?sessionId=1").Result.StatusCode);
        }

        [Fact]
        public void TheHelpPageListsTheApiWithItsDocumentation()
        {
            string page = Client().GetStringAsync("Help").Result;
            Assert.Contains("api/Message/SendTextMessage", page);
            Assert.Contains("用帐号密码登录", page);
        }
    }
}
