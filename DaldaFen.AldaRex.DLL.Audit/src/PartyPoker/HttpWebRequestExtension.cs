/*
 * Extension methods on HttpWebRequest that write a JSON login body, attach cookies and read
 * responses. AddBodyToAuthorizationReqest and AddCookies prepare a request. DoRequest,
 * DoAuthorizationRequest and the Retrieve methods then send it through GetResponse and return
 * nothing, a deserialized AuthorizationResult or the raw body text. The authorization and hands
 * calls expect a gzip-compressed body, while RetrieveAuditsList reads it uncompressed. Only the
 * decompressing path turns failures into PartyPokerServerException.
 */
using System.IO;
using System.Net;
using System.Text;
using System.Security.Cryptography;
using System;
using System.IO.Compression;
using Newtonsoft.Json;
using DaldaFen.AldaRex.DLL.Audit.PartyPoker;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    public static class HttpWebRequestExtension
    {
        /// <summary>
        /// Shared UTF-8 encoder, used both for the outgoing JSON bytes and for decoding
        /// decompressed responses.
        /// </summary>
        private static readonly UTF8Encoding _encoding = new UTF8Encoding();

        public static void AddBodyToAuthorizationReqest(this HttpWebRequest request,
            AuthorizationRequestBody body)
        {
            string requestBody = JsonConvert.SerializeObject(body);

            byte[] array = _encoding.GetBytes(requestBody);
            // ContentLength must be set before GetRequestStream, and it counts encoded bytes, not
            // characters: 40 ASCII characters plus one two-byte UTF-8 character give 42.
            request.ContentLength = array.Length;
            Stream send = request.GetRequestStream();
            send.Write(array, 0, array.Length);
            send.Close();
        }

        public static void DoRequest(this HttpWebRequest request)
        {
            // Sends the request and disposes the response at once, discarding any body; error
            // statuses surface as the WebException that GetResponse throws.
            using ((HttpWebResponse)request.GetResponse())
            { }
        }

        public static AuthorizationResult DoAuthorizationRequest(this HttpWebRequest request)
        {
            // The body is gunzipped and decoded as UTF-8 before Json.NET maps it onto
            // AuthorizationResult.
            return JsonConvert.DeserializeObject<AuthorizationResult>(ReadDecompressedResponseStream(request));
        }
        public static string RetrieveHandsMetadataList(this HttpWebRequest request)
        {
            return ReadDecompressedResponseStream(request);
        }
        public static string RetrieveHandDetails(this HttpWebRequest request)
        {
            return ReadDecompressedResponseStream(request);
        }
        public static string RetrieveAuditsList(this HttpWebRequest request)
        {
            return ReadResponseStream(request);
        }
        private static string ReadResponseStream(HttpWebRequest request)
        {
            string result = string.Empty;
            // No decompression on this path, and any exception reaches the caller unwrapped.
            using (HttpWebResponse response =(HttpWebResponse)request.GetResponse())
            {
                using (Stream stream = response.GetResponseStream())
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        result = reader.ReadToEnd();
                    }
                }
            }
            return result;
        }

        private static string ReadDecompressedResponseStream(HttpWebRequest request)
        {
            try
            {
                string result = string.Empty;
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (GZipStream gzip = new GZipStream(response.GetResponseStream(), CompressionMode.Decompress))
                    {
                        using (StreamReader reader = new StreamReader(gzip, _encoding))
                        {
                            result = reader.ReadToEnd();
                        }
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any failure, whether network or gzip format, is rethrown as
                // PartyPokerServerException carrying the original message text.
                throw new PartyPokerServerException("Partypoker server error: " + ex.Message);
            }
        }

        public static void AddCookies(this HttpWebRequest request, CookieCollection cookies)
        {
            // A fresh container replaces any existing one, so cookies set earlier on this request
            // are dropped.
            request.CookieContainer = new CookieContainer();
            foreach (Cookie cookie in cookies)
            {
                request.CookieContainer.Add(cookie);
            }
            
        }
        public static void AddCookies(this HttpWebRequest request,CookieCollection cookies,params Cookie[] additionalCookies)
        {
            // The extra cookies are added into the caller's own collection before it is copied
            // onto the request.
            foreach (Cookie cookie in additionalCookies)
            {
                cookies.Add(cookie);
            }
            request.AddCookies(cookies);
        }
        public static CookieCollection GetCookies(this HttpWebRequest request)
        {
            // Expects CookieContainer to have been set, for instance by AddCookies, and returns
            // the cookies the container holds for RequestUri.
            return request.CookieContainer.GetCookies(request.RequestUri);
        }
    }
}
