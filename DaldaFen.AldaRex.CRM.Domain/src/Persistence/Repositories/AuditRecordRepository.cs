/*
 * Queries the AuditRecord rows of one screen name, optionally within an inclusive date range, and
 * derives two totals from them: rewards and rake. GetTotalRewards looks up the screen name's poker
 * room and dispatches on it. PokerStars rewards add cash, StarsCoin, TMoney and the value of free
 * Spin and Go registrations. PartyPoker rewards add cashback amounts, and any other room yields
 * zero. GetTotalRake nets the rake of paid registrations against the rake of refunded
 * unregistrations.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class AuditRecordRepository : Repository<AuditRecord>, IAuditRecordRepository
    {
        public AuditRecordRepository(SchoolDBContext context) : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext { get { return Context as SchoolDBContext; } }

        /// <summary>
        /// Returns every record of the screen name with no date filter, and the entities are
        /// tracked by the context.
        /// </summary>
        public IEnumerable<AuditRecord> GetRecords(int screenNameId)
        {
            return SchoolDBContext.AuditRecords.Where(x => x.ScreenNameId == screenNameId).ToList();
        }

        /// <summary>
        /// Both date bounds are inclusive, and the returned records are tracked by the context.
        /// </summary>
        public IEnumerable<AuditRecord> GetRecords(int screenNameId, DateTime beginDate, DateTime endDate)
        {
            return SchoolDBContext.AuditRecords.Where(
                    x => x.ScreenNameId == screenNameId && x.DateTime >= beginDate && x.DateTime <= endDate)
                    .ToList();
        }

        /// <summary>
        /// Uses the same filter as the tracked overload, but AsNoTracking leaves the returned
        /// entities unattached to the context.
        /// </summary>
        public IEnumerable<AuditRecord> GetRecordsAsNoTracking(int screenNameId, DateTime beginDate, DateTime endDate)
        {
            return SchoolDBContext.AuditRecords.AsNoTracking().Where(
                    x => x.ScreenNameId == screenNameId && x.DateTime >= beginDate && x.DateTime <= endDate)
                    .ToList();
        }

        /// <summary>
        /// Sums AccruedStarsCoin over StarsRewards records. The count check returns 0 when nothing
        /// matches, because in Entity Framework a Sum of a non-nullable decimal over no rows
        /// throws.
        /// </summary>
        private decimal GetStarsRewardsStarsCoinSumNew(int screenNameId, DateTime beginDate, DateTime endDate)
        {
            var recs = SchoolDBContext.AuditRecords.Where(
                        x => x.ScreenNameId == screenNameId && x.DateTime >= beginDate && x.DateTime <= endDate && x.ActionDescription.ActionType == AuditActionTypeEnum.StarsRewards);
            if (recs.Count() <= 0)
                return 0.0m;
            return recs.Sum(x => x.AccruedStarsCoin);
        }

        /// <summary>
        /// Rebuilds StarsCoin accruals from the balance history instead. Records of any action type
        /// are ordered by time, each rise between consecutive StarsCoinBalance values is added, and
        /// drops are ignored. For example, balances 100, 150, 120, 170 give 50 + 50 = 100, and
        /// fewer than two records give 0.
        /// </summary>
        private decimal GetStarsRewardsStarsCoinSumOld(int screenNameId, DateTime beginDate, DateTime endDate)
        {
            var recs = SchoolDBContext.AuditRecords.AsNoTracking().Where(
                        x => x.ScreenNameId == screenNameId && x.DateTime >= beginDate && x.DateTime <= endDate).OrderBy(x => x.DateTime);

            decimal accruedStarsCoin = 0.0m;
            List<decimal> balances = recs.Select(x => x.StarsCoinBalance).ToList<decimal>();
            if (balances.Count >= 2)
            {
                for (int i = 1; i < balances.Count; ++i)
                {
                    decimal delta = balances[i] - balances[i - 1];
                    if (delta > 0.0m)
                        accruedStarsCoin += delta;
                }
            }

            return accruedStarsCoin;
        }

        /// <summary>
        /// Values free Spin and Go entries as their game's prize pool plus rake. For example, an
        /// Amount 0 registration with a prize pool of 9.50 and a rake of 0.50 adds 10.
        /// </summary>
        private decimal GetStarsRewardsTicketsValueSum(int screenNameId, DateTime beginDate, DateTime endDate)
        {
            var filteredAuditRecords = SchoolDBContext.AuditRecords.AsNoTracking().Where(
                                        x => x.ScreenNameId == screenNameId && x.DateTime >= beginDate && x.DateTime <= endDate);
            // These are the ids of TournamentRegistration action descriptions, used to filter the
            // loaded records in memory.
            var regs = SchoolDBContext.AuditActionDescriptions.AsNoTracking().Where(x => x.ActionType == AuditActionTypeEnum.TournamentRegistration).Select(x => x.Id).ToList();
            // The date-filtered records are loaded first, so every later condition runs in memory.
            // Flags must equal SpinAndGo exactly, and both buy-in values must be present.
            var recs = filteredAuditRecords.ToList().Where(x => x.Amount == 0m && x.TournamentDescriptionId.HasValue && x.GameDescriptionId.HasValue && regs.Contains(x.ActionDescriptionId))
                                  .Where(x => x.TournamentDescription.Flags == TournamentFlagEnum.SpinAndGo && x.GameDescription.BuyinPrizePoolValue.HasValue && x.GameDescription.BuyinRakeValue.HasValue);
            decimal sum = 0.0m;
            if (recs.Count() > 0)
            {
                sum = recs.Sum(x => x.GameDescription.BuyinPrizePoolValue.Value + x.GameDescription.BuyinRakeValue.Value);
            }
            return sum;
        }

        /// <summary>
        /// Entirely on or after the cut-over date uses the per-record accruals. Entirely before it
        /// uses balance deltas. A range spanning the date is split there, and each part is summed
        /// by its own method. The combined raw sum is divided by 100, so 2500 becomes 25.
        /// </summary>
        private decimal GetStarsRewardsStarsCoinSum(int screenNameId, DateTime beginDate, DateTime endDate)
        {
            decimal sum = 0.0m;

            var dateStep = new DateTime(2017, 7, 6);
            if (beginDate >= dateStep && endDate >= dateStep)
            {
                sum = GetStarsRewardsStarsCoinSumNew(screenNameId, beginDate, endDate);
            }
            else if (beginDate < dateStep && endDate < dateStep)
            {
                sum = GetStarsRewardsStarsCoinSumOld(screenNameId, beginDate, endDate);
            }
            else
            {
                sum += GetStarsRewardsStarsCoinSumNew(screenNameId, dateStep, endDate);
                sum += GetStarsRewardsStarsCoinSumOld(screenNameId, beginDate, dateStep);
            }
            return sum / 100m;
        }

        /// <summary>
        /// Follows the same pattern as the StarsCoin accrual sum but totals AccruedTMoney of
        /// StarsRewards records, returning 0 when none match.
        /// </summary>
        private decimal GetStarsRewardsTMoneySum(int screenNameId, DateTime beginDate, DateTime endDate)
        {
            var recs = SchoolDBContext.AuditRecords.Where(
                        x => x.ScreenNameId == screenNameId && x.DateTime >= beginDate && x.DateTime <= endDate && x.ActionDescription.ActionType == AuditActionTypeEnum.StarsRewards);
            if (recs.Count() <= 0)
                return 0.0m;
            return recs.Sum(x => x.AccruedTMoney);
        }

        /// <summary>
        /// Totals the cash Amount of StarsRewards records, returning 0 when none match.
        /// </summary>
        private decimal GetStarsRewardsMoneySum(int screenNameId, DateTime beginDate, DateTime endDate)
        {
            var recs = SchoolDBContext.AuditRecords.Where(
                        x => x.ScreenNameId == screenNameId && x.DateTime >= beginDate && x.DateTime <= endDate && x.ActionDescription.ActionType == AuditActionTypeEnum.StarsRewards);
            if (recs.Count() <= 0)
                return 0.0m;
            return recs.Sum(x => x.Amount);
        }

        /// <summary>
        /// PartyPoker rewards are only the summed Amount of PartyCashback records in the range.
        /// </summary>
        private decimal GetTotalRewardsPartyPoker(int screenNameId, DateTime beginDate, DateTime endDate)
        {
            var recs = SchoolDBContext.AuditRecords.Where
                (x => x.ScreenNameId == screenNameId && x.DateTime >= beginDate && x.DateTime <= endDate && x.ActionDescription.ActionType == AuditActionTypeEnum.PartyCashback);
            if (recs.Count() <= 0)
                return 0.0m;
            return recs.Sum(r => r.Amount);
        }

        /// <summary>
        /// Each of the four parts runs its own query over the same range. StarsCoin arrives already
        /// divided by 100, and the other parts are added as stored.
        /// </summary>
        private decimal GetTotalRewardsPokerStars(int screenNameId, DateTime beginDate, DateTime endDate)
        {
            decimal ticketsValueSum = GetStarsRewardsTicketsValueSum(screenNameId, beginDate, endDate);
            decimal starsCoinSum = GetStarsRewardsStarsCoinSum(screenNameId, beginDate, endDate);
            decimal tMoneySum = GetStarsRewardsTMoneySum(screenNameId, beginDate, endDate);
            decimal moneySum = GetStarsRewardsMoneySum(screenNameId, beginDate, endDate);
            return moneySum + starsCoinSum + tMoneySum + ticketsValueSum;
        }

        public decimal GetTotalRewards(int screenNameId, DateTime beginDate, DateTime endDate)
        {
            // First throws if no screen name has this id, so callers must pass an existing one.
            PokerRoomEnum prEn = SchoolDBContext.ScreenNames.First(sn => sn.Id == screenNameId).PokerRoom;
            switch (prEn)
            {
                case PokerRoomEnum.PokerStars:
                    return GetTotalRewardsPokerStars(screenNameId, beginDate, endDate);

                case PokerRoomEnum.PartyPoker:
                    return GetTotalRewardsPartyPoker(screenNameId, beginDate, endDate);
                default:
                    return 0.0m;
            }
        }

        /// <summary>
        /// Gives rake paid minus rake refunded. Registrations with a negative Amount contribute
        /// their game's BuyinRakeValue, and unregistrations with a positive Amount subtract theirs.
        /// For example, two registrations at rake 1 and one unregistration at rake 1 give 2 - 1 =
        /// 1.
        /// </summary>
        public decimal GetTotalRake(int screenNameId, DateTime beginDate, DateTime endDate)
        {
            var filteredAuditRecords = SchoolDBContext.AuditRecords.Where(
                                        x => x.ScreenNameId == screenNameId && x.DateTime >= beginDate && x.DateTime <= endDate);

            var negativeRecs = filteredAuditRecords.Where(x => ((x.Amount < 0.0m) && (x.ActionDescription.ActionType == AuditActionTypeEnum.TournamentRegistration)));
            var positiveRecs = filteredAuditRecords.Where(x => ((x.Amount > 0.0m) && (x.ActionDescription.ActionType == AuditActionTypeEnum.TournamentUnregistration)));

            // A side is summed only when at least one of its matching records has a game
            // description; otherwise that side is 0.
            decimal negativeSum = negativeRecs.Any(x => x.GameDescription != null) ? negativeRecs.Sum(x => x.GameDescription.BuyinRakeValue.Value) : 0.0m;
            decimal positiveSum = positiveRecs.Any(x => x.GameDescription != null) ? positiveRecs.Sum(x => x.GameDescription.BuyinRakeValue.Value) : 0.0m;

            return negativeSum - positiveSum;
        }
    }
}
