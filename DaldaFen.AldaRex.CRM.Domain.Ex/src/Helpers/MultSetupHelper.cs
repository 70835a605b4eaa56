/*
 * Recomputes the date span of each tournament description's multiplier setups, and copies or
 * removes the participation setups attached to them. UpdateAll reads every description id first
 * and passes each to UpdateSetupDates, which opens its own unit of work, so one failing
 * description does not undo the others. Setups are ordered by FirstTournNumber. Each setup's start
 * date is the registration time of its first tournament, and the setup before it ends at that
 * start. The two participation methods compare per-contract lists with a multiplier setup's
 * default list, and they save through CompleteWithLogs only when something changed.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.Helpers
{
    public static class MultSetupHelper
    {
        /// <summary>
        /// UpdateSetupDates swallows cancellation itself, so this loop runs on after a cancel, and
        /// each remaining call stops at its first cancellation check without saving.
        /// </summary>
        public static void UpdateAll(bool skipMode, bool rethrowMode, Action<string, bool> logger = null, CancellationToken token = new CancellationToken())
        {
            List<TournamentDescription> descs = null;
            using (var uow = new UnitOfWork(new SchoolDBContext()))
                descs = uow.TournDescriptions.GetAll(true).ToList();

            foreach (var desc in descs)
                UpdateSetupDates(desc.Id, skipMode, rethrowMode, logger, token);
        }
        /// <summary>
        /// Complete is called only after the loop, so an error or cancellation part-way leaves this
        /// description's stored dates as they were. Example: setups starting at tournaments 0, 100
        /// and 250 get first dates null, D100 and D250 and last dates D100, D250 and null, where Dn
        /// is the registration time of tournament n.
        /// </summary>
        public static void UpdateSetupDates(int descId, bool skipMode, bool rethrowMode, Action<string, bool> logger = null, CancellationToken token = new CancellationToken())
        {
            string defDateStr = "null";
            try
            {
                using (var uow = new UnitOfWork(new SchoolDBContext()))
                {
                    token.ThrowIfCancellationRequested();
                    var desc = uow.TournDescriptions.Get(descId);
                    if (logger != null)
                        logger($"Start update description: {desc.PokerRoom} | {desc.Reservation} | {desc.Name}", true);
                    // Ascending order lets each setup's start become the previous setup's end
                    // below.
                    var orderedMultSetups = desc.MultipliersSetups.OrderBy(x => x.FirstTournNumber).ToList();
                    for (int i = 0; i < orderedMultSetups.Count; i++)
                    {
                        token.ThrowIfCancellationRequested();
                        // In skip mode a setup that already has either date is left alone, and the
                        // chaining step is skipped with it, so the previous setup's end date is
                        // not touched in that iteration.
                        if (skipMode && (orderedMultSetups[i].FirstTournDateTime != null || orderedMultSetups[i].LastTournDateTime != null))
                            continue;
                        // A setup starting at tournament number 0 gets no start date, and any
                        // stored one is cleared.
                        if (orderedMultSetups[i].FirstTournNumber == 0)
                        {
                            if (orderedMultSetups[i].FirstTournDateTime != null)
                            {
                                if (logger != null)
                                    logger($"Updated first tourn date for setup {orderedMultSetups[i].Id}: {orderedMultSetups[i].FirstTournDateTime?.ToString()?? defDateStr} => {defDateStr}", true);
                                orderedMultSetups[i].FirstTournDateTime = null;
                            }
                        }
                        else
                        {
                            // If the lookup yields no tournament, the start date becomes null and
                            // an old value is cleared.
                            var firstTourn = uow.Tournaments.GetFirstTournament(desc, orderedMultSetups[i].FirstTournNumber);
                            var firstTournDate = firstTourn?.DateTimeRegister;
                            if (firstTournDate != orderedMultSetups[i].FirstTournDateTime)
                            {
                                if (logger != null)
                                    logger($"Updated first tourn date for setup {orderedMultSetups[i].Id}: {orderedMultSetups[i].FirstTournDateTime?.ToString() ?? defDateStr} => {firstTournDate?.ToString() ?? defDateStr}", true);
                                orderedMultSetups[i].FirstTournDateTime = firstTournDate;
                            }
                        }
                        // The first setup has no predecessor. Every later setup makes the previous
                        // one end exactly where it starts.
                        if (i != 0 && orderedMultSetups[i - 1].LastTournDateTime != orderedMultSetups[i].FirstTournDateTime)
                        {
                            if (logger != null)
                                logger($"Updated last tourn date for setup {orderedMultSetups[i - 1].Id}: {orderedMultSetups[i - 1].LastTournDateTime?.ToString() ?? defDateStr} => {orderedMultSetups[i].FirstTournDateTime?.ToString() ?? defDateStr}", true);
                            orderedMultSetups[i - 1].LastTournDateTime = orderedMultSetups[i].FirstTournDateTime;
                        }
                    }
                    // With no setups there is no newest setup to clear, so this step is skipped.
                    if (orderedMultSetups.Count > 0 && orderedMultSetups[orderedMultSetups.Count - 1].LastTournDateTime != null)
                    {
                        if (logger != null)
                            logger($"Updated last tourn date for setup {orderedMultSetups[orderedMultSetups.Count - 1].Id}: {orderedMultSetups[orderedMultSetups.Count - 1].LastTournDateTime?.ToString() ?? defDateStr} => {defDateStr}", true);
                        orderedMultSetups[orderedMultSetups.Count - 1].LastTournDateTime = null;
                    }
                    uow.Complete();
                }
            }
            catch (OperationCanceledException) { }
            catch (Exception ex)
            {
                // Other failures are logged with false as the second logger argument, while
                // progress messages pass true. With rethrowMode off, UpdateAll goes on to the next
                // description.
                if (logger != null)
                    logger($"Error update description id {descId}: {ex.Message}", false);
                if (rethrowMode)
                    throw;
            }
        }

        /// <summary>
        /// Carries per-contract participation lists forward from the second-newest multiplier setup
        /// to the newest one (highest FirstTournNumber). With fewer than two setups it does
        /// nothing.
        /// </summary>
        public static void ProlongateParticipationSetups(int descId)
        {
            var sessionLogsGuid = Guid.NewGuid().ToString();
            var controllerName = nameof(MultSetupHelper) + '.' + nameof(ProlongateParticipationSetups);
            using (var uow = new UnitOfWork(new SchoolDBContext()))
            {
                var orderedMultipliersSetups = uow.TournDescriptions.Get(descId).MultipliersSetups.OrderByDescending(x => x.FirstTournNumber).ToList();
                if (orderedMultipliersSetups.Count > 1)
                {
                    var lastMultSetup = orderedMultipliersSetups[0];
                    var prevMultSetup = orderedMultipliersSetups[1];
                    var prevParticipationSetups = uow.TournamentParticipationSetups.GetSetups(null, prevMultSetup.Id, true).ToList();
                    var wasChanged = false;
                    foreach (var prevPartSetup in prevParticipationSetups)
                    {
                        // A list equal to the newest setup's default adds nothing, so only
                        // differing rows are copied. Each copy gets a fresh list filled by
                        // CopyFrom and keeps the contract description id.
                        if (!prevPartSetup.ParticipationList.CompareIsSame(lastMultSetup.DefaultParticipationList))
                        {
                            wasChanged = true;
                            var newParticipationList = new MultiplierParticipationList();
                            newParticipationList.CopyFrom(prevPartSetup.ParticipationList);
                            uow.TournamentParticipationSetups.Add(new TournamentParticipationSetup()
                            {
                                MultipliersSetupId = lastMultSetup.Id,
                                ContractDescriptionId = prevPartSetup.ContractDescriptionId,
                                ParticipationList = newParticipationList
                            });
                        }
                    }
                    // The fresh GUID and the method's qualified name are passed to
                    // CompleteWithLogs with the commit.
                    if (wasChanged)
                        uow.CompleteWithLogs(null, controllerName, sessionLogsGuid);
                }
            }
        }
        /// <summary>
        /// Removes the given multiplier setup's participation rows whose list equals that setup's
        /// default list. It commits only if at least one row was removed.
        /// </summary>
        public static void RevisistParticipationSetups(int multId)
        {
            var sessionLogsGuid = Guid.NewGuid().ToString();
            var controllerName = nameof(MultSetupHelper) + '.' + nameof(RevisistParticipationSetups);
            using (var uow = new UnitOfWork(new SchoolDBContext()))
            {
                var partSetups = uow.TournamentParticipationSetups.GetSetups(null, multId, false).ToList();
                var wasChanged = false;
                foreach (var partSetup in partSetups)
                    if (partSetup.ParticipationList.CompareIsSame(partSetup.MultipliersSetup.DefaultParticipationList))
                    {
                        uow.TournamentParticipationSetups.Remove(partSetup);
                        wasChanged = true;
                    }

                if (wasChanged)
                    uow.CompleteWithLogs(null, controllerName, sessionLogsGuid);
            }
        }
    }
}
