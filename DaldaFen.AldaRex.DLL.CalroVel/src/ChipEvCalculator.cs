/*
 * Chooses a chip-EV algorithm and holds the showdown check that the algorithms share.
 * GetCalculator returns one static instance per tracker. SwitchAlgorithmCalculate picks between
 * the two instances by comparing the hand's date with a fixed cutoff. Each subclass implements
 * Calculate on a parsed HandHistory.
 */
using System;
using System.Linq;
using HandHistories.Objects.Actions;
using HandHistories.Objects.Hand;
using HoldemHand;

namespace DaldaFen.AldaRex.DLL.CalroVel
{
    public abstract class ChipEvCalculator
    {
        private static HoldemManagerChipEvCalculator _holdemManagerChipEvCalculator = new HoldemManagerChipEvCalculator();
        private static PokerTrackerChipEvCalculator _pokerTrackerChipEvCalculator = new PokerTrackerChipEvCalculator();

        private static readonly DateTime _switchAlgorithmDate = new DateTime(2018, 1, 26);
        public static DateTime SwitchAlgorithmDate => _switchAlgorithmDate;

        public abstract ChipEvResult Calculate(HandHistory hh);

        /// <summary>
        /// Every call returns the same shared instance for a tracker. Any tracker other than the
        /// two handled here throws NotImplementedException.
        /// </summary>
        public static ChipEvCalculator GetCalculator(PokerTrackerEnum tracker)
        {
            if (tracker == PokerTrackerEnum.HoldemManager)
            {
                return _holdemManagerChipEvCalculator;
            }

            if (tracker == PokerTrackerEnum.PokerTracker)
            {
                return _pokerTrackerChipEvCalculator;
            }

            throw new NotImplementedException("Not implemented poker tracker algorithm.");
        }

        public static ChipEvResult SwitchAlgorithmCalculate(HandHistory hh)
        {
            // Hands dated on or before the cutoff, inclusive, go to _pokerTrackerChipEvCalculator,
            // and later hands go to _holdemManagerChipEvCalculator.
            if (hh.DateOfHandUtc <= _switchAlgorithmDate)
            {
                return _pokerTrackerChipEvCalculator.Calculate(hh);
            }

            return _holdemManagerChipEvCalculator.Calculate(hh);
        }

        public static bool HeroWentToShowdown(HandHistory hh)
        {
            // True only with a full five-card board, no fold by the hero, and at least two players
            // left once fold actions are subtracted from the player count; e.g. 6 players with 4
            // folds leaves 2, so the result is true.
            if (hh.ComumnityCards.Count == 5 && !hh.HandActions.Any(x => x.PlayerName == hh.Hero.PlayerName && x.HandActionType == HandActionType.FOLD))
            {
                return hh.Players.Count - hh.HandActions.Count(x => x.HandActionType == HandActionType.FOLD) >= 2;
            }

            return false;
        }
    }
}
