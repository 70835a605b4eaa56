
/*
 * Hands out one shared credential object, created on first request with a preset username and
 * password that any holder can overwrite.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.Helpers
{
    public class SimpleCredentialProvider
        : ICredentialProvider
    {
        private static SimpleCredentialProvider _instance = null;
        public static SimpleCredentialProvider GetInstance()
        {
            // The first call creates the instance and later calls return that same object, so
            // property changes made by one caller are seen by every caller.
            if (_instance == null)
            {
                _instance = new SimpleCredentialProvider();
            }

            return _instance;
        }


        protected SimpleCredentialProvider()
        {
            Username = "<USERNAME>";
            Password = "<PASSWORD>";
        }

        public string Username { get; set; }
        public string Password { get; set; }
    }
}
