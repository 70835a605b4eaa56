/*
 * Reads and filters Tournament rows from SchoolDBContext using Entity Framework queries, and marks
 * duplicate tournaments for deletion. Most methods build a query the same way: they start from the
 * Tournaments set, optionally switch off change tracking, optionally eager-load ScreenName or
 * other navigations, then chain Where clauses and shared filter extensions before materializing a
 * list. GetTournaments and GetTournamentsUp return an unexecuted IQueryable, so the query runs
 * only when the caller enumerates it, and the context must still be alive then.
 * DeleteDuplicatedTournaments only marks entities as deleted; the rows go only when the context's
 * changes are saved elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DaldaFen.AldaRex.CRM.Domain.Core.Extensions;
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using MoreLinq;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    /// <summary>
    /// Tournament repository whose queries all go through the SchoolDBContext view of the base
    /// repository's Context.
    /// </summary>
    public class TournamentRepository : Repository<Tournament>, ITournamentRepository
    {
        public TournamentRepository(SchoolDBContext context) : base(context)
        {
        }

        /// <summary>
        /// The 'as' cast yields null when the base Context is some other DbContext type, and each
        /// query here would then throw NullReferenceException on first use.
        /// </summary>
        public SchoolDBContext SchoolDBContext => Context as SchoolDBContext;


        /// <summary>
        /// SingleOrDefault returns null when no row has tournId and throws
        /// InvalidOperationException if more than one does.
        /// </summary>
        public Tournament GetById(int tournId, bool includeScreenName, bool asNotTracking)
        {
            IQueryable<Tournament> query = SchoolDBContext.Tournaments;
            // With AsNoTracking the returned entities are not attached to the context, so edits to
            // them are not picked up by SaveChanges.
            query = asNotTracking ? query.AsNoTracking() : query;
            query = includeScreenName ? query.Include(x => x.ScreenName) : query;

            return query.SingleOrDefault(x => x.Id == tournId);
        }

        public IEnumerable<long> GetScreenNameTournaments(int screenId)
        {
            // Projects only the Number column, so no Tournament entities are loaded or tracked.
            return SchoolDBContext.Tournaments.Where(x => x.ScreenNameId == screenId).Select(x => x.Number).ToList();
        }

        public IEnumerable<Tournament> GetAllScreenNameTournaments(int screenId)
        {
            return SchoolDBContext.Tournaments.Where(x => x.ScreenNameId == screenId).ToList();
        }

        public IEnumerable<Tournament> GetDescriptionTournaments(DateTime beginDate, DateTime endDate, TournamentDescription des, long? fromNumber, long? toNumber, bool loadAsNotTracking = false)
        {
            IQueryable<Tournament> query = SchoolDBContext.Tournaments;
            query = loadAsNotTracking ? query.AsNoTracking() : query;
            // Filters combine as AND across number range, date range and description; the
            // extensions receive the nullable bounds unchanged.
            query = query.WithinNumberRange(fromNumber, toNumber).WithinDateRange(beginDate, endDate).WithDescription(des);
            return query.ToList();
        }

        public IEnumerable<Tournament> GetScreenNameTournaments(int screenNameId, bool includeScreenName, IEnumerable<long> numbers, bool loadAsNotTracking = false)
        {
            IQueryable<Tournament> query = SchoolDBContext.Tournaments;
            query = loadAsNotTracking ? query.AsNoTracking() : query;
            query = includeScreenName ? query.Include(x => x.ScreenName) : query;

            // numbers.Contains is translated by Entity Framework into an SQL IN list; an empty
            // numbers sequence matches no rows, so the result is empty.
            return query.Where(x => x.ScreenNameId == screenNameId).Where(x => numbers.Contains(x.Number)).ToList();
        }
        
        public IEnumerable<Tournament> GetScreenNameTournaments(int screenNameId, bool includeScreenName, long fromNumber, long toNumber, bool loadAsNotTracking = false)
        {
            IQueryable<Tournament> query = SchoolDBContext.Tournaments;
            query = loadAsNotTracking ? query.AsNoTracking() : query;
            query = includeScreenName ? query.Include(x => x.ScreenName) : query;
            // Non-nullable bounds here are passed to the same WithinNumberRange extension the
            // nullable overloads use.
            query = query.Where(x => x.ScreenNameId == screenNameId).WithinNumberRange(fromNumber, toNumber);

            return query.ToList();
        }

        public IEnumerable<Tournament> GetScreenNameTournaments(int screenNameId, bool includeScreenName, bool includeTeamReportTournaments, DateTime beginDate, DateTime endDate, bool loadAsNotTracking = false)
        {
            IQueryable<Tournament> query = SchoolDBContext.Tournaments;
            query = loadAsNotTracking ? query.AsNoTracking() : query;
            query = includeScreenName ? query.Include(x => x.ScreenName) : query;
            // TeamReportTournaments is loaded in the same query only when requested; otherwise
            // that navigation is not loaded by this call.
            query = includeTeamReportTournaments ? query.Include(x => x.TeamReportTournaments) : query;

            query = query.Where(x => x.ScreenNameId == screenNameId).WithinDateRange(beginDate, endDate);
            return query.ToList();
        }

        public async Task<IEnumerable<Tournament>> GetScreenNameTournamentsAsync(int screenNameId, bool includeScreenName, bool includeTeamReportTournaments, DateTime beginDate, DateTime endDate, bool loadAsNotTracking = false)
        {
            IQueryable<Tournament> query = SchoolDBContext.Tournaments;
            query = loadAsNotTracking ? query.AsNoTracking() : query;
            query = includeScreenName ? query.Include(x => x.ScreenName) : query;
            query = includeTeamReportTournaments ? query.Include(x => x.TeamReportTournaments) : query;

            query = query.Where(x => x.ScreenNameId == screenNameId).WithinDateRange(beginDate, endDate);
            // ConfigureAwait(false) lets the continuation resume without the captured
            // synchronization context.
            return await query.ToListAsync().ConfigureAwait(false);
        }

        public IEnumerable<Tournament> GetScreenNameTournaments(int screenNameId, bool includeScreenName, DateTime beginDate, DateTime endDate, TournamentBuyin buyin, bool loadAsNotTracking = false)
        {
            IQueryable<Tournament> query = SchoolDBContext.Tournaments;
            query = loadAsNotTracking ? query.AsNoTracking() : query;
            query = includeScreenName ? query.Include(x => x.ScreenName) : query;
            query = query.Where(x => x.ScreenNameId == screenNameId).WithinDateRange(beginDate, endDate).WithBuyin(buyin);
            return query.ToList();
        }

        public IEnumerable<Tournament> GetScreenNameTournaments(int screenNameId, bool includeScreenName, DateTime beginDate, DateTime endDate, TournamentDescription des, bool loadAsNotTracking = false)
        {
            IQueryable<Tournament> query = SchoolDBContext.Tournaments;
            query = loadAsNotTracking ? query.AsNoTracking() : query;
            query = includeScreenName ? query.Include(x => x.ScreenName) : query;
            query = query.Where(x => x.ScreenNameId == screenNameId).WithinDateRange(beginDate, endDate).WithDescription(des);
            return query.ToList();
        }

        public IEnumerable<Tournament> GetScreenNameTournaments(int screenNameId, bool includeScreenName, DateTime beginDate, DateTime endDate, long? fromNumber, long? toNumber, int? last, bool loadAsNotTracking = false)
        {
            IQueryable<Tournament> query = SchoolDBContext.Tournaments;
            query = loadAsNotTracking ? query.AsNoTracking() : query;
            query = includeScreenName ? query.Include(x => x.ScreenName) : query;
            // Last(last) runs after the screen name, number and date filters, so it works on the
            // already narrowed set.
            query = query.Where(x => x.ScreenNameId == screenNameId).WithinNumberRange(fromNumber, toNumber).WithinDateRange(beginDate, endDate).Last(last);
            return query.ToList();
        }

        public IEnumerable<Tournament> GetScreenNameTournaments(int screenNameId, bool includeScreenName, DateTime beginDate, DateTime endDate, long? fromNumber, long? toNumber, int? last, TournamentBuyin buyin, bool loadAsNotTracking = false)
        {
            IQueryable<Tournament> query = SchoolDBContext.Tournaments;
            query = loadAsNotTracking ? query.AsNoTracking() : query;
            query = includeScreenName ? query.Include(x => x.ScreenName) : query;

            return query.Where(x => x.ScreenNameId == screenNameId).WithinNumberRange(fromNumber, toNumber).WithinDateRange(beginDate, endDate).WithBuyin(buyin).Last(last).ToList();
        }

        public IEnumerable<Tournament> GetScreenNameTournaments(int screenNameId, bool includeScreenName, DateTime beginDate, DateTime endDate, long? fromNumber, long? toNumber, int? last, TournamentDescription des, bool loadAsNotTracking = false)
        {
            IQueryable<Tournament> query = SchoolDBContext.Tournaments;
            query = loadAsNotTracking ? query.AsNoTracking() : query;
            query = includeScreenName ? query.Include(x => x.ScreenName) : query;
            
            return query.Where(x => x.ScreenNameId == screenNameId).WithinNumberRange(fromNumber, toNumber).WithinDateRange(beginDate, endDate).WithDescription(des).Last(last).ToList();
        }

        /// <summary>
        /// Runs one separate database query per buyin and concatenates the results, passing null
        /// for last so that no per-buyin limit is applied.
        /// </summary>
        public IEnumerable<Tournament> GetScreenNameTournaments(int screenNameId, bool includeScreenName, DateTime beginDate, DateTime endDate, long? fromNumber, long? toNumber, int? last, IEnumerable<TournamentBuyin> buyins, bool loadAsNotTracking = false)
        {
            var tournaments = new List<Tournament>();
            foreach (var buyin in buyins)
            {
                tournaments.AddRange(GetScreenNameTournaments(screenNameId, includeScreenName, beginDate, endDate, fromNumber, toNumber, null, buyin, loadAsNotTracking));
            }

            // Limiting happens in memory after the merge; with two buyins returning numbers 5, 9
            // and 3, 7 and last = 3, sorting gives 3, 5, 7, 9 and 3, 5, 7 is returned. Without
            // last the list keeps the per-buyin concatenation order.
            if (last.HasValue)
            {
                tournaments = tournaments.OrderBy(x => x.Number).Take(last.Value).ToList();
            }

            // An empty buyins sequence yields an empty list without touching the database.
            return tournaments;
        }

        public IQueryable<Tournament> GetTournaments(bool includeScreenName, DateTime beginDate, DateTime endDate, long? fromNumber, long? toNumber, int? last, bool loadAsNotTracking = false)
        {
            IQueryable<Tournament> query = SchoolDBContext.Tournaments;
            query = loadAsNotTracking ? query.AsNoTracking() : query;
            query = includeScreenName ? query.Include(x => x.ScreenName) : query;

            // Returned without ToList, so the SQL runs when the caller enumerates, and the caller
            // may add further operators first.
            return query.WithinNumberRange(fromNumber, toNumber).WithinDateRange(beginDate, endDate).Last(last);
        }

        public IEnumerable<Tournament> GetTournamentsByNumber(int screenNameId, List<long> numbers, bool loadAsNotTracking = false)
        {
            IQueryable<Tournament> query = SchoolDBContext.Tournaments;
            query = loadAsNotTracking ? query.AsNoTracking() : query;

            // Like the unfiltered overload below, but restricted to one screen name before
            // matching numbers.
            return query.Where(x => x.ScreenNameId == screenNameId).Where(x => numbers.Contains(x.Number)).ToList();
        }

        public IEnumerable<Tournament> GetTournamentsByNumber(List<long> numbers, bool loadAsNotTracking = false)
        {
            IQueryable<Tournament> query = SchoolDBContext.Tournaments;
            query = loadAsNotTracking ? query.AsNoTracking() : query;

            return query.Where(x => numbers.Contains(x.Number)).ToList();
        }

        public IEnumerable<Tournament> GetTournamentsWithMultiplier(
            DateTime beginDate,
            DateTime endDate,
            double? greaterThan = null,
            bool includeScreenName = false,
            bool includeUsername = false,
            bool loadAsNotTracking = false)
        {
            IQueryable<Tournament> query = SchoolDBContext.Tournaments;
            query = loadAsNotTracking ? query.AsNoTracking() : query;
            query = query.WithinDateRange(beginDate, endDate);
            // The multiplier condition is added only when a threshold is supplied; otherwise all
            // tournaments in the date range are returned.
            query = greaterThan.HasValue ? query.Where(x => x.Multiplier > greaterThan) : query;
            // includeUsername takes precedence: including the ScreenName.Player path also loads
            // ScreenName, so includeScreenName is then not needed.
            if (includeUsername)
            {
                query = query.Include(x => x.ScreenName.Player);
            }
            else if (includeScreenName)
            {
                query = query.Include(x => x.ScreenName);
            }

            List<Tournament> tournaments = query.ToList();
            return tournaments;
        }

        public IEnumerable<Tournament> GetTournamentsWithoutHyperEv(DateTime beginDate, DateTime endDate)
        {
            // Navigating x.Summary inside the query makes Entity Framework join the related
            // summary; a row passes only if HyperEvWon and DateTimeUnRegister are both null and
            // TableSize equals 2.
            return SchoolDBContext.Tournaments.WithinDateRange(beginDate, endDate).Where(x => x.Summary.HyperEvWon == null && x.DateTimeUnRegister == null && x.TableSize == 2).ToList();
        }

        public IEnumerable<int> GetScreenNameIdsWithMoreXTotalBuyin(decimal totalBuyin)
        {
            // Adds PrizePoolValue and RakeValue per tournament; with 10 + 1 and a threshold of 11
            // the tournament qualifies, and Distinct returns each screen name id once however many
            // tournaments qualify.
            return SchoolDBContext.Tournaments.Where(x => x.Buyin.PrizePoolValue + x.Buyin.RakeValue >= totalBuyin).Select(x => x.ScreenNameId).Distinct().ToList();
        }

        public IQueryable<Tournament> GetTournamentsUp(bool includeScreenName, DateTime beginDate, DateTime endDate, long? fromNumber, long? toNumber, int? last, bool loadAsNotTracking = false)
        {
            IQueryable<Tournament> query = SchoolDBContext.Tournaments;
            query = loadAsNotTracking ? query.AsNoTracking() : query;
            query = includeScreenName ? query.Include(x => x.ScreenName) : query;

            // The PoolEV null check is applied after Last(last), so it can only narrow whatever
            // Last returned rather than widen the selection.
            return query.WithinNumberRange(fromNumber, toNumber).WithinDateRange(beginDate, endDate).Last(last).Where(x => x.Summary.AllCalcSummary.PoolEV == null);
        }

        public Tournament GetLastTournament(TournamentDescription des)
        {
            // Picks the highest Number among matching tournaments, or null when none match.
            return SchoolDBContext.Tournaments.AsNoTracking().WithDescription(des).OrderByDescending(x => x.Number).FirstOrDefault();
        }

        public Tournament GetFirstTournament(TournamentDescription des, long fromNumber)
        {
            // Picks the lowest Number that is at least fromNumber, or null when none match.
            return SchoolDBContext.Tournaments.AsNoTracking().Where(x => x.Number >= fromNumber).WithDescription(des).OrderBy(x => x.Number).FirstOrDefault();
        }

        public void DeleteDuplicatedTournaments(DateTime from, DateTime to, int? screenNameId)
        {
            // With a null screenNameId every screen name is searched; the set is tracked because
            // RemoveRange below needs attached entities.
            IQueryable<Tournament> toSearch = screenNameId.HasValue ? SchoolDBContext.Tournaments.Where(x => x.ScreenNameId == screenNameId) : SchoolDBContext.Tournaments;
            // Groups by the pair ScreenNameId and Number, so the same number under two screen
            // names is not a duplicate; only groups with two or more rows are kept.
            var allTourns = toSearch.WithinDateRange(@from, to).GroupBy(x => new { x.ScreenNameId, x.Number }).Where(x => x.Count() > 1).ToList();
            // Starts with every member of every duplicate group; one keeper per group is taken
            // back out below.
            var duplicatedTourns = allTourns.SelectMany(x => x).ToList();

            foreach (var tourn in allTourns)
            {
                // The keeper is the row with the highest HandHistoryVerification, ties broken by
                // AuditHistoryVerification; First cannot fail because each group has at least two
                // rows.
                var good = tourn.OrderByDescending(x => x.HandHistoryVerification).ThenByDescending(x => x.AuditHistoryVerification).First();
                // Removes the keeper instance taken from the same group, so a group of three
                // leaves two rows to delete.
                duplicatedTourns.Remove(good);
            }

            // Only marks the entities as Deleted in the context; the database rows are removed
            // when SaveChanges runs on it.
            SchoolDBContext.Tournaments.RemoveRange(duplicatedTourns);
        }
    }
}
