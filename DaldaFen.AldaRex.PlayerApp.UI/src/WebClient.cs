using System;
using System.IO;
using System.Threading.Tasks;
using DaldaFen.AldaRex.PlayerApp.UI.Helpers;

namespace DaldaFen.AldaRex.PlayerApp.UI
{
    public interface IWebClient
    {
        Task SendLogFiles(string base64Data, string login);
    }

    /// <summary>
    /// Uploads files to the HyperTracker data service (WCF) at the address in the settings.
    /// </summary>
    public class WebClient : IWebClient
    {
        readonly bool _useCredentials;

        /// <param name="useCredentials">sign the calls with the SimpleCredentialProvider name and password</param>
        public WebClient(bool useCredentials)
        {
            _useCredentials = useCredentials;
        }

        /// <summary>
        /// Sends the base64 archive as one file named after the login and the time of sending.
        /// TimeoutException and EndpointNotFoundException reach the caller.
        /// </summary>
        public async Task SendLogFiles(string base64Data, string login)
        {
            byte[] data = Convert.FromBase64String(base64Data);
            string fileName = $"{login}_{DateTime.UtcNow:yyyyMMdd_HHmmss}.zip";

            var client = new HyperTrackerServiceDataClient();
            client.Endpoint.Binding.SendTimeout = TimeSpan.FromMinutes(10);
            if (_useCredentials)
            {
                client.ClientCredentials.UserName.UserName = SimpleCredentialProvider.GetInstance().Username;
                client.ClientCredentials.UserName.Password = SimpleCredentialProvider.GetInstance().Password;
            }

            try
            {
                using (var stream = new MemoryStream(data))
                {
                    await client.UploadFileAsync(fileName, data.Length, stream);
                }
                client.Close();
            }
            catch
            {
                client.Abort();
                throw;
            }
        }
    }
}
