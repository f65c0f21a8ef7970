/*
 * Models one protocol frame, a type byte plus an optional body, which AsByteArray lays out as
 * 0xFF, a two-byte big-endian body length, the type, 0xFF, the body and a closing 0xFF. Bodies
 * come from a UTF-8 string or from the JSON form of an object. SocketHelper.ReceiveSocketData
 * builds instances in the other direction through the parameterless constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Brivivel.CommunicationService
{
    public class SocketData
    {
        /// <summary>
        /// 1字节检测字段
        /// </summary>
        public const byte CHECK = 0xff;

        public SocketData()
        {
        }

        /// <summary>
        /// 一字节类型字段
        /// </summary>
        public byte SocketDataType { get; set; }

        /// <summary>
        /// 二字节长度字段,未包含协议头和协议尾
        /// </summary>
        public Int32 Length
        {
            get
            {
                if (this.Body == null)
                {
                    return 0;
                }

                // Two length bytes cap the body at 65535 bytes; a larger body throws here, which
                // AsByteArray turns into a null result.
                if (this.Body.Length > ushort.MaxValue)
                {
                    throw new Exception("Body must not exceed " + ushort.MaxValue);
                }

                return this.Body.Length;
            }
        }

        /// <summary>
        /// 任意字段,未包含协议头和协议尾
        /// </summary>
        public byte[] Body
        {
            get;
            set;
        }

        /// <summary>
        /// 1字节检测字段
        /// </summary>
        public byte Check
        {
            get
            {
                return SocketData.CHECK;
            }
        }

        /// <summary>
        /// 构造协议数据
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="message">数据</param>
        public SocketData(byte type, string message)
        {
            // A null or empty message leaves Body null, giving Length 0 and a six-byte frame.
            if (string.IsNullOrEmpty(message) == false)
            {
                this.Body = System.Text.UTF8Encoding.UTF8.GetBytes(message);
            }
            this.SocketDataType = type;
        }

        /// <summary>
        /// 构造协议数据
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="obj">数据</param>
        public SocketData(byte type, object obj)
        {
            if (obj != null)
            {
                this.Body = System.Text.UTF8Encoding.UTF8.GetBytes(Brivivel.CommunicationService.JsonHelper.GetJson(obj));
            }
            this.SocketDataType = type;
        }

        /// <summary>
        /// 构造协议
        /// </summary>
        public byte[] AsByteArray()
        {
            int len = 0;
            try
            {
                len = this.Length;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
                return null;
            }

            byte[] data = new byte[len + 6];  //协议头 数据封包 1字节检测值+2字节长度+1字节类型+1字节检测值

            data[0] = SocketData.CHECK;
            // Big-endian split with truncating casts: a 300-byte body gives data[1] = 1 and
            // data[2] = 44, since 1*256 + 44 = 300.
            data[1] = (byte)(len >> 8);
            data[2] = (byte)len;
            data[3] = this.SocketDataType;
            data[4] = SocketData.CHECK;
            data[len + 5] = SocketData.CHECK;

            // The body fits exactly between index 5 and the trailer, and a null Body copies
            // nothing. For example, type 5 with a 2-byte body yields 8 bytes: FF 00 02 05 FF, the
            // body, then FF.
            SocketHelper.CopyTo(this.Body, data, 5);  //包体

            return data;
        }
    }
}
