/*
 * Keeps one process-wide socket connection to a message server and pushes chat, navigation,
 * membership and discussion-rename messages through it. Init reads the enable switch from
 * appSettings, connects with a handshake and starts two background loops. One loop sends a
 * heartbeat every five seconds and reconnects when it fails; the other retries queued messages
 * once per second. Send tries the live client first and falls back to the shared ConcurrentQueue,
 * so messages raised while disconnected wait for the queue loop. Init is the only place that sets
 * serviceEnabled, so until it runs with the switch on, every Send call returns without doing
 * anything.
 */
using Brivivel.CommunicationServer;
using Brivivel.CommunicationServer.Model;
using Brivivel.CommunicationService;
using Brivivel.Logging;
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Threading;

namespace Brivivel.Core.Communication
{
    public class CommunicationClient
    {
        public static SocketClient socketClient;
        /// <summary>
        /// Set true only after the handshake send succeeds. Send and CheckQueue use the client only
        /// while this flag is true and the client is non-null.
        /// </summary>
        public static bool connected = false;
        public static bool serviceEnabled;
        /// <summary>
        /// Created only in Init when the service is enabled. CheckQueue is the only code that
        /// dequeues from it; Send only enqueues.
        /// </summary>
        private static ConcurrentQueue<SocketData> messageQueue;

        public static void Init()
        {
            //如果可以获得配置信息，则覆盖配置信息
            if (ConfigurationManager.AppSettings["CommunicationServerEnabled"] != null)
            {
                // A missing setting leaves serviceEnabled at its default of false. An unparseable
                // value such as "yes" also gives false, while "true" or "True" enables the
                // service.
                if (!bool.TryParse(ConfigurationManager.AppSettings["CommunicationServerEnabled"], out serviceEnabled))
                {
                    serviceEnabled = false;
                }
            }

            if (!serviceEnabled) { return; }

            // The queue is created before Connect and before the loops start, so a failed first
            // connection still has somewhere to park messages.
            messageQueue = new ConcurrentQueue<SocketData>();
            Connect();

            //启动检查连接线程
            Thread checkConnectionThread = new Thread(CheckConnection);
            // Both loops never exit, so they run as background threads and do not keep the process
            // alive at shutdown.
            checkConnectionThread.IsBackground = true;
            checkConnectionThread.Start();

            //启动检查队列线程
            Thread checkQueueThread = new Thread(CheckQueue);
            checkQueueThread.IsBackground = true;
            checkQueueThread.Start();
        }

        public static void SendChatMessage(ViewModels.MessageVM messageVM)
        {
            Send(SocketDataTypeEx.CHAT_MESSAGES, messageVM);
        }

        public static void SendNavigationMessage(long fromUserId, long toUserId, string title, string body, string url)
        {
            var navigationMessageVM = new { SenderId = fromUserId, ReceiveId = toUserId, Title = title, Body = body, Url = url };
            Send(SocketDataTypeEx.NAVIGATION_MESSAGE, navigationMessageVM);
        }

        public static void SendAddMemberMessage(long sessionId, long ownerId, string ownerType, long operatedUserId)
        {
            var membersChangeModel = new MembersChangeModel
            {
                SessionId = sessionId,
                OwnerId = ownerId,
                OwnerType = ownerType,
                OperatedUserId = operatedUserId,
                MembersOperatedType = MembersOperatedType.Add
            };
            Send(SocketDataTypeEx.MEMBERS_CHANGE, membersChangeModel);
        }

        public static void SendRemoveMemberMessage(long sessionId, long ownerId, string ownerType, long operatedUserId)
        {
            var membersChangeModel = new MembersChangeModel
            {
                SessionId = sessionId,
                OwnerId = ownerId,
                OwnerType = ownerType,
                OperatedUserId = operatedUserId,
                MembersOperatedType = MembersOperatedType.Remove
            };
            Send(SocketDataTypeEx.MEMBERS_CHANGE, membersChangeModel);
        }

