/*
 * Runs the TCP server side: the constructor binds an IPv4 socket on every interface, and Start
 * launches an accept thread and a polling thread that share the SocketHelper registries. Each
 * accepted connection first gets its own thread that waits for a SHAKE_HANDS frame and hands it to
 * that type's handler; only sockets later stored with SaveSocket are polled afterwards. The poller
 * scans a snapshot of stored clients, queuing ClientTimeoutExit for those silent past
 * MaxHeartbeatTick and ProcessSocket for those with buffered data, with IsProcessed keeping one
 * ProcessSocket per client pending. Stop closes the listener, which ends the accept loop, and
 * clears the flag both loops check.
 */
using System;
using System.Threading;
using System.Linq;
using System.Net.Sockets;
using System.Net;

namespace Brivivel.CommunicationService
{
    public class SocketServer
    {
        Socket socketServer;
        SocketHelper _socketHelper;
        public SocketHelper SocketHelper
        {
            get
            {
                if (_socketHelper == null)
                {
                    _socketHelper = new SocketHelper();
                }
                return _socketHelper;
            }
            set
            {
                _socketHelper = value;
            }
        }
        public SocketServer(int port)
            : this(port, 100)
        {
        }

        bool isListener = true;
        /// <summary>
        /// Pending-connection queue length passed to Listen; 100 unless the two-argument
        /// constructor is given another value.
        /// </summary>
        int socket_backlog = 100;
        public SocketServer(int port, int backlog)
        {
            try
            {
                this.socketServer = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                IPEndPoint endPoint = new IPEndPoint(IPAddress.Any, port);
                this.socketServer.Bind((EndPoint)endPoint);

                this.socket_backlog = backlog;
            }
            catch (Exception ex)
            {
                // Bind errors, such as a port already in use, propagate to the caller.
                throw ex;
            }
        }

        public void DefaultInit()
        {
        }

        public void Start()
        {
            if (this.SocketHelper == null)
            {
                this.SocketHelper = new SocketHelper();
            }


            isListener = true;
            new Thread(() =>
            {
                while (isListener)
                {
                    Socket socket;
                    try
                    {
                        // Accept blocks until a client connects; when Stop closes the listening
                        // socket, Accept throws and the break ends this thread.
                        this.socketServer.Listen(this.socket_backlog);
                        socket = this.socketServer.Accept();
                    }
                    catch (Exception)
                    {
                        break;
                    }

                    // Each accepted connection gets its own foreground thread for the handshake
                    // phase. It lives until the handshake frame has been handled (logged in or
                    // not), a non-handshake frame, an exception, or MaxHeartbeatTick passes.
                    new Thread(() =>
                    {
                        Socket s = socket;
                        long startTick = DateTime.Now.Ticks;
                        try
                        {

                            // With the default statics this window is 150,000,000 ticks, or 15 s;
                            // it is checked only between polls, and ReceiveSocketData below blocks
                            // until a whole frame arrives or the peer closes.
                            while ((DateTime.Now.Ticks - startTick) < SocketHelper.MaxHeartbeatTick)
                            {
                                if (s.Available > 0)
                                {
                                    //有数据传过来

                                    ISocketDelegate d = this.SocketHelper.GetSocketDelegat(SocketDataType.SHAKE_HANDS);
                                    if (d == null)
                                    {
                                        break;
                                    }

                                    SocketData d1 = SocketHelper.ReceiveSocketData(s);
                                    // The first frame must be a handshake; anything else, or an
                                    // unreadable frame, ends the thread without a handler call.
                                    if (d1 == null || d1.SocketDataType != SocketDataType.SHAKE_HANDS)
                                    {
                                        break;
                                    }


                                    // Either result ends the handshake loop: a client that logged
                                    // in is read by the polling thread from now on.
                                    d.Handle(d1, s, this.SocketHelper);
                                    break;
                                }
                                else
                                {
                                    Thread.Sleep(200);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }
                    }).Start();

                }
            }) { IsBackground = true }.Start();

            new Thread(() =>
            {
                while (isListener)
                {
                    int processCount = 0;
                    // ToArray copies the live entry list, so entries added or removed during this
                    // pass do not disturb the loop.
                    TKeyValuePair<string, ClientType, TSocket>[] sockets = this.SocketHelper.GetAllTKKeyValuePairSocket().ToArray();
                    for (int i = 0; i < sockets.Length; i++)
                    {
                        TKeyValuePair<string, ClientType, TSocket> st = sockets[i];
                        try
                        {
                            // LastTime is in DateTime ticks, so a TSocket saved with LastTime
                            // still 0 counts as timed out on the first pass.
                            if ((DateTime.Now.Ticks - st.value.LastTime) > SocketHelper.MaxHeartbeatTick)
                            {
                                //socket超时,客户端退出
                                ThreadPool.QueueUserWorkItem(ClientTimeoutExit, st.value);
                                continue;
                            }

                            if (st.value.Socket.Available <= 0)
                            {
                                continue;
                            }
                            // Any buffered data refreshes LastTime, even while an earlier
                            // ProcessSocket for this client is still running.
                            st.value.LastTime = DateTime.Now.Ticks;

                            if (st.value.IsProcessed)
                            {
                                continue;
                            }

                            // Set here and cleared only at the end of ProcessSocket, so a client
                            // is never queued twice at once.
                            st.value.IsProcessed = true;
                            processCount++;

                            ThreadPool.QueueUserWorkItem(ProcessSocket, st);

                        }
                        catch (System.Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                            if (st != null)
                            {
                                // An exception, for example from a disposed socket, drops the
                                // entry from the registry.
                                this.SocketHelper.RemoveSocket(st.key1, st.key2);
                            }
                        }
                    }
                    // Sleeps only after a pass that queued nothing, so a busy server rescans at
                    // once.
                    if (processCount == 0)
                    {
                        Thread.Sleep(200);
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            // Accepted sockets and running handshake threads are left as they are.
            this.socketServer.Close();
            isListener = false;
        }

        /// <summary>
        /// 客户端超时退出
        /// </summary>
        void ClientTimeoutExit(object obj)
        {
            TSocket st = obj as TSocket;
            if (st == null)
            {
                return;
            }

            ISocketDelegate d = this.SocketHelper.GetSocketDelegat(SocketDataType.TIME_OUT_CLIENT_EXIT);
            if (d != null)
            {
                // The empty string leaves Body null; this frame is built locally and passed to the
                // TSocket overload of Handle, and without a registered handler nothing happens.
                SocketData data = new SocketData(SocketDataType.TIME_OUT_CLIENT_EXIT, string.Empty);
                d.Handle(data, st, this.SocketHelper);
            }
        }

        /// <summary>
        /// 处理socket数据
        /// </summary>
        void ProcessSocket(object obj)
        {
            TKeyValuePair<string, ClientType, TSocket> st = obj as TKeyValuePair<string, ClientType, TSocket>;
            if (st == null)
            {
                return;
            }

            try
            {
                // Rechecked because the work item runs later on a pool thread; one frame is read
                // per call, and a frame whose type has no handler is dropped after being consumed.
                if (st.value.Socket.Available > 0)
                {
                    SocketData data = SocketHelper.ReceiveSocketData(st.value.Socket);
                    if (data != null)
                    {
                        ISocketDelegate d = this.SocketHelper.GetSocketDelegat(data.SocketDataType);
                        if (d != null)
                        {
                            d.Handle(data, st.value, this.SocketHelper);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            // Reset after the try, so a failed read or handler still lets the poller queue this
            // client again.
            st.value.IsProcessed = false;
        }


    }
}
