/*
 * Three message locations: settings, session, or both.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels._Common
{
    public enum MessageLocationEnum
    {
        Settings,
        SessionAndSettings,
        Session
    }
}
