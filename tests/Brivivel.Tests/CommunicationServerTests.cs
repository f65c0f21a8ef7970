/*
 * Runs the communication server end to end over loopback sockets. The fixture shortens the
 * heartbeat limit, starts an HttpListener in the site's place on a free port, points HBDataSources
 * at it and starts the server; xUnit builds one fixture for the whole test class, so every test
 * shares one server and one site and uses its own user ids. RecordingClient puts one delegate per
 * frame type on a SocketClient, all feeding one BlockingCollection, and Next drains that
 * collection until a frame of the wanted type arrives or time runs out. Each test logs in with a
 * token made from the service token and the user id, then sends frames and waits for the ones it
 * expects.
 */
using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Brivivel.CommunicationServer;
using Brivivel.CommunicationServer.Model;
using Brivivel.CommunicationService;
using Brivivel.DeviceTokeService;
using Brivivel.Security;
using Xunit;

namespace Brivivel.Tests
{
    /// <summary>
    /// Starts the communication server on a free loopback port, with a small HTTP listener in the
    /// site's place that answers the member list of a session.
    /// </summary>
    public class CommunicationServerFixture : IDisposable
    {
        public const string ServiceToken = "test-service-token";
        public const string BulletinBoardToken = "test-bulletin-board-token";
        public int Port { get; private set; }
        private readonly HttpListener site = new HttpListener();
        private readonly Brivivel.CommunicationServer.CommunicationServer server;

        public CommunicationServerFixture()
        {
            // Three seconds in ticks (3 × 10,000,000 = 30,000,000); the heartbeat test stays
            // silent for about five seconds so that it goes past this limit.
            SocketHelper.MaxHeartbeatTick = 3 * (int)TimeSpan.TicksPerSecond;
            int sitePort = FreePort();
            // HttpListener prefixes must end in "/", so the site URL keeps its trailing slash.
            site.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", sitePort));
            site.Start();
            // A background thread does not keep the test process alive after the tests end.
            new Thread(AnswerSite) { IsBackground = true }.Start();

            Port = FreePort();
            server = new Brivivel.CommunicationServer.CommunicationServer(Port);
            // The site address and both tokens are set before Start.
            HBDataSources.SiteUrl = string.Format("http://127.0.0.1:{0}/", sitePort);
            HBDataSources.TokenForService = ServiceToken;
            HBDataSources.TokenForBulletinBoard = BulletinBoardToken;
            server.Start();
        }

        private void AnswerSite()
        {
            // When Dispose stops the listener, a GetContext that is waiting throws
            // HttpListenerException, and that return ends the thread.
            while (site.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = site.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                // Only the GetReceivers path with the literal header "Basic " plus the service
                // token gets members 1 and 2, whatever the session; every other request gets
                // status false.
                bool allowed = context.Request.Url.AbsolutePath == "/api/Communication/GetReceivers"
                    && context.Request.Headers["Authorization"] == "Basic " + ServiceToken;
                byte[] body = Encoding.UTF8.GetBytes(allowed ? "{\"status\":true,\"data\":[1,2]}" : "{\"status\":false}");
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>
        /// Port 0 lets the system pick a free loopback port. The listener is stopped at once and
        /// only the number is returned.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            // Stops the server first and the site after it.
            server.Stop();
            site.Stop();
        }
    }

    /// <summary>
    /// A client of the tests: a SocketClient that records every frame the server sends it.
    /// </summary>
    public class RecordingClient : ISocketDelegate
    {
        private readonly byte type;
        /// <summary>
        /// Shared by every delegate of one client, so frames of all registered types queue here in
        /// arrival order.
        /// </summary>
        private readonly BlockingCollection<SocketData> received;

        private RecordingClient(byte type, BlockingCollection<SocketData> received)
        {
            this.type = type;
            this.received = received;
        }

        public byte SocketType()
        {
            return type;
        }

        public bool Handle(SocketData data, Socket socket, SocketHelper helper)
        {
            received.Add(data);
            return true;
        }

