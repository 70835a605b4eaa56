using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.DLL.CalroVel;
using DaldaFen.AldaRex.PlayerApp.UI.Business;
using DaldaFen.AldaRex.PlayerApp.UI.Helpers;
using HandHistories.Objects.GameDescription;
using HandHistories.Objects.Hand;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
	/// <summary>
	/// One parsed hand with its chip results; DataContext of HandDetailWindow. The hand values are
	/// read once from the hand history, the chip values are filled by CalculateCore and
	/// CompareWithOtherAlgorithm.
	/// </summary>
	[POCOViewModel]
	public class HandDetailViewModel
	{
		HandHistory _handHistory;
		ValuePropsChecksum<HandDetailViewModel> _checksum;

		public static HandDetailViewModel Create(HandHistory handHistory, bool checksum) => ViewModelSource.Create(() => new HandDetailViewModel(handHistory, checksum));

		protected HandDetailViewModel(HandHistory handHistory, bool checksum)
		{
			_handHistory = handHistory;

			HandId = handHistory.HandId;
			TableName = handHistory.TableName;
			Site = handHistory.GameDescription.Site;
			GameName = handHistory.GameName;
			TableSize = handHistory.GameDescription.SeatType.MaxPlayers;
			TableSpeed = DomainTournamentHelper.GetSpeed(handHistory);
			// All chips at the table shared by the seats: the starting stack of a full table.
			StackSize = handHistory.Players.Sum(x => x.StartingStack) / TableSize;
			// By table size, as the tournament of the hand is flagged, so both are filtered alike.
			TournamentFlag = TournamentDetailViewModel.GetTournamentFlag(TableSize);
			Buyin = handHistory.GameDescription.Buyin;
			DateOfHandUtc = handHistory.DateOfHandUtc;
			// Imported hands come from files until MarkAsFromSite says otherwise.
			IsFromFile = true;

			_checksum = checksum ? new ValuePropsChecksum<HandDetailViewModel>(this) : null;
		}

		public virtual long HandId { get; protected set; }
		public virtual string TableName { get; protected set; }
		public virtual SiteName Site { get; protected set; }
		public virtual string GameName { get; protected set; }
		public virtual int TableSize { get; protected set; }
		public virtual TournamentSpeedEnum TableSpeed { get; protected set; }
		public virtual decimal StackSize { get; protected set; }
		public virtual TournamentFlagEnum TournamentFlag { get; protected set; }
		public virtual Buyin Buyin { get; protected set; }
		public virtual DateTime DateOfHandUtc { get; protected set; }
		public virtual decimal? ChipNetWon { get; protected set; }
		public virtual bool? IsHeroShowdown { get; protected set; }
		public virtual decimal? ChipEvSchool { get; protected set; }
		public virtual decimal? ChipEvOtherAlgorithm { get; protected set; }
		public virtual decimal? ChipEvDifference { get; protected set; }
		public virtual decimal? ChipEvSchoolTempServer { get; protected set; }
		public virtual bool IsFromFile { get; protected set; }

		public HandHistory HandHistory() => _handHistory;

		/// <summary>
		/// Values changed without a change notification since construction; empty without a
		/// checksum.
		/// </summary>
		public List<PropertyHack> PropertyHacks() => _checksum?.PropertyHacks() ?? new List<PropertyHack>();

		/// <summary>
		/// The school chip EV uses the chosen algorithm; the server's value, for comparison, uses
		/// the algorithm of the hand's date, as the server import does.
		/// </summary>
		[Command(false)]
		public void CalculateCore(PokerTrackerEnum chipEvAlgorithm)
		{
			ChipEvResult school = ChipEvCalculator.GetCalculator(chipEvAlgorithm).Calculate(_handHistory);
			ChipNetWon = school.ChipNetWon;
			IsHeroShowdown = school.WentToShowdown;
			ChipEvSchool = school.ChipEvWon;
			ChipEvSchoolTempServer = ChipEvCalculator.SwitchAlgorithmCalculate(_handHistory).ChipEvWon;
			UpdateDifference();
		}

		[Command(false)]
		public void CompareWithOtherAlgorithm(PokerTrackerEnum algorithm)
		{
			ChipEvOtherAlgorithm = ChipEvCalculator.GetCalculator(algorithm).Calculate(_handHistory).ChipEvWon;
			UpdateDifference();
		}

		public void MarkAsFromSite()
		{
			IsFromFile = false;
		}

		void UpdateDifference()
		{
			ChipEvDifference = ChipEvSchool - ChipEvOtherAlgorithm;
		}
	}
}
