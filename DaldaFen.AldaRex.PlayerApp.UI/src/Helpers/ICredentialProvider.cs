/*
 * Contract for a settable username and password pair.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.Helpers
{
    public interface ICredentialProvider
    {
        string Username { get; set; }
        string Password { get; set; }
    }
}
