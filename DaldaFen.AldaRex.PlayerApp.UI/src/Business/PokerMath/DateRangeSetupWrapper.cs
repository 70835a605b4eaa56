/*
 * Builds the per-period inputs for EV math from a tournament multiplier setup. The constructor may
 * first move the first item's participation into the jackpot fields. It then fills the TBA
 * coefficients and participation tables through the SetupWrapper helpers and copies the table and
 * stake figures. Only when a pool formula is given does it compute frequency-weighted averages
 * over the setup items. These steps run in a fixed order because the later ones read the adjusted
 * participation, not the caller's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.PokerMath
{
    public class DateRangeSetupWrapper : SetupWrapper
    {
        public DateRangeSetupWrapper()
        {
        }
        public DateRangeSetupWrapper(TournamentMultipliersSetupDTO setup, TournamentDescriptionDTO desc, MultipliersParticipationListDTO participation, DateTime beginDate, DateTime endDate, decimal evDeal, ProfitRuleEnum? rule, PoolFormula? formula)
        {
            // A new DTO with its own copy of the item list is edited below, so zeroing the first
            // participation leaves the object the caller passed in unchanged.
            var newParticipation = new MultipliersParticipationListDTO
            {
                Items = participation.Items.ToList()
            };
            // Only for the jackpot rule on Winamax Spin&Go: the first item's participation is
            // taken out of the regular coefficients and kept aside in the jackpot properties for
            // separate handling. When its participation is already 0, nothing is moved.
            if (rule == ProfitRuleEnum.Jackpot && desc.PokerRoom == PokerRoomEnum.Winamax && desc.Flags.HasFlag(TournamentFlagEnum.SpinAndGo)
                && newParticipation.MultParticipation01 != 0)
            {
                JackpotSetupItem01 = setup.Item01;
                // Sums every item's frequency, including items whose frequency is zero.
                JackpotSetupTotalFrequency = (decimal)setup.Items.Sum(x => x.Frequency);
                JackpotMultParticipation01 = participation.MultParticipation01;
                newParticipation.MultParticipation01 = decimal.Zero;
            }

            // Both helpers read newParticipation, so after a jackpot move the first item enters
            // the TBA coefficients and the participation tables with participation 0.
            SetTbaCoefficient(setup, newParticipation);
            SetParticipation(setup, newParticipation);

            BeginDate = beginDate;
            EndDate = endDate;
            TableSize = desc.TableSize;
            StartingStackSize = desc.StartingStackSize;
            EvDeal = evDeal;
            RakeValue = setup.BuyinRake;
            PoolFormula = formula;
            // Without a formula the count dictionaries stay null and SFt and EVx50 keep their
            // defaults.
            if (PoolFormula != null)
            {
                SetPoolFormula(setup, newParticipation);
            }
        }
        public DateTime BeginDate { get; protected set; }
        public DateTime EndDate { get; protected set; }
        public int TableSize { get; protected set; }
        public decimal StartingStackSize { get; protected set; }

        #region Jackpot props

        public TournamentMultipliersItemDTO JackpotSetupItem01 { get; set; }
        public decimal? JackpotSetupTotalFrequency { get; set; }
        public decimal? JackpotMultParticipation01 { get; set; }

        #endregion
        #region PoolFormula

        public PoolFormula? PoolFormula { get; set; }
        /// <summary>
        /// Keyed by multiplier. Every item with nonzero frequency gets an entry, including
        /// multipliers below 2 that the averages ignore.
        /// </summary>
        public Dictionary<decimal, decimal> FirstPlaceCount { get; set; }
        public Dictionary<decimal, decimal> SecindPlaceCount { get; set; }
        public Dictionary<decimal, decimal> ThirdPlaceCount { get; set; }
        /// <summary>
        /// SFt averages over items with a multiplier of at least 2, and EVx50 over those with a
        /// multiplier of at least 50.
        /// </summary>
        public AVG SFt { get; set; }
        public AVG EVx50 { get; set; }

        /// <summary>
        /// Averages are weighted by frequency, and the prize-pool and first-place terms also by
        /// participation. Example: items 0 and 1 with multipliers 2 and 10, frequencies 0.75 and
        /// 0.25 and participation 1 give AvgPrizePoolMult = (2·0.75 + 10·0.25) / 1 = 4 and
        /// AvgStackSize = (0.75·1000 + 0.25·800) / 1 = 950.
        /// </summary>
        protected void SetPoolFormula(TournamentMultipliersSetupDTO setup, MultipliersParticipationListDTO participation)
        {
            FirstPlaceCount = new Dictionary<decimal, decimal>();
            SecindPlaceCount = new Dictionary<decimal, decimal>();
            ThirdPlaceCount = new Dictionary<decimal, decimal>();

            decimal sumFreq = 0, sumStackSize = 0, sumPrizePoolMult = 0, sumFirstPlaceMult = 0;
            decimal sumFreqx50 = 0, sumStackSizex50 = 0, sumPrizePoolMultx50 = 0, sumFirstPlaceMultx50 = 0;
            var items = setup.Items.ToList();
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].Frequency != 0)
                {
                    decimal multiplier = (decimal)items[i].Multiplier();
                    // Dictionary.Add throws ArgumentException if two items with nonzero frequency
                    // share a multiplier, so those multipliers must be distinct.
                    FirstPlaceCount.Add(multiplier, (decimal)setup.Items[i].FirstPlaceBuyinsCount);
                    SecindPlaceCount.Add(multiplier, (decimal)setup.Items[i].SecondPlaceBuyinsCount);
                    ThirdPlaceCount.Add(multiplier, (decimal)setup.Items[i].ThirdPlaceBuyinsCount);

                    if (multiplier >= 2)
                    {
                        // The stack comes from the item's position, not its multiplier. A
                        // qualifying item at index 8 or beyond makes GetStackSize throw.
                        int stackSize = GetStackSize(i);

                        // participation.Items is indexed in step with setup.Items, so it needs at
                        // least as many entries.
                        decimal prizePoolMult = multiplier * (decimal)items[i].Frequency * participation.Items[i];
                        decimal firstPlaceMult = (decimal)items[i].FirstPlaceBuyinsCount * (decimal)items[i].Frequency * participation.Items[i];
                        decimal stackSizeMult = (decimal)items[i].Frequency * stackSize;
                        decimal freq = (decimal)items[i].Frequency;

                        sumFirstPlaceMult += firstPlaceMult;
                        sumPrizePoolMult += prizePoolMult;
                        sumStackSize += stackSizeMult;
                        sumFreq += freq;

                        if (multiplier >= 50)
                        {
                            sumFirstPlaceMultx50 += firstPlaceMult;
                            sumPrizePoolMultx50 += prizePoolMult;
                            sumStackSizex50 += stackSizeMult;
                            sumFreqx50 += freq;
                        }
                    }
                }
            }

            // If no item qualifies, sumFreq is 0 and decimal division throws
            // DivideByZeroException. EVx50 is left at its default when no multiplier reaches 50.
            SFt = new AVG()
            {
                AvgFirstPlaceMult = sumFirstPlaceMult / sumFreq,
                AvgPrizePoolMult = sumPrizePoolMult / sumFreq,
                AvgStackSize = sumStackSize / sumFreq
            };
            if (sumFreqx50 != 0)
                EVx50 = new AVG()
                {
                    AvgFirstPlaceMult = sumFirstPlaceMultx50 / sumFreqx50,
                    AvgPrizePoolMult = sumPrizePoolMultx50 / sumFreqx50,
                    AvgStackSize = sumStackSizex50 / sumFreqx50
                };
        }
        /// <summary>
        /// Maps item indexes 0 to 7 to fixed stack values, and any other index throws
        /// NotImplementedException.
        /// </summary>
        private int GetStackSize(int startingAs)
        {
            switch (startingAs)
            {
                case 0: return 1000;
                case 1:
                case 2: return 800;
                case 3:
                case 4:
                case 5: return 500;
                case 6:
                case 7: return 300;
                default:
                    throw new NotImplementedException();
            }
        }
        /// <summary>
        /// Because this is a struct, an EVx50 that is never assigned reads as all zeros rather than
        /// null.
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
