/*
 * Checks the running site together with the communication server and the background scheduler. For
 * pushes, a socket client logs in to the server as zhangsan with a token fetched from the site and
 * collects every frame it receives in a blocking collection. A test then acts on the site as lisi
 * and asks RecordingClient.Next for a frame of a given type. The mail test points a new outbox at
 * a local TCP listener, queues a mail that is already due, and waits for the site's scheduler to
 * deliver it without any call from the test. The first test only reads the home page's markup.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Brivivel.CommunicationServer.Model;
using Brivivel.CommunicationService;
using Brivivel.Core.Components.Email;
using Brivivel.Core.Components.Email.Repositories;
using Brivivel.Environment;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Brivivel.Tests
{
    /// <summary>
    /// The site, the communication server and the background tasks as test.sh starts them: the
    /// site's pushes reach a user's client through the server, and the site's scheduler sends mail.
    /// </summary>
    [Collection("Core")]
    public class SiteJoinsTests
    {
        /// <summary>
        /// These api calls answer in JSON; parsing throws if an HTML page comes back instead.
        /// </summary>
        private static JObject PostJson(HttpClient client, string url, params string[] fields)
        {
            return JObject.Parse(Site.Post(client, url, fields));
        }

        /// <summary>zhangsan's client, logged in to the server with the token that the site gives it.</summary>
        private static BlockingCollection<SocketData> ZhangsansClient()
        {
            // The token is read from the data property of the site's token api, called in
            // zhangsan's session; this sign-in follows redirects.
            string token = (string)JObject.Parse(Site.SignIn("zhangsan").GetStringAsync("api/Communication/GetToken").Result)["data"];
            var received = new BlockingCollection<SocketData>();
            var client = RecordingClient.Connect(int.Parse(TestSettings.AppSetting("TestCommunicationServerPort")), received);
            // Frame type 1 carries the login, with ItemId 2 as zhangsan's user id. A type 1 frame
            // must come back before the collection is returned, so later pushes are awaited only
            // after login.
            client.Send(new SocketData(1, new LoginModel { ItemId = 2, Token = token, ClientType = ClientType.Web }));
            Assert.NotNull(RecordingClient.Next(received, 1, 5000));
            return received;
        }

        [Fact]
        public void TheHomesQuickPublishAndInformationFlowListOnlyTheItemsOfItsArea()
        {
            string home = Site.Get(Site.SignIn("zhangsan"), "Home");

            // 发通知 and 通知 are shown in the home's area; the team library of the information flow only in a group's.
            Assert.Contains("isNotice=True", home);
            Assert.Contains("activityItemKey=CreateNotice", home);
            Assert.DoesNotContain("TeamKnowledgeBaseInTab", home);
        }

        [Fact]
        public void ADiscussionRenamedOnTheSiteReachesItsMembersClient()
        {
            var received = ZhangsansClient();
            var lisi = Site.SignIn("lisi");
            // lisi creates a discussion with zhangsan (2) and renames it. The name is escaped into
            // the query string because it holds non-ASCII text.
            long discussionId = (long)PostJson(lisi, "api/Team/CreateDiscussion?userIds=2")["data"]["Id"];
            string name = "讨论" + Guid.NewGuid().ToString("N").Substring(0, 6);

            Assert.True((bool)PostJson(lisi, "api/Team/RenameDiscussion?discussionId=" + discussionId + "&name=" + Uri.EscapeDataString(name))["status"]);

            // The push comes as a type 17 frame whose body is UTF-8 JSON carrying the new name.
            var push = RecordingClient.Next(received, 17, 10000);
            Assert.NotNull(push);
            Assert.Equal(name, (string)JObject.Parse(Encoding.UTF8.GetString(push.Body))["Name"]);
        }

        [Fact]
        public void ARequestSentOnTheSiteReachesItsReceiversClient()
        {
            var received = ZhangsansClient();

            // lisi's request to user 2 must reach zhangsan as a type 20 frame whose ReceiveId is
            // 2.
            Site.Post(Site.SignIn("lisi"), "UserShip/AddUserShip", "invitationType", "UserShipAddSuperior", "userIds", "2");

            var push = RecordingClient.Next(received, 20, 10000);
            Assert.NotNull(push);
            Assert.Equal(2, (long)JObject.Parse(Encoding.UTF8.GetString(push.Body))["ReceiveId"]);
        }

        [Fact]
        public void TheSchedulersSendMailTaskSendsAQueuedMailByItself()
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint for
            // the outbox.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            string received = null;
            // A background thread does not keep the test process alive if no mail ever arrives.
            var receiver = new Thread(() => received = CoreTests.ReceiveOneMail(listener)) { IsBackground = true };
            receiver.Start();
            DIContainer.Resolve<EmailService>().CreateOutbox(new EmailOutbox { EmailAddress = "site@example.test", Host = "127.0.0.1", Port = ((IPEndPoint)listener.LocalEndpoint).Port, DailyLimit = 100 });
            // A NextTryTime one minute in the past, in UTC like DateCreated, makes the item due at
            // once.
            DIContainer.Resolve<IEmailQueueRepository>().Insert(new EmailQueueItem { MailFrom = "site@example.test", MailTo = "scheduled@example.test", Subject = "提醒", Body = "定时发送", NextTryTime = DateTime.UtcNow.AddMinutes(-1), DateCreated = DateTime.UtcNow });

            // SendEmailTask's rule in the SystemTask table runs it at second 30 of every minute.
            Assert.True(receiver.Join(TimeSpan.FromSeconds(75)));
            // received is read only after Join returned true, so the receiver thread has finished
            // writing it.
            listener.Stop();
            Assert.Contains("scheduled@example.test", received);
        }
    }
}