        public static void SendDiscussionRenameMessage(long discussionId, long sessionId, string name)
        {
            var discussionRenameMessageVM = new { DiscussionId = discussionId, SessionId = sessionId, Name = name };
            Send(SocketDataTypeEx.DISCUSSION_NAME_CHANGE, discussionRenameMessageVM);
        }

        /// <summary>
        /// 向消息服务器发送消息
        /// </summary>
        /// <param name="type">消息类型</param>
        /// <param name="obj">消息内容</param>
        private static void Send(byte type, object obj)
        {
            if (!serviceEnabled)
                return;

            var socketData = new SocketData(type, obj);

            // The static field is read once into a local because Connect can set socketClient to
            // null between the check and the Send call.
            var client = socketClient;
            if (connected && client != null)
            {
                // A failed direct send is queued, and CheckQueue retries it once the connection is
                // back.
                if (!client.Send(socketData))
                {
                    messageQueue.Enqueue(socketData);
                }
            }
            else
            {
                messageQueue.Enqueue(socketData);
            }
        }

        /// <summary>
        /// 连接消息服务器
        /// </summary>
        private static void Connect()
        {
            // Clearing connected before stopping the old client makes Send and CheckQueue stop
            // using it while it is replaced.
            if (socketClient != null)
            {
                connected = false;
                socketClient.Stop();
                socketClient = null;
            }

            var communicationServerAddress = ConfigurationManager.AppSettings["CommunicationServerAddress"];
            var communicationServerPort = ConfigurationManager.AppSettings["CommunicationServerPort"];

            var token = ConfigurationManager.AppSettings["TokenForService"];  //验证消息服务器的口令
            var authModel = new { ClientType = ClientType.SERVICE, Token = token };
            var socketData = new SocketData(SocketDataType.SHAKE_HANDS, authModel);
            try
            {
                // int.Parse throws when the port setting is missing or not numeric. The catch
                // below logs the error and leaves connected false, and CheckConnection tries again
                // five seconds later.
                socketClient = new SocketClient(communicationServerAddress, int.Parse(communicationServerPort));
                socketClient.Start();
                // The connection counts as established only when the handshake message is accepted
                // by Send.
                if (socketClient.Send(socketData))
                {
                    connected = true;
                    LoggerFactory.GetLogger().Info("消息服务器连接成功");
                }
                else
                {
                    connected = false;
                    socketClient.Stop();
                    socketClient = null;
                    LoggerFactory.GetLogger().Error("消息服务器连接失败");
                }
            }
            catch (Exception ex)
            {
                connected = false;
                LoggerFactory.GetLogger().Error(ex, "消息服务器连接失败");
            }
        }

        /// <summary>
        /// 检查与消息服务器的连接
        /// </summary>
        private static void CheckConnection()
        {
            var checkSocketData = new SocketData()
            {
                SocketDataType = SocketDataType.HEART_BEAT,
                Body = null
            };
            while (true)
            {
                // The heartbeat also serves as a connectivity test. A null client, left behind by
                // a failed connect, or a failed send triggers a full reconnect.
                if (socketClient == null || !socketClient.Send(checkSocketData))
                {
                    connected = false;
                    Connect();
                }
                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// 检查消息发送队列
        /// </summary>
        private static void CheckQueue()
        {
            SocketData socketData = null;
            while (true)
            {
                var client = socketClient;
                // Peeking instead of dequeuing keeps the message at the head until a send
                // succeeds. A failed send is retried on the next pass, and at most one message
                // leaves the queue per second.
                if (connected && client != null && messageQueue.TryPeek(out socketData))
                {
                    if (client.Send(socketData))
                    {
                        // Since this loop is the only consumer, the item removed here is the same
                        // one just peeked and sent.
                        messageQueue.TryDequeue(out socketData);
                    }
                }
                Thread.Sleep(1000);
            }
        }
    }
}
