/*
 * Fills in missing tournament data for iPoker hand histories before import and drops hands that
 * still lack a buy-in. The public FilterMissedDataHands overloads first remove twister-type hands
 * from the caller's list. They then call an UpdateHandsMissedData overload that renames the hero
 * from recorded old screen names, sets each tournament's seat type, and fills buy-ins from sibling
 * hands, table-name matches or tournament descriptions. One pair reads screen names and
 * descriptions through a UnitOfWork; the other takes them as DTO lists, and both append a summary
 * to the StringBuilder.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;

using MoreLinq;

using HandHistories.Objects.Hand;
using HandHistories.Objects.Actions;
using HandHistories.Objects.GameDescription;

using DaldaFen.AldaRex.CRM.Domain.Persistence;
using NLog;
using DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.HHImport {
	public static class IPokerImportStrategyHelper {

		/// <summary>
		/// Every hand must carry the same IPokerNickname, since the Single call throws when the
		/// list is empty or mixes nicknames. Hands are grouped per tournament and changed in place.
		/// updatedBuyins counts only buy-ins found by table name or from a description, not those
		/// copied from a sibling hand in the same tournament.
		/// </summary>
		private static void UpdateHandsMissedData(List<HandHistory> hands, out int updatedBuyins) {
			updatedBuyins = 0;
			var tournDts=hands.GroupBy(x => new {TournamentId=x.TournamentId, IPokerNickname=x.Extras.IPokerNickname}).ToList();

			var iPokerNickname = tournDts.Select(x => x.Key.IPokerNickname).Distinct().Single();
			var groupedHands = tournDts.Select(x => x.ToList()).ToList();

			#region Player Names

			using (var unitOfWork = new UnitOfWork(new SchoolDBContext())) {
                var screenNames = unitOfWork.ScreenNames.GetScreenNames(iPokerNickname, PokerRoomEnum.IPoker, true);

				var oldNames = new Dictionary<string, string>();
				foreach (var screenName in screenNames) {
					if (!string.IsNullOrWhiteSpace(screenName.OldName)) {
						// Dictionary.Add throws if the same old name appears twice across the
						// screen names.
						oldNames.Add(screenName.OldName, iPokerNickname);
					}
					if (!string.IsNullOrWhiteSpace(screenName.OldName2)) {
						oldNames.Add(screenName.OldName2, iPokerNickname);
					}
					if (!string.IsNullOrWhiteSpace(screenName.OldName3)) {
						oldNames.Add(screenName.OldName3, iPokerNickname);
					}
				}

				UpdatePlayerName(hands, oldNames);
			}

			#endregion

			#region TOURNAMENT DESCRIPTIONS : BUYINS

			List<TournamentDescription> descriptions = null;
			using (var unitOfWork = new UnitOfWork(new SchoolDBContext())) {
				var screenNames = unitOfWork.ScreenNames.GetScreenNames(iPokerNickname, PokerRoomEnum.IPoker, true).ToList();
				// Descriptions are narrowed by the reservation of the nickname's screen names:
				// with none, every iPoker description is kept; otherwise only descriptions whose
				// Reservation matches one of them are kept.
				if (screenNames.Count == 0) {
					descriptions = unitOfWork.TournDescriptions.GetAll(true).Where(x => x.PokerRoom == PokerRoomEnum.IPoker).ToList();
				} else if (screenNames.Count == 1) {
					var reservation = screenNames[0].PokerRoomReservation;
					descriptions = unitOfWork.TournDescriptions.GetAll(true).Where(x => x.PokerRoom == PokerRoomEnum.IPoker && x.Reservation == reservation).ToList();
				} else {
					var reservations = screenNames.Select(x => x.PokerRoomReservation);
					descriptions = unitOfWork.TournDescriptions.GetAll(true).Where(x => x.PokerRoom == PokerRoomEnum.IPoker && reservations.Contains(x.Reservation)).ToList();
				}

				// Enumerates each description's MultipliersSetups while the unit of work is still
				// open, because the loop below reads them after it has been disposed.
				descriptions.ForEach(x => { var y = x.MultipliersSetups.ToList(); });
			}

			foreach (var handsInGroup in groupedHands) {
				// Seat type comes from the largest table seen in the tournament, e.g. hands with
				// 3, 2 and 2 players give a three-max seat type to all of them; buy-in recovery
				// below only runs for three seats or fewer.
				var maxPlayers = handsInGroup.Max(x => x.Players.Count);
				handsInGroup.ForEach(x => x.GameDescription.SeatType = SeatType.FromMaxPlayers(maxPlayers, false));
				

				var handsInGroupWithoutBuyin = handsInGroup.Where(x => x.GameDescription.Buyin == null).ToList();
				if (handsInGroupWithoutBuyin.Count > 0) {
					var st = handsInGroupWithoutBuyin[0].GameDescription.SeatType;
					if (st.MaxPlayers <= 3) {

						#region TRY TO FIND OTHER HAND WITH BUYIN

						// Some hands of this tournament already carry a buy-in, so the first of
						// them is copied to the rest, each hand getting its own Duplicate.
						if (handsInGroup.Count != handsInGroupWithoutBuyin.Count) {
							var handWithBuyin = handsInGroup.First(x => x.GameDescription.Buyin != null);
							handsInGroupWithoutBuyin.ForEach(x => x.GameDescription.Buyin = handWithBuyin.GameDescription.Buyin.Duplicate());
						} else {

						
						Buyin buyin = null;

						//Try TO GET BY TABLE NAME FIRST:

							//check if its a table name without number11
							var hh1th = handsInGroupWithoutBuyin[0];

							var tableName = hh1th.TableName;
							// Cuts the table name after its last comma, keeping the comma, e.g.
							// "Sprint, 12" becomes "Sprint,". It then searches every hand in the
							// batch, not just this tournament, for one with that prefix and a
							// buy-in; groups handled earlier in the loop may already have had one
							// filled in.
							var tableNameIndexOfComma = tableName.LastIndexOf(',');
							if(tableNameIndexOfComma >= 0) {
								tableName = tableName.Substring(0, tableNameIndexOfComma + 1);

								var hh3 =  hands.FirstOrDefault(x => x.TableName.StartsWith(tableName) && x.GameDescription.Buyin != null);
								if (hh3 != null) {
									buyin = hh3.GameDescription.Buyin.Duplicate();
									updatedBuyins++;
								}
							}

						
						if(buyin != null) {
							handsInGroupWithoutBuyin.ForEach(x => x.GameDescription.Buyin = buyin.Duplicate());
						}
						}
						#endregion


					}
				}

				// Re-reads the hands still missing a buy-in, so the description lookup only
				// handles what the sibling and table-name steps could not fill.
				handsInGroupWithoutBuyin = handsInGroup.Where(x => x.GameDescription.Buyin == null).ToList();
				if (handsInGroupWithoutBuyin.Count > 0) {
					var st = handsInGroupWithoutBuyin[0].GameDescription.SeatType;
					if (st.MaxPlayers <= 3) {



						Buyin buyin = null;
						var hand = handsInGroupWithoutBuyin[0];

						// Candidates are descriptions whose total buy-in equals the first
						// remaining hand's iPoker total; the buy-in found is applied to every hand
						// of the tournament still missing one.
						var possibleDescriptions = descriptions.Where(x => x.BuyinTotalValue == hand.Extras.IPokerTotalBuyin).ToList();
						if (possibleDescriptions.Count == 1) {
							var description = possibleDescriptions[0];
							//Check for multipliers
							var multiplierSetup = description.MultipliersSetups.Where(x => x.FirstTournNumber <= hand.TournamentId.Value).OrderByDescending(x => x.FirstTournNumber).FirstOrDefault();
							if (multiplierSetup != null) {
								buyin = Buyin.FromBuyinRake(description.BuyinTotalValue - multiplierSetup.BuyinRake, multiplierSetup.BuyinRake, description.BuyinCurrency.FromDomain(), false, 0, false);
								updatedBuyins++;
							}
						}

						// With several matching descriptions the first one is used, with its setup
						// that has the highest FirstTournNumber, whatever the tournament id.
						if (buyin == null && possibleDescriptions.Count > 1 && possibleDescriptions[0].MultipliersSetups.Any()) {
							var description = possibleDescriptions[0];
							var multiplierSetup = description.MultipliersSetups.MaxBy(x => x.FirstTournNumber);
							buyin = Buyin.FromBuyinRake(description.BuyinTotalValue - multiplierSetup.BuyinRake, multiplierSetup.BuyinRake, description.BuyinCurrency.FromDomain(), false, 0, false);
							updatedBuyins++;
						}

						if (buyin != null) {
							handsInGroupWithoutBuyin.ForEach(x => x.GameDescription.Buyin = buyin.Duplicate());
						}


					}
				}


				// Only the hand with the highest HandId in each tournament keeps player winnings;
				// winnings in all earlier hands are cleared.
				handsInGroup.OrderByDescending(x => x.HandId).Skip(1).SelectMany(x => x.Players).ForEach(x => x.Winnings = null);

			}



			#endregion

		}

		/// <summary>
		/// Removes twister hands from the caller's list itself, then returns a new list without any
		/// hand whose buy-in is still null. The reported count covers only distinct tournaments of
		/// three seats or fewer, though hands at larger tables without a buy-in are dropped too.
		/// </summary>
		public static List<HandHistory> FilterMissedDataHands(List<HandHistory> hands, ref StringBuilder sb) {
			FilterHands(hands);

			int updatedBuyins;
			UpdateHandsMissedData(hands, out updatedBuyins);


			var handsMissedData = hands.Where(x => x.GameDescription.Buyin == null).ToList();
			var skippedHands = handsMissedData.Where(x => x.GameDescription.SeatType.MaxPlayers <= 3).Select(x => x.TournamentId).Distinct().Count();
			if (skippedHands > 0) sb.AppendLine(string.Format("iPoker: skipped tournaments without buyin: {0}", skippedHands));


			if (updatedBuyins > 0) {
				sb.AppendLine(string.Format("iPoker: updated buyins {0}", updatedBuyins));
			}

			return hands.Except(handsMissedData).ToList();
		}

        /// <summary>
        /// Follows the same steps as the database-backed overload, with screen names and
        /// descriptions supplied by the caller; reassigning the screenNames and descriptions
        /// parameters does not change the caller's lists.
        /// </summary>
        public static void UpdateHandsMissedData(List<HandHistory> hands, List<ScreenNameDTO> screenNames, List<TournamentDescriptionDTO> descriptions, out int updatedBuyins) {
			updatedBuyins = 0;
			var tournDts = hands.GroupBy(x => new { TournamentId = x.TournamentId, IPokerNickname = x.Extras.IPokerNickname }).ToList();

			var nickname = tournDts.Select(x => x.Key.IPokerNickname).Distinct().Single();
			var groupedHands = tournDts.Select(x => x.ToList()).ToList();

			#region Player Names

            // Old names come only from iPoker screen names whose name equals the nickname after
            // trimming and ignoring case.
            var snLocal = screenNames.Where(x => x.PokerRoom == PokerRoomEnum.IPoker && x.Name.ToLower().Trim() == nickname.ToLower().Trim());
            var oldNames = new Dictionary<string, string>();
			foreach (var screenName in snLocal) {
				if (!string.IsNullOrWhiteSpace(screenName.OldName)) {
					oldNames.Add(screenName.OldName, nickname);
				}
				if (!string.IsNullOrWhiteSpace(screenName.OldName2)) {
					oldNames.Add(screenName.OldName2, nickname);
				}
				if (!string.IsNullOrWhiteSpace(screenName.OldName3)) {
					oldNames.Add(screenName.OldName3, nickname);
				}
			}

			UpdatePlayerName(hands, oldNames);
			// Reservation filtering below uses every iPoker screen name passed in, not only those
			// matching the nickname.
			screenNames = screenNames.Where(x => x.PokerRoom == PokerRoomEnum.IPoker).ToList();

			#endregion

			#region TOURNAMENT DESCRIPTIONS : BUYINS

			if (screenNames.Count == 0){
				descriptions = descriptions.Where(x => x.PokerRoom == PokerRoomEnum.IPoker).ToList();
			} else if (screenNames.Count == 1) {
				var reservation = screenNames[0].PokerRoomReservation;
				descriptions = descriptions.Where(x => x.PokerRoom == PokerRoomEnum.IPoker && x.Reservation == reservation).ToList();
			} else {
				var reservations = screenNames.Select(x => x.PokerRoomReservation);
				descriptions = descriptions.Where(x => x.PokerRoom == PokerRoomEnum.IPoker && reservations.Contains(x.Reservation)).ToList();
			}

			foreach (var handsInGroup in groupedHands) {
				var maxPlayers = handsInGroup.Max(x => x.Players.Count);
				handsInGroup.ForEach(x => x.GameDescription.SeatType = SeatType.FromMaxPlayers(maxPlayers, false));


				var handsInGroupWithoutBuyin = handsInGroup.Where(x => x.GameDescription.Buyin == null).ToList();
				if (handsInGroupWithoutBuyin.Count > 0) {
					var st = handsInGroupWithoutBuyin[0].GameDescription.SeatType;
					if (st.MaxPlayers <= 3) {

						#region TRY TO FIND OTHER HAND WITH BUYIN

						if (handsInGroup.Count != handsInGroupWithoutBuyin.Count) {
							var handWithBuyin = handsInGroup.First(x => x.GameDescription.Buyin != null);
							handsInGroupWithoutBuyin.ForEach(x => x.GameDescription.Buyin = handWithBuyin.GameDescription.Buyin.Duplicate());
						} else {


						Buyin buyin = null;

						//Try TO GET BY TABLE NAME FIRST:

						//check if its a table name without number11
						var hh1th = handsInGroupWithoutBuyin[0];

						var tableName = hh1th.TableName;
						var tableNameIndexOfComma = tableName.LastIndexOf(',');
						if (tableNameIndexOfComma >= 0) {
							tableName = tableName.Substring(0, tableNameIndexOfComma + 1);

							var hh3 = hands.FirstOrDefault(x => x.TableName.StartsWith(tableName) && x.GameDescription.Buyin != null);
							if (hh3 != null) {
								buyin = hh3.GameDescription.Buyin.Duplicate();
								updatedBuyins++;
							}
						}


						if (buyin != null) {
							handsInGroupWithoutBuyin.ForEach(x => x.GameDescription.Buyin = buyin.Duplicate());
						}
						}
						#endregion


					}
				}

				handsInGroupWithoutBuyin = handsInGroup.Where(x => x.GameDescription.Buyin == null).ToList();
				if (handsInGroupWithoutBuyin.Count > 0) {
					var st = handsInGroupWithoutBuyin[0].GameDescription.SeatType;
					if (st.MaxPlayers <= 3) {



						Buyin buyin = null;
						var hand = handsInGroupWithoutBuyin[0];

						var possibleDescriptions = descriptions.Where(x => x.BuyinTotalValue == hand.Extras.IPokerTotalBuyin).ToList();
						if (possibleDescriptions.Count == 1) {
							var description = possibleDescriptions[0];
							//Check for multipliers
							var multiplierSetup = description.MultipliersSetups.Where(x => x.FirstTournNumber <= hand.TournamentId.Value).OrderByDescending(x => x.FirstTournNumber).FirstOrDefault();
							if (multiplierSetup != null) {
								buyin = Buyin.FromBuyinRake(description.BuyinTotalValue - multiplierSetup.BuyinRake, multiplierSetup.BuyinRake, description.BuyinCurrency.FromDomain(), false, 0, false);
								updatedBuyins++;
							}
						}

						// With several matches, the first description and its setup with the
						// highest FirstTournNumber are used.
						if (buyin == null && possibleDescriptions.Count > 1) {
							var description = possibleDescriptions[0];
							var multiplierSetup = description.MultipliersSetups.MaxBy(x => x.FirstTournNumber);
							buyin = Buyin.FromBuyinRake(description.BuyinTotalValue - multiplierSetup.BuyinRake, multiplierSetup.BuyinRake, description.BuyinCurrency.FromDomain(), false, 0, false);
							updatedBuyins++;
						}

						if (buyin != null) {
							handsInGroupWithoutBuyin.ForEach(x => x.GameDescription.Buyin = buyin.Duplicate());
						}


					}
				}


				// As in the other overload, only the last hand by HandId keeps winnings.
				handsInGroup.OrderByDescending(x => x.HandId).Skip(1).SelectMany(x => x.Players).ForEach(x => x.Winnings = null);

			}



			#endregion

		}

		/// <summary>
		/// Tournament ids at three-seat-or-fewer tables without a buy-in are added to the caller's
		/// list, and the reported count is that list's total, so ids already in it before the call
		/// are counted as well.
		/// </summary>
		public static List<HandHistory> FilterMissedDataHands(List<HandHistory> hands, List<ScreenNameDTO> screenNames, List<TournamentDescriptionDTO> descriptions, ref List<long?> tournsWithNoBuyin, ref StringBuilder sb) {
			FilterHands(hands);

			int updatedBuyins;
			UpdateHandsMissedData(hands, screenNames, descriptions, out updatedBuyins);

            var handsMissedData = hands.Where(x => x.GameDescription.Buyin == null).ToList();
			tournsWithNoBuyin.AddRange(handsMissedData.Where(x => x.GameDescription.SeatType.MaxPlayers <= 3).Select(x => x.TournamentId).Distinct());
			var skippedHands = tournsWithNoBuyin.Count;
			if (skippedHands > 0) sb.AppendLine(string.Format("iPoker: skipped tournaments without buyin: {0}", skippedHands));


			if (updatedBuyins > 0) {
				sb.AppendLine(string.Format("iPoker: updated buyins {0}", updatedBuyins));
			}

			return hands.Except(handsMissedData).ToList();
		}

		/// <summary>
		/// Iterates over a copy because removing from the list being enumerated would throw;
		/// matching is case-sensitive on the full hand text.
		/// </summary>
		private static void FilterHands(List<HandHistory> hands) {

			foreach (var hand in hands.ToList()) {
				if (hand.FullHandHistoryText.Contains("Wild Twister") || hand.FullHandHistoryText.Contains("Age of the Gods Twister")) {
					hands.Remove(hand);
				}
			}
		}

		/// <summary>
		/// Does nothing if the first hand already has a hero. Otherwise the player name that had
		/// hole cards in the most hands is renamed to the first hand's nickname in players and
		/// actions and set as Hero of every hand; First throws for a hand where that name is
		/// absent.
		/// </summary>
		private static void UpdatePlayerName_OLD(List<HandHistory> tournHands) {
			if (tournHands[0].Hero != null) return;

			var playersNames = new Dictionary<string, int>();
			foreach (HandHistory hh in tournHands) {
				foreach (var player in hh.Players) {
					if (player.hasHoleCards) {
						if (!playersNames.ContainsKey(player.PlayerName)) {
							playersNames.Add(player.PlayerName, 1);
						} else {
							playersNames[player.PlayerName]++;
						}
					}
				}
			}

			var oldName = playersNames.MaxBy(x => x.Value).Key;
			var newName = tournHands[0].Extras.IPokerNickname;

			foreach (HandHistory hh in tournHands) {

				var player = hh.Players.First(x => x.PlayerName == oldName);
				player.PlayerName = newName;

				foreach (HandAction action in hh.HandActions) {
					if (action.PlayerName == oldName) action.PlayerName = newName;
				}

				hh.Hero = player;
			}
		}

		/// <summary>
		/// Stops at the first hand that already has a Hero, leaving that hand and all later ones
		/// untouched. A player whose name matches an old name, ignoring case, is renamed to the
		/// nickname and becomes Hero; if two keys differ only by case, SingleOrDefault throws.
		/// </summary>
		private static void UpdatePlayerName(List<HandHistory> hands, Dictionary<string, string> oldNames) {
			if (oldNames.Count == 0) return;
			foreach (var hand in hands) {
				if (hand.Hero != null) return;
				foreach (var player in hand.Players) {

					var nameMatch = oldNames.SingleOrDefault(x => x.Key.Equals(player.PlayerName, StringComparison.OrdinalIgnoreCase));

					// A miss yields the default pair, whose key is null, so comparing against it
					// tells a match from none.
					if (!nameMatch.Equals(default(KeyValuePair<string, string>))) {
						var newName = nameMatch.Value;
						var oldName = player.PlayerName;

						player.PlayerName = newName;
						hand.Hero = player;

						foreach (HandAction action in hand.HandActions) {
							// Action names are compared exactly against the player's name as it
							// stood before the rename.
							if (action.PlayerName == oldName) action.PlayerName = newName;
						}
					}
				}
			}
		}



	}
}
