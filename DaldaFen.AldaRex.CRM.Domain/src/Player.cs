/*
 * A User subtype that links each player to an optional PlayerGroup, CoachGroup and affiliate User,
 * and to many related records such as screen names, tracker logs, pool transactions and team data.
 * The constructor fills every collection with an empty list, so items can be added to a new player
 * before it is saved. CalculateInGroup and School are plain values stored with the player.
 */
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class Player : User
    {
        public Player()
        {
            ScreenNames = new List<ScreenName>();
            TrackerLogs = new List<HyperTrackerLog>();
            ManualPaymentCases = new List<ManualPaymentCase>();
            SendPoolTransactions = new List<PoolTransaction>();
            ReceivePoolTransactions = new List<PoolTransaction>();
            PoolTransactionBalances = new List<PoolTransactionBalance>();
            HyperTrackerStreamLogs = new List<HyperTrackerStreamLog>();
            TeamPlayers = new List<TeamPlayer>();
            TeamReportConfigs = new List<TeamReportConfig>();
            TeamInvitationSenders = new List<TeamInvitation>();
            TeamInvitationRecipients = new List<TeamInvitation>();
            TeamReports = new List<TeamReport>();
        }

        /// <summary>
        /// GroupId, CoachGroupId and AffiliateId are nullable keys that match the Group, CoachGroup
        /// and Affiliate navigations by name. A null value means the player has no such link.
        /// </summary>
        public int? GroupId { get; set; }
        public string Alias { get; set; }
        public int? CoachGroupId { get; set; }
        public int? AffiliateId { get; set; }
        public bool CalculateInGroup { get; set; }
        public PokerSchoolEnum School { get; set; }


        public virtual User Affiliate { get; set; }
        public virtual PlayerGroup Group { get; set; }
        public virtual CoachGroup CoachGroup { get; set; }
        public virtual ICollection<ScreenName> ScreenNames { get; set; }
        public virtual ICollection<HyperTrackerLog> TrackerLogs { get; set; }
        public virtual ICollection<ManualPaymentCase> ManualPaymentCases { get; set; }
        /// <summary>
        /// There are two separate PoolTransaction collections, one for the sending side and one for
        /// the receiving side. TeamInvitationSenders and TeamInvitationRecipients below follow the
        /// same split.
        /// </summary>
        public virtual ICollection<PoolTransaction> SendPoolTransactions { get;set; }
        public virtual ICollection<PoolTransaction> ReceivePoolTransactions { get;set; }
        public virtual ICollection<PoolTransactionBalance> PoolTransactionBalances { get; set; }
        public virtual ICollection<HyperTrackerStreamLog> HyperTrackerStreamLogs { get; set; }
        public virtual ICollection<TeamPlayer> TeamPlayers { get; set; }
        public virtual ICollection<TeamReportConfig> TeamReportConfigs { get; set; }
        public virtual ICollection<TeamInvitation> TeamInvitationSenders { get; set; }
        public virtual ICollection<TeamInvitation> TeamInvitationRecipients { get; set; }
        public virtual ICollection<TeamReport> TeamReports { get; set; }
    }
}
