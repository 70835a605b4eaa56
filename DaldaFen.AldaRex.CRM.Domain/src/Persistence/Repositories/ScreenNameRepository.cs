/*
 * Queries and updates ScreenName records within a poker room by matching a name against the
 * current Name and the OldName, OldName2 and OldName3 fields. Most reads take an asNotTracking
 * flag. When it is set, the base set is switched to AsNoTracking before filtering, so the returned
 * entities are not change-tracked by the shared SchoolDBContext. UpdateLastSessionActivity is the
 * only method here that writes. It calls SaveChanges on the whole context, which also commits any
 * other pending changes on that context.
 */
using DaldaFen.AldaRex.CRM.Domain.Core.Repositories;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Threading.Tasks;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public class ScreenNameRepository : Repository<ScreenName>, IScreenNameRepository
    {
        public ScreenNameRepository(SchoolDBContext context)
            : base(context)
        {
        }

        public SchoolDBContext SchoolDBContext
        {
            get { return Context as SchoolDBContext; }
        }

        /// <summary>
        /// Returns every screen name in one room; an empty list means the room has none.
        /// </summary>
        public List<ScreenName> GetScreenNames(PokerRoomEnum pokerRoom, bool asNotTracking = false)
        {
            IQueryable<ScreenName> query = asNotTracking
                                         ? SchoolDBContext.ScreenNames.AsNoTracking()
                                         : SchoolDBContext.ScreenNames;

            return query.Where(x => x.PokerRoom == pokerRoom).ToList();
        }


        /// <summary>
        /// Returns every row in the room whose current or any old name matches, so rows belonging
        /// to different players can come back together.
        /// </summary>
        public List<ScreenName> GetScreenNames(string scrName, PokerRoomEnum pokerRoom, bool asNotTracking = false)
        {
            IQueryable<ScreenName> query = asNotTracking
                                          ? SchoolDBContext.ScreenNames.AsNoTracking()
                                          : SchoolDBContext.ScreenNames;

            // The input is normalized here and each stored field is trimmed and lowercased inside
            // the query, so the match ignores case and surrounding spaces. For example, " Ace "
            // matches a stored "ACE". A null scrName throws at this call before any query runs.
            scrName = scrName.Trim().ToLower();

            return query
                    .Where(x => x.PokerRoom == pokerRoom
                             && (x.Name.Trim().ToLower() == scrName
                                || x.OldName.Trim().ToLower() == scrName
                                || x.OldName2.Trim().ToLower() == scrName
                                || x.OldName3.Trim().ToLower() == scrName))
                    .ToList();
        }

        /// <summary>
        /// Collects every other current and old name recorded for the single player who owns
        /// scrName in the room, leaving out scrName itself. It throws if the name is blank or
        /// belongs to more than one player.
        /// </summary>
        public List<string> GetOtherScreenNames(string scrName, PokerRoomEnum pokerRoom)
        {
            if (String.IsNullOrWhiteSpace(scrName))
            {
                throw new ArgumentException("Screen name can't be null or empty.");
            }

            // Unlike GetScreenNames, this uses plain equality with no trimming or lowercasing on
            // either side.
            List<ScreenName> allPlayerSN = SchoolDBContext.ScreenNames.AsNoTracking()
          .Where(x => x.PokerRoom == pokerRoom)
          .Where(x =>
          x.Name == scrName
       || x.OldName == scrName
       || x.OldName2 == scrName
       || x.OldName3 == scrName)
          .ToList();

            // Counting distinct PlayerId values lets several rows of the same player through. For
            // example, rows for players 7, 7 and 9 give a count of 2, and the method throws.
            int playerCount = allPlayerSN.Select(x => x.PlayerId).Distinct().Count();

            if (playerCount > 1)
            {
                throw new Exception("Multiple players entities with same screen-name: " + scrName);
            }

            // Blank fields are skipped, so only real names are gathered from every matching row.
            var allScreenNames = new List<string>();
            allPlayerSN.ForEach(sn =>
            {
                if (!string.IsNullOrWhiteSpace(sn.Name))
                {
                    allScreenNames.Add(sn.Name);
                }
                if (!string.IsNullOrWhiteSpace(sn.OldName))
                {
                    allScreenNames.Add(sn.OldName);
                }
                if (!string.IsNullOrWhiteSpace(sn.OldName2))
                {
                    allScreenNames.Add(sn.OldName2);
                }
                if (!string.IsNullOrWhiteSpace(sn.OldName3))
                {
                    allScreenNames.Add(sn.OldName3);
                }
            });
            // Distinct must run before the removal, because List.Remove deletes only the first
            // occurrence and a duplicate of scrName would otherwise stay. Remove is exact and
            // case-sensitive, so a differently cased variant stays in the result. When no row
            // matches, the result is an empty list.
            allScreenNames = allScreenNames.Distinct().ToList();

            // exclude searched screen name from list
            allScreenNames.Remove(scrName);

            return allScreenNames;
        }


        /// <summary>
        /// Loads one screen name together with its Tournaments collection. Returns null when no row
        /// has the id.
        /// </summary>
        public ScreenName GetScreenNameWithTournaments(int id)
        {
            ScreenName screenName = SchoolDBContext.ScreenNames
               .Include(x => x.Tournaments)
               .SingleOrDefault(x => x.Id == id);

            return screenName;
        }

        /// <summary>
        /// Unlike the other lookups, the room is not filtered here. Single throws
        /// InvalidOperationException when the name matches no row, or more than one row in any room
        /// or name field.
        /// </summary>
        public void UpdateLastSessionActivity(string scrName)
        {
            if (String.IsNullOrWhiteSpace(scrName))
            {
                throw new ArgumentException("Screen name can't be null or empty.");
            }

            ScreenName playerSN = SchoolDBContext.ScreenNames
              .Where(x => x.Name == scrName
                       || x.OldName == scrName
                       || x.OldName2 == scrName
                       || x.OldName3 == scrName)
               .Single();

            // The entity was loaded with tracking, so SaveChanges persists this UTC timestamp.
            playerSN.LastSessionActivity = DateTime.UtcNow;

            SchoolDBContext.SaveChanges();
        }


        /// <summary>
        /// Returns the player's screen names across all rooms; an unknown id gives an empty list.
        /// </summary>
        public List<ScreenName> GetPlayerScreenNames(int playerId, bool asNotTracking = false)
        {
            IQueryable<ScreenName> query = asNotTracking
                                        ? SchoolDBContext.ScreenNames.AsNoTracking()
                                        : SchoolDBContext.ScreenNames;

            return query.Where(x => x.PlayerId == playerId).ToList();
        }

        /// <summary>
        /// Async form of GetPlayerScreenNames. ConfigureAwait(false) resumes without the captured
        /// synchronization context.
        /// </summary>
        public async Task<List<ScreenName>> GetPlayerScreenNamesAsync(int playerId, bool asNotTracking = false)
        {
            IQueryable<ScreenName> query = asNotTracking
                                        ? SchoolDBContext.ScreenNames.AsNoTracking()
                                        : SchoolDBContext.ScreenNames;

            return await query.Where(x => x.PlayerId == playerId).ToListAsync().ConfigureAwait(false);
        }
        /// <summary>
        /// Checks only the current Name, with exact equality. It can return false for a name that
        /// FindScreenName would resolve through an old name or a different case.
        /// </summary>
        public bool Exists(string screenName, PokerRoomEnum pokerRoom)
        {
            return SchoolDBContext.ScreenNames.Any(x => x.Name == screenName && x.PokerRoom == pokerRoom);
        }

        /// <summary>
        /// Counts the tournaments in the database without loading them.
        /// </summary>
        public int GetTournamentsCount(int screenNameId)
        {
            return SchoolDBContext.Tournaments.Count(x => x.ScreenNameId == screenNameId);
        }

        /// <summary>
        /// Loads every screen name with its Player in one query. With no filter, this reads the
        /// whole table.
        /// </summary>
        public List<ScreenName> GetAllIncludePlayer(bool asNotTracking = false)
        {
            IQueryable<ScreenName> query = asNotTracking
                                            ? SchoolDBContext.ScreenNames.AsNoTracking()
                                            : SchoolDBContext.ScreenNames;

            var list = query.Include(x => x.Player)
                           .ToList();
            return list;
        }


        /// <summary>
        /// Resolves one screen name by priority: a match on Name wins, then OldName, then OldName2,
        /// then OldName3. Each level is a separate query, and the search stops at the first hit.
        /// With no ordering, FirstOrDefault returns any one row when several match at the same
        /// level, and it returns null when none match.
        /// </summary>
        public ScreenName FindScreenName(string screenName, PokerRoomEnum pokerRoom)
        {
            // Same case- and space-insensitive normalization as GetScreenNames; a null argument
            // throws here.
            screenName = screenName.ToLower().Trim();

            ScreenName sn
                = SchoolDBContext.ScreenNames.FirstOrDefault(x => x.Name.ToLower().Trim() == screenName
                                                               && x.PokerRoom == pokerRoom);


            if (sn == null)
            {
                sn = SchoolDBContext.ScreenNames.FirstOrDefault(x => x.OldName.ToLower().Trim() == screenName
                                                                    && x.PokerRoom == pokerRoom);
            }
            if (sn == null)
            {
                sn = SchoolDBContext.ScreenNames.FirstOrDefault(x => x.OldName2.ToLower().Trim() == screenName
                                                                     && x.PokerRoom == pokerRoom);
            }
            if (sn == null)
            {
                sn = SchoolDBContext.ScreenNames.FirstOrDefault(x => x.OldName3.ToLower().Trim() == screenName
                                                                     && x.PokerRoom == pokerRoom);
            }

            return sn;
        }
    }
}
