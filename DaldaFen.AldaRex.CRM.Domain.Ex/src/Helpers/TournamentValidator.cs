/*
 * Base for per-format tournament checks; Validate combines them, and subclasses supply the chip
 * and money checks.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Ex.Helpers
{
    public abstract class TournamentValidator
    {

        public abstract bool IsChipEvWonCorrect(Tournament t);

        public abstract bool IsChipNetWonCorrect(Tournament t);

        public abstract bool IsMoneyNetWonCorrect(Tournament t);

        public virtual bool IsHyperEvWonCorrect(Tournament t)
        {
            return t.Summary.HyperEvWon.HasValue ? true : false;
        }

        public virtual bool Validate(Tournament t)
        {

            // A tournament marked reliable passes at once and one marked unreliable fails. Only
            // when IsReliable is unset do the chip EV, chip net, money net and hyper EV checks
            // run, in that order, stopping at the first failure.
            if ((t.IsReliable == null) || (t.IsReliable.Value == false))
            {
                if ((t.IsReliable == null) && IsChipEvWonCorrect(t) && IsChipNetWonCorrect(t) && IsMoneyNetWonCorrect(t))
                {
                    return IsHyperEvWonCorrect(t);
                }
                else
                {
                    return false;
                }
            }
            else
                return true;
        }
    }
}
