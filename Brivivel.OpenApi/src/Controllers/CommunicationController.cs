/*
 * Three Web API endpoints support clients of a separate messaging server. GetServerAddress returns
 * the configured server host and port, and substitutes the request's own host when the configured
 * value resolves to loopback or cannot be resolved. GetToken builds a connection token from a
 * configured key and the current user's id. GetReceivers lists the user ids that belong to a
 * session; it is guarded by token authorization, while the other two require an authorized user.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Web.Http;

using Brivivel.Core.Components.Messaging;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Mvc;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Logging;
using Brivivel.Security;

namespace Brivivel.OpenApi.Controllers
{	
	public class CommunicationController : ApiController
	{        
        public UserService userService { get; set; }
        public MessageService messageService { get; set; }

        /// <summary>
        /// 获取新消息服务器地址
        /// </summary>
        [Route("api/Communication/GetServerAddress")]
        [WebApiUserAuthorize]
        [HttpGet]
        public OpenApiResult GetServerAddress()
        {
            // The setting may hold either a literal IP address or a host name; both forms are
            // handled below.
            var server = ConfigurationManager.AppSettings["CommunicationServerAddress"];
            var ipAddress = String.Empty;
            
            // 如果配置文件写的是 域名，尝试解析域名
            try
            {
                IPAddress address;
                if (IPAddress.TryParse(server, out address))
                {
                    ipAddress = address.ToString();
                }
                else
                {
                    // Only the first resolved address is used; a failed lookup or an empty address
                    // list throws, is logged, and leaves ipAddress empty.
                    ipAddress = Dns.GetHostEntry(server).AddressList[0].ToString();
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().Error(e);
            }

            // 如果配置文件写的是127.0.0.1或者 ::1 则用当前访问的IP
            if (String.IsNullOrEmpty(ipAddress) || ipAddress == "127.0.0.1" || ipAddress == "::1")
            {
                // Only the returned host is replaced; when the configured value resolves to a
                // non-loopback address, the configured string itself (possibly a host name) is
                // returned rather than the resolved IP.
                server = Request.RequestUri.Host;
            }

            // The port is passed through as the raw configuration string, without parsing.
            var result = new
            {
                communicationServerAddress = server,
                communicationServerPort = ConfigurationManager.AppSettings["CommunicationServerPort"]
            };

			return new OpenApiResult(true, "操作成功", result);
        }

        /// <summary>
        /// 生成用于连接消息通信服务器的token
        /// </summary>
        [WebApiUserAuthorize]
        [Route("api/Communication/GetToken")]
        [HttpGet]
        public OpenApiResult GetToken()
        {
            var currentUser = UserContext.CurrentUser;

            var communicationServerKey = ConfigurationManager.AppSettings["TokenForService"];
            // The token's only inputs are the TokenForService key and the user id, so the
            // messaging server must be configured with the same key.
            var token = new HashEncrypt().Encrypt(communicationServerKey, currentUser.UserId.ToString());

            return new OpenApiResult(true, "操作成功", token);
        }

        /// <summary>
        /// 获取接收者
        /// </summary>
        [Route("api/Communication/GetReceivers")]
        [HttpGet]
        [WebApiTokenAuthorize]
        public OpenApiResult GetReceivers(long sessionId)
        {
            var session = messageService.GetSession(sessionId);            
            if (session == null)
            {
                return new OpenApiResult(false, "不存在的会话");
            }

            IEnumerable<long> receivers = null;
            // A session whose owner type is the user tenant type is one-to-one, so its receivers
            // are just its two participants; any other owner type is a team, and every member id
            // of the owning team is returned.
            if (session.OwnerType == TenantTypeIdsExtensions.User(TenantTypeIds.Instance()))
            {
                receivers = new List<long> { session.UserId, session.OwnerId };
            }
            else
            {
                receivers = userService.GetTeamMemberIds(session.OwnerId);
            }

            return new OpenApiResult(true, "操作成功", receivers);
        }
	}
}
