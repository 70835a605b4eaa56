/*
 * Matches parsed tournament hand histories to stored session records and writes the multiplier,
 * buyin and winnings onto the hands. Combine groups the hands by tournament into CombineTournament
 * objects and looks up the latest session record for each tournament number. It then pushes values
 * through the tournament's setters, which change the shared HandHistory objects in place. A
 * failure for one tournament becomes a CombineMismatch, and the loop moves on. Hands of
 * tournaments whose record looks disconnected are removed from the caller's list, so the caller
 * sees that list shrink.
 */
using DaldaFen.AldaRex.CRM.Domain.Ex.GGPokerok;
using DaldaFen.AldaRex.DLL.CalroVel;
using DaldaFen.AldaRex.DLL.Tools.DateTimeHelpers;
using HandHistories.Objects.Actions;
using HandHistories.Objects.GameDescription;
using HandHistories.Objects.Hand;
using HandHistories.Objects.Players;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport
{
    public class CombineStrategy
    {
        private readonly IBuyinProvider _buyinProvider;

        public CombineStrategy(IBuyinProvider buyinProvider)
        {
            _buyinProvider = buyinProvider;
        }

        public List<CombineMismatch> Combine(List<HandHistory> handHistories, List<GGPokerokSessionRecord> sessionRecords)
        {
            // Keeps only the record with the highest Id for each tournament number, so duplicates
            // cannot collide in ToDictionary. A non-numeric ClientTourneyId makes long.Parse throw
            // out of Combine before any tournament is handled.
            var sessionRecordsDict = sessionRecords.GroupBy(x => long.Parse(x.ClientTourneyId)).Select(x => x.MaxBy(r => r.Id)).ToDictionary(x => long.Parse(x.ClientTourneyId), x => x);

            var errors = new List<CombineMismatch>();
            // ToList fixes the groups before the loop starts removing hands from handHistories.
            var combined = handHistories.GroupBy(x => x.TournamentId).Select(x => new CombineTournament(x)).ToList();

            foreach (var comb in combined)
            {
                // Steps done before a throw stay applied: a tournament that fails a winnings check
                // keeps its multiplier and buyin, and its hands are not removed.
                try
                {
                    GGPokerokSessionRecord matchSession = null;
                    if (!sessionRecordsDict.TryGetValue(comb.TournNumber, out matchSession))
                    {
                        throw new Exception(string.Format("Tournament record mismatch: {0}/{1}", comb.TableName, comb.TournNumber));
                    }
                    comb.SetMultiplier(matchSession.SpinAndGoldMultiplier);

                    Buyin buyin = _buyinProvider.BuyinFor(matchSession.TourneyBuyIn_BuyIn, matchSession.Currency);
                    comb.SetBuyin(buyin);

                    decimal prizeSummaryAmmount = matchSession.TourneyPrizeSummary_Amount ?? (decimal)0;
                    string prizeSummaryCurrency = matchSession.TourneyPrizeSummary_Currency;

                    // When the hero's net chips are positive, a nonzero prize in the buyin's
                    // currency is required. For example, chips won with a null prize amount counts
                    // as 0 and is reported as a winnings mismatch.
                    if (comb.Won)
                    {
                        if (prizeSummaryAmmount == (decimal)0)
                        {
                            throw new Exception(string.Format("Tournament winnings mismatch: {0}/{1}/{2}", comb.TableName, comb.TournNumber, matchSession.Id));
                        }
                        if (prizeSummaryCurrency != buyin.Currency.ToString())
                        {
                            throw new Exception(string.Format("Tournament winnings currency mismatch: {0}/{1}/{2}", comb.TableName, comb.TournNumber, matchSession.Id));
                        }
                        comb.SetWinnings(new Winnings(prizeSummaryAmmount, buyin.Currency));
                    }
                    // won not calculated but winnings returned
                    else if (prizeSummaryAmmount != (decimal)0)
                    {
                        if (prizeSummaryCurrency != buyin.Currency.ToString())
                        {
                            throw new Exception(string.Format("Tournament winnings currency mismatch: {0}/{1}/{2}", comb.TableName, comb.TournNumber, matchSession.Id));
                        }
                        comb.SetWinnings(new Winnings(prizeSummaryAmmount, buyin.Currency));
                    }

                    // Removes the matched record so it is consumed only once.
                    sessionRecordsDict.Remove(comb.TournNumber);

                    // Removes this tournament's hands from the caller's list. Hands returns a
                    // copy, so the removal does not disturb the list being iterated.
                    if (IsDisconected(matchSession))
                    {
                        comb.Hands().ForEach(hh =>
                        {
                            handHistories.Remove(hh);
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is kept; the exception type and stack trace are dropped.
                    errors.Add(new CombineMismatch { TournNumber = comb.TournNumber, ErrorMessage = ex.Message });
                }
            }
            return errors;
        }

        /// <summary>
        /// Counts a record as disconnected when it has hands but a zero duration and the default
        /// end time noted below.
        /// </summary>
        private bool IsDisconected(GGPokerokSessionRecord record)
        {
            return record.Duration == 0
                && record.ToTime == -62135596800000 // Probably default value.
                && record.HandCount > 0;
        }

        private long RoundMilliseconds(long value)
        {
            return (value / 1000) * 1000;
        }

        public class CombineTournament
        {
            private readonly List<HandHistory> _hands;

            /// <summary>
            /// Requires a non-empty group. Hands are sorted by HandId, and the first one supplies
            /// the table name, tournament number and starting chips. The time range comes from the
            /// earliest and latest hand dates, converted from EST to UTC epoch milliseconds.
            /// </summary>
            public CombineTournament(IEnumerable<HandHistory> hands)
            {
                if (hands == null || hands.Count() == 0)
                {
                    throw new ArgumentException("Hands collection can't be null or empty");
                }

                _hands = hands.OrderBy(x => x.HandId).ToList();

                var first = _hands.First();
                var last = _hands.Last();

                TableName = first.TableName;
                TournNumber = first.TournamentId.Value;
                StartingChips = (int)first.Hero.StartingStack;
                HandsCount = _hands.Count;
                FromTimeUtc = _hands.Min(x => x.DateOfHandUtc).EstToUtc().ToEpochTimeMilliseconds();
                ToTimeUtc = _hands.Max(x => x.DateOfHandUtc).EstToUtc().ToEpochTimeMilliseconds();

                Won = CalculateIfWon();
            }

            public long TournNumber { get; }
            public string TableName { get; }
            public int StartingChips { get; }
            public int HandsCount { get; }
            public long FromTimeUtc { get; }
            public long ToTimeUtc { get; }
            public bool Won { get; }
            public double SpinAndGoldMultiplier { get; set; }

            public void SetBuyin(Buyin buyin)
            {
                _hands.ForEach(x =>
                {
                    x.GameDescription.Buyin = buyin;
                });
            }
            public void SetWinnings(Winnings winnings)
            {
                // Winnings go only to the hero of the latest hand by date.
                _hands.MaxBy(x => x.DateOfHandUtc).Hero.Winnings = winnings;
            }
            public void SetMultiplier(double multiplier)
            {
                _hands.ForEach(x =>
                {
                    x.Extras.GGPokerMultiplier = multiplier;
                });
            }

            private bool CalculateIfWon()
            {
                // Sums the hero's ChipsNetWon over all hands. For example, +1500 and -500 give
                // 1000, so Won is true, while a total of exactly 0 counts as not won.
                return _hands.Select(x => HoldemManagerChipEvCalculator.GetHandSummaries(x).First(p => p.Player == x.Hero).ChipsNetWon).Sum(x => x) > (decimal)0;
            }

            public List<HandHistory> Hands()
            {
                // Returns a new list, so callers can change it without touching the sorted
                // internal list.
                return _hands.ToList();
            }
        }
    }
    public class CombineMismatch
    {
        public long TournNumber { get; set; }
        public string ErrorMessage { get; set; }
    }
}
