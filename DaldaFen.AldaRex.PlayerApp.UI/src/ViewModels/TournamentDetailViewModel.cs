/*
 * Builds the view model for one tournament, either from its imported hands or from a transfer
 * object, and works out its results. On the hand-based path the constructor takes table details
 * from the first hand. UpdateDescription then reads names, dates, buy-in, completeness, winnings
 * and multiplier from the hands in time order. Calculate totals the per-hand chip figures, passes
 * the tournament to the tournament helper and then judges reliability. UpdateWithTournSummary can
 * later override the money results, and BuildHackMessage joins the outside data, the checksum's
 * data and each hand's data into one JSON string.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Ex.Helpers;
using DaldaFen.AldaRex.CRM.Domain.Ex.IPoker;
using DaldaFen.AldaRex.DLL.Tools.HandHistoryEx;
using DaldaFen.AldaRex.WebAPI.Client;
using HandHistories.Objects.Cards;
using HandHistories.Objects.Hand;
using HandHistories.Objects.Players;
using HandHistories.Objects.Tournament;
using HandHistories.Parser.Parsers;
using Newtonsoft.Json;
using DaldaFen.AldaRex.PlayerApp.UI.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using AutoMapper;
using DaldaFen.AldaRex.PlayerApp.UI.Business.AutoMap;
using DaldaFen.AldaRex.PlayerApp.UI.Business.Helpers;
using TournamentHelper = DaldaFen.AldaRex.PlayerApp.UI.Business.Helpers.TournamentHelper;
using DaldaFen.AldaRex.PlayerApp.UI.Business.Extensions;
using DaldaFen.AldaRex.PlayerApp.UI.Business;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
	[POCOViewModel]
	public class TournamentDetailViewModel : TournamentBase
	{
		/// <summary>
		/// Stays null when the instance was built without the checksum flag or from a DTO, so
		/// TournamentHackData then returns null.
		/// </summary>
		ValuePropsChecksum<TournamentDetailViewModel> _checksum;

		/// <summary>
		/// Set from outside through SetOutsideHackData and stored as given; only BuildHackMessage
		/// reads it.
		/// </summary>
		object _outsideHackData;
		object OutsideHackData() => _outsideHackData;
		public void SetOutsideHackData(object hack)
		{
			_outsideHackData = hack;
		}

		object TournamentHackData()
		{
			var props = _checksum?.PropertyHacks();
			// An empty result is turned into null so BuildHackMessage can treat "nothing reported"
			// the same as "no checksum".
			if (props == null || props.Count == 0)
				return null;
			return props;
		}

		object HandHacksData()
		{
			// Keeps only hands whose PropertyHacks has entries, pairing each with its HandId;
			// PropertyHacks is called twice per kept hand.
			var dups = Hands
				.Where(x => x.PropertyHacks().Any())
				.Select(x => new {x.HandId, HandHacks = x.PropertyHacks()}).ToList();
			if (dups == null || dups.Count == 0)
				return null;
			return dups;
		}

		public string BuildHackMessage()
		{
			// Returns null only when all three sources are null; otherwise all three are
			// serialized, and the missing ones are written as JSON nulls.
			if (OutsideHackData() == null && TournamentHackData() == null && HandHacksData() == null)
			{
				return null;
			}
			return JsonConvert.SerializeObject(new
			{
				OutsideHackData = OutsideHackData(),
				TournamentHackData = TournamentHackData(),
				HandHacksData = HandHacksData()
			});
		}

		/// <summary>
		/// Requires a non-empty hands list, because hands[0] here and First/Last in
		/// UpdateDescription throw on an empty one.
		/// </summary>
		protected TournamentDetailViewModel(List<HandDetailViewModel> hands, ImportDataSource hh, ImportDataSource audit, bool checksum)
		{
			Hands = hands;
			HandHistoryVer = hh;
			AuditVer = audit;

			PokerRoom = hands[0].Site;
			GameName = hands[0].GameName;
			TableSize = hands[0].TableSize;
			TableSpeed = hands[0].TableSpeed;
			StartingStackSize = hands[0].StackSize;

			// TableSize must be assigned above, before the flag is derived from it.
			TournamentFlag = GetTournamentFlag(TableSize);

			// Runs before Calculate because it sets ScreenName, IsComplete and possibly
			// HandHistoryVer/AuditVer, which Calculate then reads.
			UpdateDescription();

			// Passes back the sources that UpdateDescription may have just replaced.
			Calculate(HandHistoryVer, AuditVer);

			// Created last, so it is built from the fully computed instance.
			_checksum = checksum ? new ValuePropsChecksum<TournamentDetailViewModel>(this) : null;
		}

		protected TournamentDetailViewModel(TournamentDTO tournament)
		{
			Hands = new List<HandDetailViewModel>();
			tournament.ToDomain(this);
		}

		/// <summary>
		/// ViewModelSource.Create builds the DevExpress POCO proxy, which makes the virtual
		/// properties raise change notifications; the DTO overload below uses plain new and gets no
		/// proxy.
		/// </summary>
		public static TournamentDetailViewModel Create(List<HandDetailViewModel> hands, ImportDataSource hh, ImportDataSource audit, bool checksum) => ViewModelSource.Create(() => new TournamentDetailViewModel(hands, hh, audit, checksum));
		public static new TournamentDetailViewModel Create(TournamentDTO tournament) => new TournamentDetailViewModel(tournament);

		public virtual bool IsTournamentSummaryConfirmed { get; set; } = false;

		public virtual bool AllDataAvailable { get; protected set; }

		public virtual decimal? ChipEvOtherAlgorithm { get; protected set; }

		public virtual decimal? ChipEvDifference { get; protected set; }

		public virtual decimal? HyperEvReport { get; set; }

		public virtual decimal? HyperEvDifference { get; protected set; }

		public virtual decimal MoneyNetWonService { get; set; }

		public virtual List<HandDetailViewModel> Hands { get; protected set; }

		public override int HandsCount
		{
			get => Hands.Count;
			// The stored base value is ignored by the getter, which always counts Hands.
			protected set => base.HandsCount = value;
		}

		public override long? LastHandNumber
		{
			// Falls back to the stored value when there are no hands, as after the DTO
			// constructor; otherwise takes the highest HandId.
			get => Hands.Count == 0 ? base.LastHandNumber : Hands.OrderBy(x => x.HandHistory().HandId).Last().HandHistory().HandId;
			protected set => base.LastHandNumber = value;
		}

		public virtual decimal? HyperEvWonTempServer { get; set; }

		public virtual decimal? ChipEvWonTempServer { get; protected set; }

		public virtual int TableSize { get; protected set; }

		public void Calculate(ImportDataSource? hh, ImportDataSource? audit)
		{
			// A null argument keeps the current source.
			HandHistoryVer = hh ?? HandHistoryVer;
			AuditVer = audit ?? AuditVer;

			// Each total is null only when no hand has a value; otherwise null entries count as
			// zero. For example, ChipNetWon values 100, null and -40 give 60.
			if (Hands.Any(x => x.ChipNetWon != null))
			{
				Summary.ChipNetWon = Hands.Sum(x => x.ChipNetWon ?? 0.0M);
				Summary.ChipNetWonShowdown = Hands.Where(x => x.IsHeroShowdown==true).Sum(x => x.ChipNetWon ?? 0.0M);
				// Hands with IsHeroShowdown null count as no-showdown.
				Summary.ChipNetWonNoShowdown = Hands.Where(x => x.IsHeroShowdown != true).Sum(x => x.ChipNetWon ?? 0.0M);
			}
			else
			{
				Summary.ChipNetWon = null;
				Summary.ChipNetWonShowdown = null;
				Summary.ChipNetWonNoShowdown = null;
			}

			if (Hands.Any(x => x.ChipEvSchool != null))
				Summary.ChipEvWon = Hands.Sum(x => x.ChipEvSchool ?? 0.0M);
			else
				Summary.ChipEvWon = null;

			if (Hands.Any(x => x.ChipEvOtherAlgorithm != null))
				ChipEvOtherAlgorithm = Hands.Sum(x => x.ChipEvOtherAlgorithm ?? 0.0M);
			else
				ChipEvOtherAlgorithm = null;

			if (Hands.Any(x => x.ChipEvDifference != null))
				ChipEvDifference = Hands.Sum(x => x.ChipEvDifference ?? 0.0M);
			else
				ChipEvDifference = null;

			if (Hands.Any(x => x.ChipEvSchoolTempServer != null))
				ChipEvWonTempServer = Hands.Sum(x => x.ChipEvSchoolTempServer ?? 0.0M);
			else
				ChipEvWonTempServer = null;

			// True on an empty Hands list, since All holds vacuously.
			AllDataAvailable = Hands.All(x => (x.ChipNetWon != null) && (x.ChipEvSchool != null));

			PokerRoomEnum pokerRoom = PokerRoom.ToDomainPokerRoom();
			// Matches the current or any old screen name within the same room; with no match the
			// default reservation is used.
			PokerRoomReservationEnum pokerRoomReservation = PlayerProfile.Instance.ScreenNames
				?.FirstOrDefault(y => (y.Name == ScreenName || y.OldName == ScreenName || y.OldName2 == ScreenName || y.OldName3 == ScreenName) && y.PokerRoom == pokerRoom)
				?.PokerRoomReservation ?? default(PokerRoomReservationEnum);

			TournamentHelper.UpdateTournData(
				this,
				SettingsViewModel.DefaultCalculator,
				SettingsViewModel.ContractCalculator,
				pokerRoom,
				pokerRoomReservation,
				true);

			// Evaluated after the helper update, since it reads the Summary figures.
			IsReliable = IsTournReliable();
		}

		public void HandDetailWindow(object row)
		{
			// Rows that are not hand view models are ignored; the dialog is modal.
			if (!(row is HandDetailViewModel vm))
				return;
			var dlg = new HandDetailWindow {DataContext = vm};
			dlg.ShowDialog();
		}

		[Command(false)]
		public void UpdateDescription()
		{
			List<HandHistory> hands = Hands.Select(x => x.HandHistory()).OrderBy(x => x.DateOfHandUtc).ToList();
			HandHistory lastHand = hands.Last();
			HandHistory firstHand = hands.First();
			ScreenName = lastHand.Hero.PlayerName;
			Buyin = lastHand.GameDescription.Buyin;
			FirstHandDateTime = firstHand.DateOfHandUtc;
			LastHandDateTime = lastHand.DateOfHandUtc;
			SessionCode = lastHand.SessionId;
			Number = lastHand.TournamentId.Value;

			// When the general check fails and no hand came from a file, the Party Poker check
			// decides instead, and both data sources are switched.
			IsComplete = hands.IsTournComplete();
			if (!IsComplete && !Hands.Any(x => x.IsFromFile))
			{
				IsComplete = hands.IsPartyPokerTournComplete();
				HandHistoryVer = ImportDataSource.CRMSystem;
				AuditVer = ImportDataSource.PokerRoom;				
			}

			Winnings foundWin = null;
			// Keeps only the earliest hero winnings and clears the rest on the HandHistory objects
			// themselves, so the winnings are counted once.
			foreach (var hand in hands)
			{
				if (hand.Hero.Winnings != null)
				{
					if (foundWin == null)
						foundWin = hand.Hero.Winnings;
					else
						hand.Hero.Winnings = null;
				}
			}
			decimal moneyWon = foundWin?.Amount ?? 0.0M;

			if (PokerRoom == HandHistories.Objects.GameDescription.SiteName.GGPoker)
			{
				Multiplier = lastHand.Extras.GGPokerMultiplier;
			}
			else if (PokerRoom == HandHistories.Objects.GameDescription.SiteName.Winamax)
			{
				Multiplier = lastHand.Extras.WinamaxMultiplier;
			}
			else if (PokerRoom == HandHistories.Objects.GameDescription.SiteName.IPoker)
			{
				try
				{
					var queryResult = PlayerProfile.Instance.ScreenNames.Where(x => x.PokerRoom == PokerRoomEnum.IPoker && x.HasName(lastHand.Hero.PlayerName));
					// Any count other than one throws; the catch below then marks the split as
					// Error and leaves Multiplier and moneyWon unchanged.
					if (queryResult.Count() != 1)
					{
						throw new Exception($"Failed to find single screen name for {lastHand.Hero.PlayerName}: {queryResult.Count()}");
					}

					ScreenNameDTO screenName = queryResult.First();
					var tournDesc = PlayerProfile.Instance.GetCachedTournamentDescriptions();
					var tournDescs = lastHand.FindDescription(screenName.PokerRoom, screenName.PokerRoomReservation, tournDesc);

					IPokerSplitResult res = IPokerSplitHelper.IsIPokerSplit(
						Number,
						IsComplete,
						moneyWon,
						Buyin.TotalBuyin(),
						tournDescs,
						lastHand,
						HandHistoryVer);

					Multiplier = res.Multiplier;

					IPokerSplit = res.IPokerSplit;
					// Value throws if the helper returns null, which is also caught below.
					IsComplete = res.IsComplete.Value;
					moneyWon = res.MoneyNetWon;
				}
				catch
				{
					IPokerSplit = CRM.Domain.IPokerSplit.Error;
				}
			}

			// A confirmed summary keeps its service amount, and MoneyNetWon is refilled only when
			// it is null. For example, moneyWon 30 with a total buy-in of 10 gives 20.
			if (!IsTournamentSummaryConfirmed)
				MoneyNetWonService = moneyWon;

			if (!IsTournamentSummaryConfirmed || MoneyNetWon==null)
				MoneyNetWon = moneyWon - Buyin.TotalBuyin();
		}

		[Command(false)]
		public void UpdateWithTournSummary(TournSummary ts)
		{
			// A summary for another tournament is ignored.
			if (Number == ts.TournId)
			{
				// Set even when the screen name is missing from the summary; the money values then
				// stay unchanged.
				IsTournamentSummaryConfirmed = true;
				var player = ts.Players.FirstOrDefault(x => x.PlayerName == ScreenName);
				if (player != null)
				{
					MoneyNetWonService = player.Winnings?.Amount ?? 0.0M;
					MoneyNetWon = (player.Winnings?.Amount ?? 0.0M) - ts.Buyin.TotalBuyin();
				}
				if (Multiplier == null ||
					(PokerRoom != HandHistories.Objects.GameDescription.SiteName.GGPoker &&
					PokerRoom != HandHistories.Objects.GameDescription.SiteName.IPoker &&
					PokerRoom != HandHistories.Objects.GameDescription.SiteName.Winamax))
				{
					// For example, a prize pool of 50 with a total buy-in of 10 gives a multiplier
					// of 5; a zero buy-in throws on the decimal division.
					Multiplier = (double)(ts.PrizePoolAmount / ts.Buyin.TotalBuyin());
				}
			}
		}

		bool IsTournReliable()
		{
			if (IsComplete)
			{
				if ((IsTournamentSummaryConfirmed || PokerRoom == HandHistories.Objects.GameDescription.SiteName.PokerStars || PokerRoom.ToString().Contains("PokerStars")) && 
					(Summary.HyperEvWon != null && Summary.ChipNetWonNoShowdown != null && Summary.ChipNetWonShowdown != null))
				{
					// The chip total must equal losing the starting stack or winning every other
					// seat's stack, but winning all chips with zero service money is rejected. For
					// example, with 3 seats and a 500 stack, -500 or 1000 qualify.
					if (!(MoneyNetWonService == 0 && ((Summary.ChipNetWonNoShowdown + Summary.ChipNetWonShowdown) == ((TableSize - 1) * StartingStackSize))) && (((Summary.ChipNetWonNoShowdown + Summary.ChipNetWonShowdown) == -StartingStackSize) || ((Summary.ChipNetWonNoShowdown + Summary.ChipNetWonShowdown) == ((TableSize - 1) * StartingStackSize))))
					{
						return true;
					}
				}
			}

			return false;
		}

		internal static TournamentFlagEnum GetTournamentFlag(int tableSize)
		{ 
			// Any size other than 2 to 4 is None, including 0 when TableSize was never set.
			if (tableSize == 2)
				return TournamentFlagEnum.HeadsUp;
			else if ((tableSize == 3) || (tableSize == 4))
				return TournamentFlagEnum.SpinAndGo;
			return TournamentFlagEnum.None; 
		}
	}
}
