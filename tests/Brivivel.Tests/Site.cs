/*
 * Gives tests a client that acts like a signed-in browser. SignIn builds a client with its own
 * cookie container, based at the configured site address, and posts the login form, so the session
 * cookie goes with every later call through that client. PostForm turns its arguments into a
 * URL-encoded form, while Post and Get return response bodies as text, blocking on Result.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace Brivivel.Tests
{
    /// <summary>
    /// A browser of the site that test.sh starts: a client with its own cookies, signed in by the
    /// login form, posting forms as name/value pairs.
    /// </summary>
    public static class Site
    {
        public static HttpClient SignIn(string userName, string password = "User@123", string path = "Account/Login", bool allowAutoRedirect = true)
        {
            var handler = new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = allowAutoRedirect };
            var client = new HttpClient(handler) { BaseAddress = new Uri(TestSettings.SiteUrl) };
            PostForm(client, path, "UserName", userName, "Password", password);
            return client;
        }

        public static HttpResponseMessage PostForm(HttpClient client, string url, params string[] fields)
        {
            var values = new List<KeyValuePair<string, string>>();
            // Fields must come in pairs, each name followed by its value, read two at a time.
            for (int i = 0; i < fields.Length; i += 2)
            {
                values.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            }
            return client.PostAsync(url, new FormUrlEncodedContent(values)).Result;
        }

        public static string Post(HttpClient client, string url, params string[] fields)
        {
            return PostForm(client, url, fields).Content.ReadAsStringAsync().Result;
        }

        public static string Get(HttpClient client, string url)
        {
            // GetStringAsync throws on any non-success status, a redirect included when redirects
            // are off; Result wraps that in an AggregateException.
            return client.GetStringAsync(url).Result;
        }
    }
}
