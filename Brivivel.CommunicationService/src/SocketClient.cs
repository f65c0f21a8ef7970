/*
 * Connects a TCP client to one host and port, then runs a background thread that checks the socket
 * every 200 ms, reads one frame at a time through SocketHelper and passes it to the handler
 * registered for its type byte. Handlers must be added to SocketHelper before frames arrive,
 * because a frame with no handler, or one that fails to parse, causes everything buffered at that
 * moment to be discarded. Both Send overloads write on the same socket and report any failure,
 * including a call before Start, as false.
 */
using System;
using System.Net.Sockets;
using System.Threading;

namespace Brivivel.CommunicationService
{
    public class SocketClient
    {
        string socketHost;
        int socketPort;
        Socket socket;
        Thread thread;

        SocketHelper socketHelper;

        public SocketClient(string host, int port)
        {
            this.socketHost = host;
            this.socketPort = port;
        }

        public SocketHelper SocketHelper
        {
            get
            {
                if (socketHelper == null)
                {
                    socketHelper = new SocketHelper();
                }
                return socketHelper;
            }
            set
            {
                socketHelper = value;
            }
        }

        public void Start()
        {
            try
            {
                this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                this.socket.Connect(this.socketHost, this.socketPort);
                if (socketHelper == null)
                {
                    socketHelper = new SocketHelper();
                }
                // Aborts any listener thread left from an earlier Start and clears isListening,
                // which is set back to true just below, so an earlier polling thread stops reading
                // this object's socket.
                this.Stop();

                isListening = true;
                this.thread = new Thread(() =>
                {
                    while (isListening)
                    {
                        // Available counts bytes already buffered, so the loop reads only once
                        // data is present and otherwise sleeps.
                        if (socket.Available > 0)
                        {
                            //有数据传过来

                            SocketData data = SocketHelper.ReceiveSocketData(this.socket);
                            // A null frame covers bad markers, a closed connection and read errors
                            // alike.
                            if (data != null && this.socketHelper.ContainsSocketDelegat(data.SocketDataType))
                            {
                                ISocketDelegate d = this.socketHelper.GetSocketDelegat(data.SocketDataType);
                                if (d != null)
                                {
                                    d.Handle(data, this.socket, this.socketHelper);
                                }
                            }
                            else
                            {
                                SocketHelper.ClearSocket(this.socket);
                            }
                        }
                        else
                        {
                            Thread.Sleep(200);
                        }
                    }
                });
                thread.IsBackground = true;
                thread.Start();
            }
            catch (Exception ex)
            {
                // A failed connect is only logged: no thread starts, and the socket field keeps
                // the unconnected socket.
                System.Console.WriteLine(ex.Message);
            }
        }

        bool isListening = true;
        public void Stop()
        {
            if (thread != null)
            {
                try
                {
                    this.thread.Abort();
                }
                catch (System.Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                this.thread = null;
            }

            // Clearing the flag stops the loop at its next check; Stop leaves the socket itself
            // open.
            this.isListening = false;
        }

        public bool Send(byte[] bytes)
        {
            return SocketHelper.SocketSendData(this.socket, bytes);
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        public bool Send(SocketData data)
        {
            return SocketHelper.SocketSendData(this.socket, data);
        }
    }
}
