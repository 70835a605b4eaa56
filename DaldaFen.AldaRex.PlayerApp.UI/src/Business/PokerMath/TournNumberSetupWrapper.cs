/*
 * Fills the SetupWrapper fields for a range of tournament numbers that starts at the setup's first
 * tournament number. The participation is used as given, with no jackpot handling.
 */
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.PokerMath
{
    public class TournNumberSetupWrapper : SetupWrapper
    {
        public TournNumberSetupWrapper(TournamentMultipliersSetupDTO setup, TournamentDescriptionDTO desc, MultipliersParticipationListDTO participation, long? toTournNumber = null)
        {
            SetTbaCoefficient(setup, participation);
            SetParticipation(setup, participation);

            FromTournNumber = setup.FirstTournNumber;
            ToTournNumber = toTournNumber;
            TableSize = desc.TableSize;
            StartingStackSize = desc.StartingStackSize;
            // The deal factor is fixed at 1 here, unlike the date-range wrapper, which takes it
            // from the caller.
            EvDeal = 1;
            RakeValue = setup.BuyinRake;
        }
        public long FromTournNumber { get; protected set; }
        public long? ToTournNumber { get; protected set; }
        public int TableSize { get; protected set; }
        public decimal StartingStackSize { get; protected set; }
    }
}
