/*
 * Six view names, with None first at 0, then Login through Settings.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    public enum ViewName
    {
        None,
        Login,
        Session,
        Verification,
        Converter,
        Settings
    }
}
