namespace DaldaFen.AldaRex.CRM.Domain.Ex.Helpers
{
    /// <summary>
    /// Validator for sit-and-go results with fixed chip totals.
    /// </summary>
    public class SpinAndGoValidator : TournamentValidator
    {
        public override bool IsChipEvWonCorrect(Tournament t)
        {
            return t.Summary.ChipEvWon.HasValue ? true : false;
        }

        /// <summary>
        /// The net chip total must be exactly 1000 or -500, and both showdown parts must be
        /// present.
        /// </summary>
        public override bool IsChipNetWonCorrect(Tournament t)
        {
            var properNetWonFirst = 1000;
            var properNetWonSecond = -500;

            if (t.Summary.ChipNetWonNoShowdown != null && t.Summary.ChipNetWonShowdown != null &&
                ((t.Summary.ChipNetWonNoShowdown + t.Summary.ChipNetWonShowdown == properNetWonFirst)
                 || (t.Summary.ChipNetWonNoShowdown + t.Summary.ChipNetWonShowdown == properNetWonSecond)))
                return true;
            return false;
        }

        /// <summary>
        /// A 1000 chip net win with zero money means the result is incomplete, and money won
        /// without chip EV also fails.
        /// </summary>
        public override bool IsMoneyNetWonCorrect(Tournament t)
        {
            // this condition sets if game is real or it was just register registration
            // when player is "Out of money" after registration and also if there are no hands saved in database
            // example. id=164781095 t.Summary.MoneyNetWon is 0 but buyin is -10
            var properNetWon = 1000;
            if (t.Summary.ChipEvWon == null && t.Summary.MoneyNetWon > 0)
                return false;

            if (t.Summary.ChipNetWonNoShowdown != null && t.Summary.ChipNetWonShowdown != null &&
                (t.Summary.ChipNetWonNoShowdown + t.Summary.ChipNetWonShowdown == properNetWon) &&
                t.Summary.MoneyNetWon == 0)
            {
                return false;
            }

            return true;
        }
    }
}
