/*
 * Wraps a multipliers setup for a range of tournament numbers that starts at the setup's first
 * tournament number. It builds the TBA coefficients and participation tables from the
 * participation list as given, with no jackpot adjustment, no pool statistics and the deal factor
 * fixed at 1.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
    public class TournNumberSetupWrapper : SetupWrapper
    {
        #region Constructors
        public TournNumberSetupWrapper(TournamentMultipliersSetup setup, TournamentDescription desc, MultiplierParticipationList participation, long? toTournNumber = null)
        {
            SetTbaCoefficient(setup, participation);
            SetParticipation(setup, participation);
            FromTournNumber = setup.FirstTournNumber;
            // Stays null when no upper tournament number is passed.
            ToTournNumber = toTournNumber;
            TableSize = desc.TableSize;
            StartingStackSize = desc.StartingStackSize;
            EvDeal = 1M;
            RakeValue = setup.BuyinRake;
        }
        #endregion

        #region Public members
        public long FromTournNumber { get; protected set; }

        public long? ToTournNumber { get; protected set; }

        public int TableSize { get; protected set; }

        public decimal StartingStackSize { get; protected set; }
        #endregion
    }
}
