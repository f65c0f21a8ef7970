/*
 * Provides the framing read and write helpers used by both client and server, together with
 * per-instance registries: a pair-keyed map of tracked client sockets, a plain list for clients
 * that may share a key and type, and a map from frame type byte to its handler. Reading checks the
 * 0xFF markers and drains the receive buffer on a mismatch; writing frames a SocketData and
 * reports failure as false instead of throwing. The heartbeat defaults give 5 s * 3 = 15 s, or
 * 150,000,000 ticks, computed once in declaration order, so a later change to HeartbeatSecond
 * leaves the other two as they were, and MaxHeartbeatTick exceeds int range past 214 seconds. The
 * frame type constants, the two-key dictionary and its entry type are defined alongside.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Linq;

namespace Brivivel.CommunicationService
{
    public class SocketHelper
    {
        IOnlineCountChangeDelegate onlineChangeDelegate;

        /// <summary>
        /// 心跳间隔 单位：秒
        /// </summary>
        public static int HeartbeatSecond = 5;

        /// <summary>
        /// 在一定时间内有响应，单位 秒
        /// </summary>
        public static int MaxHeartbeatSecond = HeartbeatSecond * 3;


        /// <summary>
        /// 在一定时间内有响应，单位 tick
        /// </summary>
        public static int MaxHeartbeatTick = MaxHeartbeatSecond * (int)TimeSpan.TicksPerSecond;


        /// <summary>
        /// 清空socket的缓冲区
        /// </summary>
        public static void ClearSocket(Socket socket)
        {
            // Discards only bytes already buffered, in 1024-byte reads, until Available reaches 0;
            // bytes that arrive afterwards stay for the next read, and errors are only logged.
            try
            {
                byte[] body = new byte[1024];
                while (socket.Available > 0)
                {
                    socket.Receive(body);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// 从socket流中读取协议数据，如果读取数据有误，则返回null，将清空socket流
        /// </summary>
        public static SocketData ReceiveSocketData(Socket socket)
        {
            SocketData data = null;
            try
            {
                byte[] bytes = new byte[5];  //协议头 数据封包 1字节检测值+2字节长度+1字节类型+1字节检测值
                // ReceiveExact blocks until all five header bytes arrive, so a caller that saw
                // Available > 0 may still wait on a partial frame.
                if (!ReceiveExact(socket, bytes))
                {
                    return null;
                }
                // Big-endian length from 0 to 65535: header bytes 0x01 and 0x2C give 256 + 44 =
                // 300 body bytes.
                int length = (bytes[1] << 8) + bytes[2];
                byte[] data_bytes = new byte[length];  //包体

                // The markers are checked after the length is read; on a mismatch the buffer is
                // drained, so the next read starts with whatever arrives later rather than
                // resyncing inside the stream.
                if (bytes[0] != SocketData.CHECK || bytes[4] != SocketData.CHECK)
                {
                    ClearSocket(socket);
                    return null;
                }

                if (!ReceiveExact(socket, data_bytes))
                {
                    return null;
                }
                byte[] data_check = new byte[1];  //包尾
                if (!ReceiveExact(socket, data_check))
                {
                    return null;
                }

                // A wrong trailer also drains the buffer and drops the frame, even though its body
                // was read in full.
                if (data_check[0] != SocketData.CHECK)
                {
                    ClearSocket(socket);
                    return null;
                }

                // A zero-length frame yields an empty Body array here, not the null Body a sender
                // may have had.
                data = new SocketData();
                data.Body = data_bytes;
                data.SocketDataType = bytes[3];
            }
            catch (Exception ex)
            {
                // Any exception, for example a reset connection, is logged and null is returned.
                Console.WriteLine(ex.Message);
            }

            return data;
        }

        /// <summary>
        /// 从socket流中读满缓冲区，连接关闭时返回false
        /// </summary>
        private static bool ReceiveExact(Socket socket, byte[] buffer)
        {
            // Receive may hand back fewer bytes than asked, so offset advances until the buffer is
            // full; a return of 0 means the peer closed, and an empty buffer returns true at once.
            int offset = 0;
            while (offset < buffer.Length)
            {
                int read = socket.Receive(buffer, offset, buffer.Length - offset, SocketFlags.None);
                if (read <= 0)
                {
                    return false;
                }
                offset += read;
            }
            return true;
        }

        /// <summary>
        /// Holds at most one TSocket per key and ClientType pair; only entries here are polled and
        /// timed out by the server's loop.
        /// </summary>
        TKDictionary<string, ClientType, TSocket> s_dic = new TKDictionary<string, ClientType, TSocket>();
        /// <summary>
        /// The multi-client list has no uniqueness rule and is locked on itself; the same key and
        /// type may appear many times.
        /// </summary>
        List<TSocket> s_bag = new List<TSocket>();
        /// <summary>
        /// 判定是否存储有某个socket
        /// </summary>
        /// <param name="key">业务编号</param>
        /// <param name="type">客户端类型</param>
        public bool ContainsSocket(string key, ClientType type)
        {
            return this.s_dic.ContainsKey(key, type);
        }

        /// <summary>
        /// 通过key取socket
        /// </summary>
        public TSocket GetSocket(string key, ClientType type)
        {
            // Returns null when no entry matches the pair.
            return this.s_dic[key, type];
        }

        /// <summary>
        /// 通过K获取Socket
        /// </summary>
        public IEnumerable<TSocket> GetSockets(string key)
        {
            // Both single-key lookups return a new list, empty when nothing matches.
            return this.s_dic[key];
        }

        public IEnumerable<TSocket> GetSockets(ClientType type)
        {
            return this.s_dic[type];
        }

        /// <summary>
        /// 保存Socket
        /// </summary>
        /// <param name="key">业务编号</param>
        /// <param name="type">客户端类型</param>
        /// <param name="s">Socket</param>
        public void SaveSocket(string key, ClientType type, TSocket s)
        {
            // Stamps the key and type onto the TSocket itself, then replaces any entry already
            // stored under the same pair.
            s.ClientType = type;
            s.Key = key;
            this.s_dic.Add(key, type, s);
        }

        /// <summary>
        /// 删除socket
        /// </summary>
        public void RemoveSocket(string key, ClientType type)
        {
            // Removing a pair that is not stored does nothing.
            this.s_dic.Remove(key, type);
        }

        /// <summary>
        /// 获取所有的客户端
        /// </summary>
        public IEnumerable<TSocket> GetAllSockets()
        {
            return this.s_dic.Values;
        }

        /// <summary>
        /// 获取所有的客户端
        /// </summary>
        public IEnumerable<TKeyValuePair<string, ClientType, TSocket>> GetAllTKKeyValuePairSocket()
        {
            // Unlike Values, this is the live entry list, not a copy; the server's poller copies
            // it with ToArray before iterating.
            return this.s_dic.Items;
        }

        /// <summary>
        /// 根据key获取一多批客户端
        /// </summary>
        public IEnumerable<TSocket> GetMultiSockets(string key)
        {
            // The query is materialized with ToList inside the lock, so callers get a snapshot
            // they can iterate while other threads add or remove.
            lock (this.s_bag)
            {
                return (from n in this.s_bag
                        where n.Key == key
                        select n).ToList();
            }
        }

        public IEnumerable<TSocket> GetMultiSockets(ClientType type)
        {
            lock (this.s_bag)
            {
                return (from n in this.s_bag
                        where n.ClientType == type
                        select n).ToList();
            }
        }

        /// <summary>
        /// 存储一批客户端
        /// </summary>
        public void SaveMultiSocket(string key, ClientType type, TSocket s)
        {
            // The same TSocket object saved twice is stored twice.
            s.Key = key;
            s.ClientType = type;
            lock (this.s_bag)
            {
                this.s_bag.Add(s);
            }
        }

        /// <summary>
        /// 删除一批客户端
        /// </summary>
        public void RemoveMultiSocket(TSocket ts)
        {
            lock (this.s_bag)
            {
                // List.Remove drops only the first occurrence, matched by reference since TSocket
                // does not override Equals.
                this.s_bag.Remove(ts);
            }
        }

        Dictionary<byte, ISocketDelegate> socketDelegats = new Dictionary<byte, ISocketDelegate>();
        public void AddSocketDelegat(ISocketDelegate delegat)
        {
            // One handler per type byte: Dictionary.Add throws ArgumentException when a second
            // handler reports the same SocketType().
            this.socketDelegats.Add(delegat.SocketType(), delegat);
        }

        public ISocketDelegate GetSocketDelegat(byte type)
        {
            // Returns null for an unregistered type instead of throwing.
            if (this.socketDelegats.ContainsKey(type))
            {
                return this.socketDelegats[type];
            }

            return null;
        }

        public IEnumerable<ISocketDelegate> GetAllSocketDelegat()
        {
            return this.socketDelegats.Values;
        }

        /// <summary>
        /// 是否包含某种协议类型
        /// </summary>
        public bool ContainsSocketDelegat(byte type)
        {
            return this.socketDelegats.ContainsKey(type);
        }

        /// <summary>
        /// Copies nothing, without error, when either array is null or source would run past the
        /// end of target; for example 3 bytes at index 5 need a target of at least 8.
        /// </summary>
        public static void CopyTo(byte[] source, byte[] target, int index)
        {
            if (source == null || target == null)
            {
                return;
            }

            if ((source.Length + index) > target.Length)
            {
                return;
            }

            for (int i = 0; i < source.Length; i++)
            {
                target[index + i] = source[i];
            }
        }

        /// <summary>
        /// SocketSendData
        /// </summary>
        public static bool SocketSendData(Socket socket, byte[] bytes)
        {
            // A null array, such as AsByteArray's result for an oversized body, returns false; any
            // exception from Send, including one from a null or closed socket, also yields false.
            if (bytes == null)
            {
                return false;
            }

            try
            {
                socket.Send(bytes);
            }
            catch (System.Exception)
            {
                return false;
            }

            return true;
        }

        public static bool SocketSendData(Socket socket, SocketData data)
        {
            return SocketSendData(socket, data.AsByteArray());
        }
    }

    /// <summary>
    /// 消息结果
    /// </summary>
    public class SocketDataType
    {
        /// <summary>
        /// 握手协议
        /// </summary>
        public const byte SHAKE_HANDS = 1;

        /// <summary>
        /// 心跳包
        /// </summary>
        public const byte HEART_BEAT = 2;

        /// <summary>
        /// 客户端退出通知
        /// </summary>
        public const byte CLIENT_EXIT = 3;

        /// <summary>
        /// 消息结果
        /// </summary>
        public const byte MESSAGE_RESULT = 4;

        /// <summary>
        /// 文本消息
        /// </summary>
        public const byte TEXT_MESSAGE = 5;

        /// <summary>
        /// 状态变更通知
        /// </summary>
        public const byte STATUS_CHANGE = 6;

        /// <summary>
        /// 信息变更通知
        /// </summary>
        public const byte INFO_CHANGE = 7;

        /// <summary>
        /// 超时退出通知
        /// </summary>
        public const byte TIME_OUT_CLIENT_EXIT = 8;

        /// <summary>
        /// 站内消息
        /// </summary>
        public const byte SITE_MESSAGE = 9;

        /// <summary>
        /// 公告牌消息
        /// </summary>
        public const byte BULLETIN_BOARD = 10;
    }

    /// <summary>
    /// Callback contract receiving a count for each ClientType.
    /// </summary>
    public interface IOnlineCountChangeDelegate
    {
        void OnlineCountChange(Dictionary<ClientType, int> onlineCount);
    }

    /// <summary>
    /// A map keyed by a pair, kept as a list, searched linearly with Equals and locked on the
    /// instance. TKey1 and TKey2 must be different types, or calls to the two single-key indexers
    /// would be ambiguous.
    /// </summary>
    public class TKDictionary<TKey1, TKey2, TValue>
    {
        List<TKeyValuePair<TKey1, TKey2, TValue>> data_list = new List<TKeyValuePair<TKey1, TKey2, TValue>>();
        public IEnumerable<TValue> Values
        {
            get
            {
                lock (this)
                {
                    return (from n in this.data_list select n.value).ToList();
                }
            }
        }

        public IEnumerable<TKeyValuePair<TKey1, TKey2, TValue>> Items
        {
            get
            {
                // Returned without lock or copy; Remove swaps in a new list, so a sequence
                // obtained earlier keeps the old entries.
                return this.data_list;
            }
        }

        public IEnumerable<TValue> this[TKey1 k]
        {
            get
            {
                List<TValue> list = new List<TValue>();
                lock (this)
                {
                    foreach (var item in this.data_list)
                    {
                        if (item.key1.Equals(k))
                        {
                            list.Add(item.value);
                        }
                    }
                }
                return list;
            }
        }

        public IEnumerable<TValue> this[TKey2 k]
        {
            get
            {
                List<TValue> list = new List<TValue>();
                lock (this)
                {
                    foreach (var item in this.data_list)
                    {
                        if (item.key2.Equals(k))
                        {
                            list.Add(item.value);
                        }
                    }
                }
                return list;
            }
        }

        public TValue this[TKey1 k1, TKey2 k2]
        {
            get
            {
                lock (this)
                {
                    foreach (var item in this.data_list)
                    {
                        // Returns the first match, or default(TValue), which is null for reference
                        // types, when none matches.
                        if (item.key1.Equals(k1) && item.key2.Equals(k2))
                        {
                            return item.value;
                        }
                    }
                }

                return default(TValue);
            }

            set
            {
                bool flag = false;
                lock (this)
                {
                    foreach (var item in this.data_list)
                    {
                        // Updates every matching entry in place; Add runs only when none match,
                        // and it re-enters the same lock, which Monitor allows on the same thread.
                        if (item.key1.Equals(k1) && item.key2.Equals(k2))
                        {
                            item.value = value;
                            flag = true;
                        }
                    }

                    if (!flag)
                    {
                        this.Add(k1, k2, value);
                    }
                }
            }
        }

        public void Remove(TKey1 k1, TKey2 k2)
        {
            if (this.data_list.Count == 0)
            {
                return;
            }

            lock (this)
            {
                // Builds a new list of all entries except those matching the pair, and replaces
                // data_list with it.
                this.data_list = this.data_list.Except(from n in this.data_list where n.key1.Equals(k1) && n.key2.Equals(k2) select n).ToList();
            }
        }

        public void Add(TKey1 k1, TKey2 k2, TValue v)
        {
            // Overwrites: the existing entry is removed and the new one appended at the end, so
            // the pair's position in the list changes.
            if (this.ContainsKey(k1, k2))
            {
                this.Remove(k1, k2);
            }
            this.Add(new TKeyValuePair<TKey1, TKey2, TValue>(k1, k2, v));
        }

        public void Add(TKeyValuePair<TKey1, TKey2, TValue> item)
        {
            lock (this)
            {
                // This overload rejects a duplicate pair with an exception instead of overwriting.
                if ((from n in this.data_list where n.key1.Equals(item.key1) && n.key2.Equals(item.key2) select n).Count() > 0)
                {
                    throw new Exception("Have the same key");
                }
                this.data_list.Add(item);
            }
        }

        public void Clear()
        {
            lock (this)
            {
                this.data_list.Clear();
            }
        }

        public bool ContainsKey(TKey1 k1, TKey2 k2)
        {
            lock (this)
            {
                return (from n in this.data_list where n.key1.Equals(k1) && n.key2.Equals(k2) select n).Count() > 0;
            }
        }
    }

    /// <summary>
    /// Mutable entry: the indexer setter changes value in place, and because this is a class,
    /// entries handed out by Items reflect such changes.
    /// </summary>
    public class TKeyValuePair<TKey1, TKey2, TValue>
    {
        public TKey1 key1 { get; set; }
        public TKey2 key2 { get; set; }
        public TValue value { get; set; }

        public TKeyValuePair(TKey1 k1, TKey2 k2, TValue v)
        {
            this.key1 = k1;
            this.key2 = k2;
            this.value = v;
        }
    }
}
