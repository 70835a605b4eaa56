/*
 * Two result scopes, Session and Pool, valued 0 and 1.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.SessionViewModels
{
    public enum ResultEnum
    {
        Session,
        Pool
    }
}
