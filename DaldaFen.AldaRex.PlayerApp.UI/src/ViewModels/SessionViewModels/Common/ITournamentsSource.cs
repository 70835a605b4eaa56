/*
 * Contract for anything exposing a get-only list of TournamentBase tournaments.
 */
using System.Collections.Generic;
using DaldaFen.AldaRex.PlayerApp.UI.Business;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.SessionViewModels.Common
{
    public interface ITournamentsSource
    {
        List<TournamentBase> Tournaments { get; }
    }
}
