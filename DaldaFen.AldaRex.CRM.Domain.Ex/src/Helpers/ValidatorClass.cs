/*
 * Picks a validator from a tournament's flags, creating a new SpinAndGoValidator or
 * HeadsUpValidator on each call, and throws NotImplementedException for any other flag.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.Helpers
{
    public static class ValidatorClass
    {
        public static TournamentValidator GetValidator(Tournament t)
        {
            switch (t.Flags)
            {
                case TournamentFlagEnum.SpinAndGo:
                    return new SpinAndGoValidator();
                case TournamentFlagEnum.HeadsUp:
                    return new HeadsUpValidator();
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