        /// <summary>
        /// Frames that come on a TSocket are not recorded.
        /// </summary>
        public bool Handle(SocketData data, TSocket socket, SocketHelper helper)
        {
            return false;
        }

        public static SocketClient Connect(int port, BlockingCollection<SocketData> received)
        {
            var client = new SocketClient("127.0.0.1", port);
            // One delegate for each listed type. All of them add to the same collection.
            foreach (byte t in new byte[] { 1, 2, 3, 4, 6, 8, 16, 17, 20 })
            {
                client.SocketHelper.AddSocketDelegat(new RecordingClient(t, received));
            }
            client.Start();
            return client;
        }

        /// <summary>
        /// Frames of other types are taken and thrown away, so a later call cannot see them. The
        /// wait left is worked out again on each pass and clamped at zero: with 3000 ms given and
        /// 1200 ms gone, TryTake waits 1800 ms. Returns null once time runs out.
        /// </summary>
        public static SocketData Next(BlockingCollection<SocketData> received, byte type, int milliseconds)
        {
            SocketData data;
            var end = DateTime.Now.AddMilliseconds(milliseconds);
            while (received.TryTake(out data, Math.Max(0, (int)(end - DateTime.Now).TotalMilliseconds)))
            {
                if (data.SocketDataType == type)
                {
                    return data;
                }
            }
            return null;
        }
    }

    public class CommunicationServerTests : IClassFixture<CommunicationServerFixture>
    {
        private readonly CommunicationServerFixture fixture;

        public CommunicationServerTests(CommunicationServerFixture fixture)
        {
            this.fixture = fixture;
        }

        private SocketClient Login(long userId, string token, BlockingCollection<SocketData> received)
        {
            var client = RecordingClient.Connect(fixture.Port, received);
            client.Send(new SocketData(1, new LoginModel { ItemId = userId, Token = token, ClientType = ClientType.Web }));
            return client;
        }

        /// <summary>
        /// A user's token is HashEncrypt of the service token and the user id as text. Giving user
        /// 7 the token made for 8 is what AWrongTokenIsRefused relies on.
        /// </summary>
        private static string UserToken(long userId)
        {
            return new HashEncrypt().Encrypt(CommunicationServerFixture.ServiceToken, userId.ToString());
        }

        [Fact]
        public void LoggedInUsersExchangeAMessage()
        {
            var first = new BlockingCollection<SocketData>();
            var second = new BlockingCollection<SocketData>();
            var sender = Login(1, UserToken(1), first);
            // Waits for the type 1 reply before the second login, so both users are known to the
            // server before the message is sent.
            Assert.NotNull(RecordingClient.Next(first, 1, 3000));
            Login(2, UserToken(2), second);
            Assert.NotNull(RecordingClient.Next(second, 1, 3000));

            // The site answers members 1 and 2 for any session, so session 9 reaches user 2.
            sender.Send(new SocketData(16, new MessageModel { SessionId = 9, SenderId = 1, Message = "你好" }));

            var message = RecordingClient.Next(second, 16, 3000);
            Assert.NotNull(message);
            Assert.Equal("你好", JsonHelper.ParseFromJson<MessageModel>(message.Body).Message);
        }

