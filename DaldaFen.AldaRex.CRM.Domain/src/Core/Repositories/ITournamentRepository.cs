/*
 * Extends the generic repository for tournaments with many screen-name query overloads,
 * cross-screen-name queries by date and number range, lookups by tournament number, first and last
 * tournament of a description, and a removal of duplicated tournaments over a date window. The
 * overloads differ in whether they include the screen name and whether they filter by a set of
 * numbers, a from-to number range, a date range, a tournament description or a last count. Two
 * query methods return IQueryable, so callers can add further LINQ operators to what they get
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MoreLinq;

namespace DaldaFen.AldaRex.CRM.Domain.Core.Repositories
{
    public interface ITournamentRepository : IRepository<Tournament>
    {
        Tournament GetById(int tournId, bool includeScreenName, bool asNotTracking);

        /// <summary>
        /// Returns only tournament numbers as longs; GetAllScreenNameTournaments returns the full
        /// entities for the same screen name.
        /// </summary>
        IEnumerable<long> GetScreenNameTournaments(int screenId);

        IEnumerable<Tournament> GetAllScreenNameTournaments(int screenId);

        /// <summary>
        /// Overloads sharing the leading int and bool are told apart by the parameter types that
        /// follow: a sequence of numbers, two longs, or DateTime values.
        /// </summary>
        IEnumerable<Tournament> GetScreenNameTournaments(int screenNameId, bool includeScreeName, IEnumerable<long> numbers, bool loadAsNotTracking = false);
        
        IEnumerable<Tournament> GetScreenNameTournaments(int screenNameId, bool includeScreeName, long fromNumber, long toNumber, bool loadAsNotTracking = false);

        IEnumerable<Tournament> GetScreenNameTournaments(int screenNameId, bool includeScreeName, bool includeTeamReportTournaments, DateTime beginDate, DateTime endDate, bool loadAsNotTracking = false);

        Task<IEnumerable<Tournament>> GetScreenNameTournamentsAsync(int screenNameId, bool includeScreenName, bool includeTeamReportTournaments, DateTime beginDate, DateTime endDate, bool loadAsNotTracking = false);

        IEnumerable<Tournament> GetScreenNameTournaments(int screenNameId, bool includeScreeName, DateTime beginDate, DateTime endDate, TournamentDescription des, bool loadAsNotTracking = false);
        
        /// <summary>
        /// fromNumber, toNumber and last are nullable, so callers can pass null for any of them.
        /// </summary>
        IEnumerable<Tournament> GetScreenNameTournaments(int screenNameId, bool includeScreeName, DateTime beginDate, DateTime endDate, long? fromNumber, long? toNumber, int? last, bool loadAsNotTracking = false);

        IEnumerable<Tournament> GetScreenNameTournaments(int screenNameId, bool includeScreeName, DateTime beginDate, DateTime endDate, long? fromNumber, long? toNumber, int? last, TournamentDescription des, bool loadAsNotTracking = false);

        /// <summary>
        /// GetTournaments and GetTournamentsUp take identical parameter lists and, unlike the
        /// overloads above, no screen-name id.
        /// </summary>
        IQueryable<Tournament> GetTournaments(bool includeScreenName, DateTime beginDate, DateTime endDate, long? fromNumber, long? toNumber, int? last, bool loadAsNotTracking = false);
        IQueryable<Tournament> GetTournamentsUp(bool includeScreenName, DateTime beginDate, DateTime endDate, long? fromNumber, long? toNumber, int? last, bool loadAsNotTracking = false);

        IEnumerable<Tournament> GetDescriptionTournaments(DateTime beginDate, DateTime endDate, TournamentDescription des, long? fromNumber, long? toNumber, bool loadAsNotTracking = false);

        /// <summary>
        /// greaterThan is nullable and defaults to null; both include flags and the tracking flag
        /// default to false.
        /// </summary>
        IEnumerable<Tournament> GetTournamentsWithMultiplier(DateTime beginDate, DateTime endDate, double? greaterThan = null, bool includeScreenName = false, bool includeUsername = false, bool loadAsNotTracking = false);

        /// <summary>
        /// This overload limits the numbers to one screen name; the next one matches by numbers
        /// alone.
        /// </summary>
        IEnumerable<Tournament> GetTournamentsByNumber(int screenNameId, List<long> numbers, bool loadAsNotTracking = false);
        IEnumerable<Tournament> GetTournamentsByNumber(List<long> numbers, bool loadAsNotTracking=false);

        IEnumerable<Tournament> GetTournamentsWithoutHyperEv(DateTime beginDate, DateTime endDate);

        /// <summary>
        /// Returns screen-name ids, not tournaments, and takes its threshold as a decimal.
        /// </summary>
        IEnumerable<int> GetScreenNameIdsWithMoreXTotalBuyin(decimal totalBuyin);

        Tournament GetFirstTournament(TournamentDescription des, long fromNumber);

        Tournament GetLastTournament(TournamentDescription des);

        /// <summary>
        /// Returns nothing; screenNameId is nullable, so callers can pass null.
        /// </summary>
        void DeleteDuplicatedTournaments(DateTime from, DateTime to, int? screenNameId);
    }
}
