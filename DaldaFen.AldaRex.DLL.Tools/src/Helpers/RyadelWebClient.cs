using System;
using System.Net;

namespace DaldaFen.AldaRex.DLL.Tools.Helpers
{
    /// <summary>
    /// WebClient whose requests time out after the given number of milliseconds.
    /// </summary>
    public class RyadelWebClient : WebClient
    {
        public RyadelWebClient(int timeout)
        {
            Timeout = timeout;
        }

        public int Timeout { get; set; }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            if (request != null)
                request.Timeout = Timeout;
            return request;
        }
    }
}