        [Fact]
        public void ADeviceTokenSentByAClientIsStoredAndRemoved()
        {
            var received = new BlockingCollection<SocketData>();
            var client = Login(11, UserToken(11), received);
            Assert.NotNull(RecordingClient.Next(received, 1, 3000));

            client.Send(new SocketData(21, new DeviceTokenModel { UserId = 11, DeviceType = DeviceType.IOS, Token = "device-11", Operation = Operation.Add }));
            // Type 21 is not registered on RecordingClient, so the test waits for a type 4 frame
            // instead.
            Assert.NotNull(RecordingClient.Next(received, 4, 3000));
            Assert.Equal("device-11", DeviceTokeService.DeviceTokeService.GetUserDeviceToken(DeviceType.IOS, 11));

            var othersReceived = new BlockingCollection<SocketData>();
            var other = Login(12, UserToken(12), othersReceived);
            Assert.NotNull(RecordingClient.Next(othersReceived, 1, 3000));
            // User 12 asks to remove user 11's token; the assertion below checks that 11's token
            // is still there afterwards.
            other.Send(new SocketData(21, new DeviceTokenModel { UserId = 11, DeviceType = DeviceType.IOS, Operation = Operation.Remove }));
            other.Send(new SocketData(21, new DeviceTokenModel { UserId = 12, DeviceType = DeviceType.IOS, Token = "device-12", Operation = Operation.Add }));
            // Only one type 4 frame is awaited for the two requests sent just above.
            Assert.NotNull(RecordingClient.Next(othersReceived, 4, 3000));
            Assert.Equal("device-11", DeviceTokeService.DeviceTokeService.GetUserDeviceToken(DeviceType.IOS, 11));

            client.Send(new SocketData(21, new DeviceTokenModel { UserId = 11, DeviceType = DeviceType.IOS, Operation = Operation.Remove }));
            Assert.NotNull(RecordingClient.Next(received, 4, 3000));
            Assert.Null(DeviceTokeService.DeviceTokeService.GetUserDeviceToken(DeviceType.IOS, 11));
        }

        [Fact]
        public void ABulletinBoardSignsInWithTheConfiguredTokenOnly()
        {
            var refused = new BlockingCollection<SocketData>();
            // A literal that is not the configured bulletin board token must get no type 1 frame
            // within 1.5 s.
            RecordingClient.Connect(fixture.Port, refused).Send(new SocketData(1, new LoginModel { ItemId = 31, Token = "BULLETIN_BOARD_TOKEN", ClientType = ClientType.BulletinBoard }));
            Assert.Null(RecordingClient.Next(refused, 1, 1500));

            var received = new BlockingCollection<SocketData>();
            RecordingClient.Connect(fixture.Port, received).Send(new SocketData(1, new LoginModel { ItemId = 32, Token = CommunicationServerFixture.BulletinBoardToken, ClientType = ClientType.BulletinBoard }));
            Assert.NotNull(RecordingClient.Next(received, 1, 3000));
        }

        [Fact]
        public void AWrongTokenIsRefused()
        {
            var received = new BlockingCollection<SocketData>();
            Login(7, UserToken(8), received);

            Assert.Null(RecordingClient.Next(received, 1, 1500));
            // Sockets are looked up by the user id as text together with the client type.
            Assert.False(Brivivel.CommunicationServer.CommunicationServer.GetServer().SocketHelper.ContainsSocket("7", ClientType.Web));
        }

        [Fact]
        public void HeartbeatsKeepAClientLoggedInAndSilenceLogsItOut()
        {
            var beating = new BlockingCollection<SocketData>();
            var silent = new BlockingCollection<SocketData>();
            var beatingClient = Login(5, UserToken(5), beating);
            Assert.NotNull(RecordingClient.Next(beating, 1, 3000));
            Login(6, UserToken(6), silent);
            Assert.NotNull(RecordingClient.Next(silent, 1, 3000));

            // Five heartbeats one second apart, about five seconds in all, which is past the
            // three-second limit the fixture set.
            for (int i = 0; i < 5; i++)
            {
                beatingClient.Send(new SocketData(2, string.Empty));
                Thread.Sleep(1000);
            }

            var helper = Brivivel.CommunicationServer.CommunicationServer.GetServer().SocketHelper;
            // Type 2 frames sent back during the loop are already queued, so 100 ms is enough.
            Assert.NotNull(RecordingClient.Next(beating, 2, 100));
            Assert.True(helper.ContainsSocket("5", ClientType.Web));
            // The silent client should get a type 8 frame within two seconds, and after that its
            // socket is no longer registered.
            Assert.NotNull(RecordingClient.Next(silent, 8, 2000));
            Assert.False(helper.ContainsSocket("6", ClientType.Web));
        }
    }
}
