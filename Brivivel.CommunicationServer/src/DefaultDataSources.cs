/*
 * Checks client tokens against shared secrets kept in static settings, and finds the member ids of
 * a session, caching them in memory. HBDataSources is a static front that forwards each call to a
 * pluggable IHBDataSources, and DefaultDataSources is one such implementation. Member lists come
 * from an HTTP GET to the site's GetReceivers endpoint through HttpTools. The JSON reply is parsed
 * into HttpCommonModel, and the list is kept in a dictionary guarded by lock(this) until
 * UpdateMembers evicts it. SiteUrl and TokenForService must be set before any network lookup.
 */
using Brivivel.CommunicationService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Net.Http;
using System.Net;

namespace Brivivel.CommunicationServer
{
    public class DefaultDataSources : IHBDataSources
    {
        private Random random = new Random();
        
        /// <summary>
        /// The token must equal HashEncrypt.Encrypt of the service token and the user id's decimal
        /// string. A null token throws, since Equals is called on it.
        /// </summary>
        public bool ValidateTokenForUser(string token, long userId)
        {
            var hashEncrypt = new Security.HashEncrypt();
            return token.Equals(hashEncrypt.Encrypt(HBDataSources.TokenForService, userId.ToString()));
        }

        /// <summary>
        /// Plain string equality with the shared service token; itemId is not consulted.
        /// </summary>
        public bool ValidateTokenForDataServer(string token, long itemId)
        {
            return token == HBDataSources.TokenForService;
        }

        public bool ValidateTokenForBulletinBoard(string token, long itemId)
        {
            return token != null && token == HBDataSources.TokenForBulletinBoard;
        }

        /// <summary>
        /// Cache hits return a fresh array copy, so callers cannot change the cached list. The
        /// network fetch runs outside the lock, so two concurrent misses may both fetch, and the
        /// later write wins. Null or empty results are not cached and yield null, so the next call
        /// fetches again.
        /// </summary>
        public long[] GetMembers(long sessionId)
        {
            long[] cached = null;
            lock (this)
            {
                List<long> existing;
                if (membersDic.TryGetValue(sessionId, out existing))
                {
                    cached = existing.ToArray();
                }
            }
            if (cached != null)
            {
                return cached;
            }
            else
            {
                var list = GetMembersFromNet(sessionId);
                if (list != null && list.Count > 0)
                {
                    lock (this)
                    {
                        membersDic[sessionId] = list;
                    }
                    return list.ToArray();
                }
                else
                {
                    return null;
                }
 
            }
        }


        /// <summary>
        /// Evicts the cached list so the next GetMembers call fetches it again.
        /// </summary>
        public void UpdateMembers(long sessionId)
        {
            lock (this)
            {
                if (membersDic.ContainsKey(sessionId))
                {
                    membersDic.Remove(sessionId);
                }
            }
        }


        private List<long> GetMembersFromNet(long sessionId)
        {
            string json;

            // The relative path is joined to SiteUrl by HttpTools.Get, which returns null on any
            // failure.
            json = HttpTools.Get(string.Format("api/Communication/GetReceivers?sessionId={0}", sessionId));
            var model = JsonHelper.ParseFromJson<HttpCommonModel<List<long>>>(json);
            // An unparsable reply or status false yields null, which GetMembers treats like an
            // empty list.
            if (model != null && model.status)
            {
                return model.data;
            }
            return null;
        }

        private Dictionary<long, List<long>> membersDic = new Dictionary<long, List<long>>();
    }



    /// <summary>
    /// Every method returns false or null, or does nothing, while DataSources is unassigned.
    /// </summary>
    public static class HBDataSources
    {
        public const long ValidateFail = -1;

        public static bool ValidateTokenForUser(string token, long userId)
        {
            return DataSources == null ? false : DataSources.ValidateTokenForUser(token, userId);
        }

        public static bool ValidateTokenForDataServer(string token, long itemId)
        {
            return DataSources == null ? false : DataSources.ValidateTokenForDataServer(token, itemId);
        }

        public static bool ValidateTokenForBulletinBoard(string token, long itemId)
        {
            return DataSources == null ? false : DataSources.ValidateTokenForBulletinBoard(token, itemId);
        }

        public static long[] GetMembers(long sessionId)
        {
            if(DataSources!=null)
            {
                return DataSources.GetMembers(sessionId);
            }
            return null;
        }

        public static void UpdateMembers(long sessionId)
        {
            if (DataSources != null)
            {
                DataSources.UpdateMembers(sessionId);
            }
        }


        public static IHBDataSources DataSources
        {
            get;
            set;
        }

        public static string SiteUrl
        {
            get;
            set;
        }

        public static string TokenForService
        {
            get;
            set;
        }

        public static string TokenForBulletinBoard
        {
            get;
            set;
        }
    }


    static public class HttpTools
    {
        public static string Get(string url)
        {

            var client = new HttpClient();

            client.BaseAddress = new Uri(HBDataSources.SiteUrl);
            // The service token is sent as the Basic credential exactly as stored; this code does
            // no encoding.
            client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", HBDataSources.TokenForService);

            string json=null;
            try{
                using (var response = client.GetAsync(GetFullUrl(url)).Result)//响应结果
                {
                    // A non-2xx status throws here, and the catch below turns that into a null
                    // result.
                    var message = response.EnsureSuccessStatusCode();
                    if (message != null)
                    {  //如果调用成功。
                        json = message.Content.ReadAsStringAsync().Result;//读取状态消息, 用.Result阻塞调用线程, 用await不阻塞。 
                    }
                }
            }
            catch (Exception)
            {
                
            }

            return json;
        }


        /// <summary>
        /// Trims slashes so exactly one separator joins the parts: "base/" and "/api/x" give
        /// "base/api/x".
        /// </summary>
        public static string GetFullUrl(string url){
            string baseUrl = HBDataSources.SiteUrl.TrimEnd('/');
            return baseUrl + "/" + url.TrimStart('/');
        }
    }

    /// <summary>
    /// Envelope of the site's JSON replies: status marks success and data carries the payload.
    /// </summary>
    public class HttpCommonModel<T>
    {
        public bool status { get; set; }
        public string message { get; set; }
        public T data { get; set; }
    }
}
