/*
 * Validates the date ranges of a pool's contracts and tournament descriptions ("limits"), and
 * finds limits whose ranges overlap. GetOverlapedDescriptions groups entries that share contract,
 * screen name and description, and returns pairs whose ranges overlap according to
 * DateRangeHelper. ValidatePoolDates walks from the pool's per-room periods down to each contract
 * and each of its limits, and throws a plain Exception at the first bad range. Both methods are
 * static and keep no state between calls.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using DaldaFen.AldaRex.CRM.Domain.Helpers;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public static class ContractTournDescriptionHelper
    {
        /// <summary>
        /// A group of one entry is never reported, and a group of two is reported whole when its
        /// ranges overlap. A group of three or more either throws or is passed over. An empty input
        /// gives an empty list.
        /// </summary>
        public static List<ContractTournDescription> GetOverlapedDescriptions(List<ContractTournDescription> contractDescriptions)
        {
            List<ContractTournDescription> retValue = new List<ContractTournDescription>();

            // The nested GroupBy calls key on ContractId, then ScreenNameId, then DescriptionId,
            // so the innermost group holds entries equal on all three keys.
            foreach (var argContract in contractDescriptions.GroupBy(x => x.ContractId))
            {
                foreach (var argContractScreenName in argContract.GroupBy(x => x.ScreenNameId))
                {
                    foreach (var argContractScreenNameDescription in argContractScreenName.GroupBy(x => x.DescriptionId))
                    {

                        if (argContractScreenNameDescription.Count() == 1)
                            continue;

                        if (argContractScreenNameDescription.Count() == 2)
                        {
                            if (argContractScreenNameDescription.Any(x => x.Description.PokerRoom == PokerRoomEnum.GGPoker))
                            {
                                if (argContractScreenNameDescription.Select(x => x.ScreenNameId).Distinct().Count() == argContractScreenNameDescription.Count())
                                {
                                    continue;
                                }
                            }

                            // The pair is materialized so it can be indexed. The .Value reads
                            // throw if either entry has a null BeginDate or EndDate, so both dates
                            // must be filled, as ValidatePoolDates requires.
                            var contractIds = argContractScreenNameDescription.ToList();

                            if (DateRangeHelper.DateRangeOverlap(contractIds[0].BeginDate.Value, contractIds[0].EndDate.Value, contractIds[1].BeginDate.Value, contractIds[1].EndDate.Value))
                            {
                                // Both entries of an overlapping pair are added, so each conflict
                                // adds two items. For example, ranges 1–10 and 5–15 in one group
                                // yield both entries.
                                retValue.AddRange(contractIds);
                            }

                            continue;
                        }

                        // Three or more entries with the same BeginDate abort the whole call. If
                        // their begin dates differ at all, the group adds nothing and the loop
                        // moves on.
                        if (argContractScreenNameDescription.Select(x => x.BeginDate).Distinct().Count() == 1)
                        {
                            throw new NotImplementedException("GetOverlapedDescriptions: 3+ overlaped limits");
                        }
                    }
                }
            }

            return retValue;
        }

        /// <summary>
        /// Checks run in a fixed order: the three room periods, then each contract in ContractsOld,
        /// then each limit in that contract's Tournaments. The first failure throws, and later
        /// entries are not checked.
        /// </summary>
        public static void ValidatePoolDates(PoolPeriod pool)
        {
            // check pool date ranges
            if (pool.PokerStarsBeginDate >= pool.PokerStarsEndDate)
            {
                // The >= test also rejects a period whose start equals its end.
                throw new Exception(pool.Name + " - The start date of the PokerStars pool period is greater than the end date.");
            }

            if (pool.PartyPokerBeginDate >= pool.PartyPokerEndDate)
            {
                throw new Exception(pool.Name + " - The start date of the PartyPoker pool period is greater than the end date.");
            }

            if (pool.WinamaxBeginDate >= pool.WinamaxEndDate)
            {
                throw new Exception(pool.Name + " - The start date of the Winamax pool period is greater than the end date.");
            }

            // check contract date ranges
            foreach (var argContract in pool.ContractsOld)
            {
                // The null check comes before the ordering check so a missing date gets its own
                // message.
                if (argContract.BeginDate == null || argContract.EndDate == null)
                {
                    throw new Exception(pool.Name + ", " + argContract.User.Username + " - The start date or the end date of the contract is null.");
                }

                if (argContract.BeginDate >= argContract.EndDate)
                {
                    throw new Exception(pool.Name + ", " + argContract.User.Username + " - The start date of the contract is greater than the end date.");
                }

                // Check descriptions (limits) date ranges
                foreach (var argDescription in argContract.Tournaments)
                {
                    // The limit gets the same two checks as its contract, with the screen name and
                    // description added to the message.
                    if (argDescription.BeginDate == null || argDescription.EndDate == null)
                    {
                        throw new Exception(pool.Name + ", " + argContract.User.Username + ", " + argDescription.ScreenName.Name + ", " + argDescription.Description.Name + " - The start date or the end date of the limit is null.");
                    }

                    if (argDescription.BeginDate >= argDescription.EndDate)
                    {
                        throw new Exception(pool.Name + ", " + argContract.User.Username + ", " + argDescription.ScreenName.Name + ", " + argDescription.Description.Name + " - The start date of the limit is greater than the end date: " + $"Start date {argDescription.BeginDate:dd.MM.yyyy hh:mm:ss} > End date {argDescription.EndDate:dd.MM.yyyy hh:mm:ss}");
                    }

                    // PokerStars, GGPoker and IPoker limits are all bounded by the PokerStars pool
                    // end date. Only end dates are compared, so a limit may start before the pool
                    // period begins.
                    if (argDescription.Description.PokerRoom == PokerRoomEnum.PokerStars || argDescription.Description.PokerRoom == PokerRoomEnum.GGPoker || argDescription.Description.PokerRoom == PokerRoomEnum.IPoker)
                    {
                        if (argDescription.EndDate > pool.PokerStarsEndDate)
                        {
                            throw new Exception(pool.Name + ", " + argContract.User.Username + ", " + argDescription.ScreenName.Name + ", " + argDescription.Description.Name + " - The end date of the limit is greater than the end date of the pool period.");
                        }
                    }

                    if (argDescription.Description.PokerRoom == PokerRoomEnum.PartyPoker)
                    {
                        if (argDescription.EndDate > pool.PartyPokerEndDate)
                        {
                            throw new Exception(pool.Name + ", " + argContract.User.Username + ", " + argDescription.ScreenName.Name + ", " + argDescription.Description.Name + " - The end date of the limit is greater than the end date of the pool period.");
                        }
                    }

                    // A limit for any room not matched by these three blocks is not checked
                    // against a pool end date.
                    if (argDescription.Description.PokerRoom == PokerRoomEnum.Winamax)
                    {
                        if (argDescription.EndDate > pool.WinamaxEndDate)
                        {
                            throw new Exception(pool.Name + ", " + argContract.User.Username + ", " + argDescription.ScreenName.Name + ", " + argDescription.Description.Name + " - The end date of the limit is greater than the end date of the pool period.");
                        }
                    }
                }
            }
        }
    }
}
