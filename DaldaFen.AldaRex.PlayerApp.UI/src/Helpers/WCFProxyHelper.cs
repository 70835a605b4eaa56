using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace DaldaFen.AldaRex.PlayerApp.UI.Helpers
{
    /// <summary>
    /// Manages WCF proxy connections in a safe way, ensuring
    /// that all proxies are closed when the code exits the scope.
    /// Allows adjusting proxy behover from within Using code blocks
    /// Rethrows any exceptions encoutered after closing or aborting the proxy
    /// </summary>
    public class WCFProxyHelper
    {
        /// <summary>
        /// Manages WCF proxy within code block
        /// </summary>
        /// <typeparam name="T">Interface type for WCF service to manage</typeparam>
        /// <param name="action">code to run within managed execuction block</param>
        /// <param name="credentialProvider">optional - username and password credentials to set for session</param>
        public static void Using<T>(System.Action<T> action, ICredentialProvider credentialProvider = null)
        {
            // The endpoint is the data service at AppSettings.DataServiceUrl.
            string address = AppSettings.Instance.DataServiceUrl;
            var channelFactory = new ChannelFactory<T>(CreateBinding(address), new EndpointAddress(address));

            // assign credentials if available
            if (credentialProvider != null)
            {
                // Credentials must be set before CreateChannel, which opens the factory and makes
                // them read-only.
                ClientCredentials clientCreds = channelFactory.Credentials;
                clientCreds.UserName.UserName = credentialProvider.Username;
                clientCreds.UserName.Password = credentialProvider.Password;
            }

            T proxy = channelFactory.CreateChannel();

            try
            {
                action(proxy);
                var p = (IClientChannel)proxy;
                p.Close();
                channelFactory.Close();
            }
            catch (System.Exception)
            {
                var p = (IClientChannel)proxy;
                // A faulted channel can only be aborted, because calling Close on it would throw
                // and hide the original exception.
                if (p.State == CommunicationState.Faulted)
                {
                    p.Abort();
                    channelFactory.Abort();
                }
                else if (p.State != CommunicationState.Closed)
                {
                    p.Close();
                    channelFactory.Close();
                }
                // The original exception is rethrown after cleanup, so the caller still sees why
                // the call failed.
                throw;
            }
        }

        /// <summary>
        /// Basic HTTP binding for the data service, streamed for its file uploads; an https
        /// address gets transport security.
        /// </summary>
        public static Binding CreateBinding(string address)
        {
            var security = address.StartsWith("https:", StringComparison.OrdinalIgnoreCase) ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None;
            return new BasicHttpBinding(security)
            {
                TransferMode = TransferMode.Streamed,
                MaxReceivedMessageSize = int.MaxValue
            };
        }
    }
}
