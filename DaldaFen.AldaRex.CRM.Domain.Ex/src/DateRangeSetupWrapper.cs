/*
 * Builds a date-range view of a tournament multipliers setup. The constructor may first set aside
 * the first multiplier's participation as jackpot data. It then fills the TBA coefficients and
 * participation tables inherited from SetupWrapper from the adjusted participation list and copies
 * the table, stack, rake and deal values. When a pool formula is supplied, it also builds
 * place-count tables and frequency-weighted averages. All derived values are set once, in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
    public class DateRangeSetupWrapper : SetupWrapper
    {
        #region Constructors
        /// <summary>
        /// Leaves every property at its default, including a null Participation and unset TBA
        /// values; nothing is computed.
        /// </summary>
        public DateRangeSetupWrapper() { }

        public DateRangeSetupWrapper(TournamentMultipliersSetup setup, TournamentDescription desc, MultiplierParticipationList participation, DateTime beginDate, DateTime endDate, decimal evDeal, ProfitRuleEnum? rule, PoolFormula? formula)
        {
            // The jackpot adjustment below writes only to this new instance, and every later step
            // reads it rather than participation.
            MultiplierParticipationList newParticipation = new MultiplierParticipationList();
            newParticipation.CopyFrom(participation);

            // Under this profit rule for Winamax Spin & Go, the first multiplier's participation is
            // set aside as jackpot data and zeroed before the TBA and participation tables are built.
            // The TBA coefficients then exclude that multiplier.
            if (rule == ProfitRuleEnum.Jackpot && desc.PokerRoom == PokerRoomEnum.Winamax && desc.Flags.HasFlag(TournamentFlagEnum.SpinAndGo) && newParticipation.MultParticipation01 != 0)
            {
                JackpotSetupItem01 = setup.Item01;
                // Sums the frequency of every item, the jackpot item included, so the value is the
                // total across the whole setup.
                JackpotSetupTotalFrequency = (decimal)setup.Items.Sum(x => x.Frequency);
                // Read from participation, whose value is the one newParticipation holds before it
                // is zeroed on the next line.
                JackpotMultParticipation01 = participation.MultParticipation01;
                newParticipation.MultParticipation01 = 0;
            }

            // Must follow the jackpot block, because the coefficient and table builders see a
            // zeroed first multiplier only if they run after it.
            SetTbaCoefficient(setup, newParticipation);
            SetParticipation(setup, newParticipation);

            BeginDate = beginDate;
            EndDate = endDate;
            TableSize = desc.TableSize;
            StartingStackSize = desc.StartingStackSize;
            EvDeal = evDeal;
            RakeValue = setup.BuyinRake;
            PoolFormula = formula;
            // Pool statistics are computed only when a formula is supplied; otherwise
            // FirstPlaceCount, SFt, EVx50 and the other pool tables keep their defaults.
            if (PoolFormula != null)
            {
                SetPoolFormula(setup, newParticipation);
            }
        }
        #endregion

        #region Public members
        public DateTime BeginDate { get; protected set; }

        public DateTime EndDate { get; protected set; }

        public int TableSize { get; protected set; }

        public decimal StartingStackSize { get; protected set; }

        public TournamentMultipliersItem JackpotSetupItem01 { get; set; }

        public decimal? JackpotSetupTotalFrequency { get; set; }

        public decimal? JackpotMultParticipation01 { get; set; }

        public PoolFormula? PoolFormula { get; set; }

        /// <summary>
        /// Keyed by multiplier and holds each active item's first-place buyin count; only
        /// SetPoolFormula fills it, as it does the second- and third-place tables.
        /// </summary>
        public Dictionary<decimal, decimal> FirstPlaceCount { get; set; }

        public Dictionary<decimal, decimal> SecindPlaceCount { get; set; }

        public Dictionary<decimal, decimal> ThirdPlaceCount { get; set; }

        public AVG SFt { get; set; }

        public AVG EVx50 { get; set; }
        #endregion

        #region Private Members

        /// <summary>
        /// Requires setup.Items and participation.Items to be aligned by index. The multipliers of
        /// items with nonzero frequency must be distinct, since Dictionary.Add throws on a repeated
        /// key.
        /// </summary>
        protected void SetPoolFormula(TournamentMultipliersSetup setup, MultiplierParticipationList participation)
        {
            // Maps the item's position in the list, not its multiplier, to a fixed stack size; any
            // position above 7 throws ArgumentOutOfRangeException.
            int stackSize(int hh)
            {
                switch (hh)
                {
                    case 0: return 1000;
                    case 1: return 800;
                    case 2: return 800;
                    case 3: return 500;
                    case 4: return 500;
                    case 5: return 500;
                    case 6: return 300;
                    case 7: return 300;
                }
                throw new ArgumentOutOfRangeException(nameof(hh));
            }

            decimal tournStackTotal = 0, prizePoolMultTotal = 0, aboveMult50TournStackTotal = 0, aboveMult50PrizePoolMultTotal = 0,
                firstPlaceMultTotal = 0, aboveMult50FirstPlaceMultTotal = 0, tournamentCountTotal = 0, aboveMult50TournamentCountTotal = 0;

            // Rebuilt on every call, so a repeated call replaces the earlier tables instead of
            // adding to them.
            FirstPlaceCount = new Dictionary<decimal, decimal>();
            SecindPlaceCount = new Dictionary<decimal, decimal>();
            ThirdPlaceCount = new Dictionary<decimal, decimal>();
            var items = setup.Items.ToList();

            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Frequency != 0)
                {
                    var f = (decimal)items[i].Multiplier();
                    FirstPlaceCount.Add(f, (decimal)setup.Items[i].FirstPlaceBuyinsCount);
                    SecindPlaceCount.Add(f, (decimal)setup.Items[i].SecondPlaceBuyinsCount);
                    ThirdPlaceCount.Add(f, (decimal)setup.Items[i].ThirdPlaceBuyinsCount);

                    // Items with a multiplier below 2 still appear in the place-count tables but
                    // are left out of every average.
                    if (f >= 2)
                    {
                        int size = stackSize(i);
                        // Pool and first-place totals are weighted by frequency and participation,
                        // while stack and count are weighted by frequency alone.
                        decimal pool = f * (decimal)items[i].Frequency * participation.Items[i],
                               first_place_mult = (decimal)items[i].FirstPlaceBuyinsCount * (decimal)items[i].Frequency * participation.Items[i],
                               stack = (decimal)items[i].Frequency * (decimal)size,
                               tournamentCount = (decimal)items[i].Frequency;


                        firstPlaceMultTotal += first_place_mult;
                        prizePoolMultTotal += pool;
                        tournStackTotal += stack;
                        tournamentCountTotal += tournamentCount;

                        if (f >= 50)
                        {
                            aboveMult50FirstPlaceMultTotal += first_place_mult;
                            aboveMult50PrizePoolMultTotal += pool;
                            aboveMult50TournStackTotal += stack;
                            aboveMult50TournamentCountTotal += tournamentCount;
                        }
                    }
                }
            }

            // Each average divides by the summed frequency. Example: items at positions 0 and 3
            // with multipliers 2 and 10, frequencies 0.6 and 0.4, and participation 1 give a pool
            // total of 1.2+4=5.2, a stack total of 600+200=800 and a count of 1.0. That makes
            // AvgPrizePoolMult 5.2 and AvgStackSize 800. If no active item has a multiplier of 2
            // or more, the count is zero and the division throws DivideByZeroException.
            SFt = new AVG
            {
                AvgFirstPlaceMult = firstPlaceMultTotal / tournamentCountTotal,
                AvgPrizePoolMult = prizePoolMultTotal / tournamentCountTotal,
                AvgStackSize = tournStackTotal / tournamentCountTotal
            };

            // Left at its default when no active item has a multiplier of 50 or more.
            if (aboveMult50TournamentCountTotal != 0)
                EVx50 = new AVG
                {
                    AvgFirstPlaceMult = aboveMult50FirstPlaceMultTotal / aboveMult50TournamentCountTotal,
                    AvgPrizePoolMult = aboveMult50PrizePoolMultTotal / aboveMult50TournamentCountTotal,
                    AvgStackSize = aboveMult50TournStackTotal / aboveMult50TournamentCountTotal
                };
        }

        /// <summary>
        /// Holds the three averages that SetPoolFormula computes together; being a struct, it is
        /// copied on assignment.
        /// </summary>
        public struct AVG
        {
            public decimal AvgStackSize { get; set; }

            public decimal AvgPrizePoolMult { get; set; }

            public decimal AvgFirstPlaceMult { get; set; }
        }
        #endregion
    }
}
