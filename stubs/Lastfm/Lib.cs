// STAND-IN: lastfm-sharp (Lastfm, Lastfm.Services, Lastfm.Scrobbling), written from ElviTor's calls: each call
// sends the signed Last.fm 2.0 API request to http://ws.audioscrobbler.com/2.0/ and throws on an error answer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace Lastfm
{
    public static class Lib
    {
        const string API_URL = "http://ws.audioscrobbler.com/2.0/";

        /// <summary>The proxy of every request; null: the default proxy</summary>
        public static IWebProxy Proxy { get; set; }

        /// <summary>
        /// POSTs a method with its parameters (name, value, ...; empty values left out), signed with the session's
        /// secret, and returns the lfm element of the answer; throws with the error message of an error answer
        /// </summary>
        internal static XElement Call(Session session, string method, params string[] pairs)
        {
            var parameters = new SortedDictionary<string, string>(StringComparer.Ordinal);
            parameters["method"] = method;
            parameters["api_key"] = session.ApiKey;
            if (!string.IsNullOrEmpty(session.SessionKey))
                parameters["sk"] = session.SessionKey;
            for (int i = 0; i < pairs.Length; i += 2)
                if (!string.IsNullOrEmpty(pairs[i + 1]))
                    parameters[pairs[i]] = pairs[i + 1];
            string signature = Utilities.MD5(string.Concat(parameters.Select(p => p.Key + p.Value)) + session.ApiSecret);
            byte[] body = Encoding.UTF8.GetBytes(string.Join("&", parameters.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)))
                + "&api_sig=" + signature);

            var request = (HttpWebRequest)WebRequest.Create(API_URL);
            if (Proxy != null)
                request.Proxy = Proxy;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = body.Length;
            using (Stream stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);

            XElement lfm;
            try
            {
                using (WebResponse response = request.GetResponse())
                    lfm = XElement.Load(response.GetResponseStream());
            }
            catch (WebException e)
            {
                if (e.Response == null)
                    throw;
                using (WebResponse response = e.Response)
                    lfm = XElement.Load(response.GetResponseStream());
            }
            if ((string)lfm.Attribute("status") != "ok")
                throw new Exception(string.Format("Last.fm error {0}: {1}", (string)lfm.Element("error").Attribute("code"), (string)lfm.Element("error")));
            return lfm;
        }
    }

    public static class Utilities
    {
        /// <summary>The MD5 hash of the UTF-8 text, in lower-case hex</summary>
        public static string MD5(string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }
    }

    public class Session
    {
        public Session(string apiKey, string apiSecret) : this(apiKey, apiSecret, null)
        {
        }

        public Session(string apiKey, string apiSecret, string sessionKey)
        {
            ApiKey = apiKey;
            ApiSecret = apiSecret;
            SessionKey = sessionKey;
        }

        internal string ApiKey { get; private set; }

        internal string ApiSecret { get; private set; }

        public string SessionKey { get; private set; }

        /// <summary>auth.getMobileSession with the user's name and the MD5 of the password</summary>
        public void Authenticate(string username, string md5Password)
        {
            XElement lfm = Lib.Call(this, "auth.getMobileSession", "username", username, "authToken", Utilities.MD5(username + md5Password));
            SessionKey = (string)lfm.Element("session").Element("key");
        }
    }
}
