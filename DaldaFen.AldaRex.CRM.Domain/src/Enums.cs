/*
 * Declares the domain's enumerations, most of them annotated with DataAnnotations Display metadata
 * that UI and reporting code can read. Name gives a label, Order gives a sort position, and
 * AutoGenerateField = false flags members to leave out of generated lists. Members without
 * explicit values number from 0 in declaration order, so each enum's first member is also its
 * default value; where explicit assignments appear, they create gaps or detach stored numbers from
 * display order. Two enums carry [Flags] and are built from single-bit values meant to be combined
 * with bitwise operators.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System;
    using System.ComponentModel.DataAnnotations;


    /// <summary>
    /// Other has value 0 and no Display attribute, and the rest count up from 1 in declaration
    /// order. Members marked AutoGenerateField = false remain valid stored values; they are only
    /// flagged to drop from generated lists.
    /// </summary>
    public enum IPokerSkinEnum
    {
        Other,
        [Display(Name = "Redstar")]
        Redstar,
        [Display(Name = "Betfair")]
        Betfair,
        [Display(Name = "Bet365")]
        Bet365,
        [Display(Name = "GUTS")]
        Guts,
        [Display(Name = "Betsafe")]
        Betsafe,
        [Display(Name = "NordicBet")]
        NordicBet,
        [Display(Name = "Titan")]
        Titan,
        [Display(Name = "NetBet")]
        NetBet,
        [Display(Name = "iPoker Italy", AutoGenerateField = false)]
        iPokerItaly,
        [Display(Name = "Dafabet Poker", AutoGenerateField = false)]
        DafabetPoker,
        [Display(Name = "Betsson")]
        Betsson,
        [Display(Name = "Ladbrokes Poker", AutoGenerateField = false)]
        LadbrokesPoker,
        [Display(Name = "Bestpoker", AutoGenerateField = false)]
        Bestpoker,
        [Display(Name = "Winner Poker", AutoGenerateField = false)]
        WinnerPoker,
        [Display(Name = "PaddyPower Poker", AutoGenerateField = false)]
        PaddyPowerPoker,
        [Display(Name = "William Hill", AutoGenerateField = false)]
        WilliamHill,
        [Display(Name = "Bet-at-Home Poker", AutoGenerateField = false)]
        BetAtHomePoker,
        [Display(Name = "Iron Poker", AutoGenerateField = false)]
        IronPoker,
        [Display(Name = "Gala", AutoGenerateField = false)]
        Gala,
        [Display(Name = "Betclic")]
        Betclic,
        [Display(Name = "CoolBet")]
        CoolBet,
        [Display(Name = "PokerPlex24")]
        PokerPlex24,
        [Display(Name = "Champion Poker")]
        ChampionPoker,
        [Display(Name = "Casino Barcelona")]
        CasinoBarcelona,
        [Display(Name = "Admiral Bet")]
        AdmiralBet,
        [Display(Name = "Goldbet")]
        Goldbet,
        [Display(Name = "Lottomatica")]
        Lottomatica,
        [Display(Name = "Sisal")]
        Sisal,
        [Display(Name = "Sportium")]
        Sportium,
    }

    /// <summary>
    /// Values run No 0, Yes 1, Maybe 2, Error 3, so a default-initialized field reads as No.
    /// </summary>
    public enum IPokerSplit
    {
        No,
        Yes,
        Maybe,
        Error,
    }

    /// <summary>
    /// The display labels differ from the member names: Client shows as HT, CRMSystem as CRM and
    /// PokerRoom as Direct. None (0) and Admin (4) carry no label.
    /// </summary>
    public enum ImportDataSource
    {
        None,
        [Display(Name = "HT")]
        Client,
        [Display(Name = "CRM")]
        CRMSystem,
        [Display(Name = "Direct")]
        PokerRoom,
        Admin
    }

    /// <summary>
    /// New is 0, so a default-initialized invitation status reads as New until it is changed.
    /// </summary>
    public enum InvitationStatus
    {
        New,
        Accepted,
        Rejected,
        Canceled,
    }

    /// <summary>
    /// Only EN (1) and RU (2) are not flagged with AutoGenerateField = false. UA, DE, FR and BG
    /// remain valid stored values but are flagged out of generated lists, as None is.
    /// </summary>
    public enum LanguageEnum
    {
        [Display(AutoGenerateField = false)]
        None,
        EN,
        RU,
        [Display(AutoGenerateField = false)]
        UA,
        [Display(AutoGenerateField = false)]
        DE,
        [Display(AutoGenerateField = false)]
        FR,
        [Display(AutoGenerateField = false)]
        BG
    }

    /// <summary>
    /// None is 0, so a default-initialized channel selects neither Email (1) nor Slack (2).
    /// </summary>
    public enum MessageChannelEnum
    {
        None,
        /// <summary>
        /// Email
        /// </summary>
        Email,
        /// <summary>
        /// Slack messenger
        /// </summary>
        Slack,
    }

    /// <summary>
    /// None is 0, followed by CustomMessage 1, HandHistoryRequest 2 and AuditHistoryRequest 3.
    /// </summary>
    public enum MessageTypeEnum
    {
        None,
        CustomMessage,
        HandHistoryRequest,
        AuditHistoryRequest
    }

    /// <summary>
    /// SpinAndGoMax is the only member and has value 0, so it is also the default of this type.
    /// </summary>
    public enum NotInPool
    {
        SpinAndGoMax,
    }

    /// <summary>
    /// Special mask for notifications
    /// </summary>
    public enum NotificationTag
    {
        None,
        /// <summary>
        /// Signals that there is transaction with DeferredCredit flag
        /// </summary>
        DeferredTx
    }

    /// <summary>
    /// Unimportant is 0 and the default, followed by Important 1 and Warning 2.
    /// </summary>
    public enum NotificationType
    {
        Unimportant,
        Important,
        Warning
    }

    /// <summary>
    /// Net is 0, so a default-initialized deal type reads as Net.
    /// </summary>
    public enum PartyAffDealTypeEnum
    {
        Net,
        Gross,
    }

    /// <summary>
    /// Other is pinned to 0 but given Order int.MaxValue. A consumer that sorts by Display Order
    /// therefore places it after the three partners numbered 1 to 3, while it stays the default
    /// value.
    /// </summary>
    public enum PartyAffPartnerEnum
    {
        [Display(Order = int.MaxValue)]
        Other = 0,
        Gipsyteam = 1,
        Grindago = 2,
        Pokerart = 3,
    }

    /// <summary>
    /// The explicit 0 and 1 fix both stored numbers and keep Standard as the default.
    /// </summary>
    public enum PaymentStrategy
    {
        /// <summary>
        /// Standard settings
        /// Conditional and unconditional payments
        /// Normal ITM property
        /// </summary>
        Standard = 0,
        /// <summary>
        /// Transactions will be generated every day w/equal error/rounding
        /// </summary>
        Fixed = 1,
    }

    /// <summary>
    /// None 0, Holdem 1, Omaha 2, OmahaHi 3, OmahaHiLo 4; Omaha and OmahaHi are distinct values, so
    /// a check for one does not match the other.
    /// </summary>
    public enum PokerGameEnum
    {
        None,
        Holdem,
        Omaha,
        OmahaHi,
        OmahaHiLo,
    }

    /// <summary>
    /// None 0, NoLimit 1, PotLimit 2, FixedLimit 3.
    /// </summary>
    public enum PokerLimitEnum
    {
        None,
        NoLimit,
        PotLimit,
        FixedLimit,
    }

    /// <summary>
    /// None (0) and the last three members are flagged out of generated lists, which leaves five
    /// rooms unflagged.
    /// </summary>
    public enum PokerRoomEnum
    {
        [Display(AutoGenerateField = false)]
        None,
        [Display(Name = "PokerStars")]
        PokerStars,

        /// <summary>
        /// The explicit 5 makes the following members 6 to 11 and leaves 2 to 4 unassigned; the
        /// member above is 1. A stored 2, 3 or 4 still converts to this type, but it matches no
        /// named member.
        /// </summary>
        [Display(Name = "PartyPoker")]
        PartyPoker = 5,
        [Display(Name = "Winamax")]
        Winamax,
        [Display(Name = "GGPoker")]
        GGPoker,
        [Display(Name = "iPoker")]
        IPoker,
        [Display(Name = "WPN", AutoGenerateField = false)]
        WPN,
        [Display(Name = "BWin", AutoGenerateField = false)]
        BWin,
        [Display(Name = "Ladbrokes", AutoGenerateField = false)]
        Ladbrokes,
    }

    /// <summary>
    /// Nineteen members are numbered 0 (COM, the default) to 18 (PA) in declaration order, so
    /// inserting a member mid-list would renumber every member after it.
    /// </summary>
    public enum PokerRoomReservationEnum
    {
        COM,
        FR,
        IT,
        ES,
        RUSO,
        NJ,
        BE,
        BG,
        CZ,
        DK,
        EE,
        EU,
        GR,
        PT,
        RO,
        SH,
        UK,
        EPT,
        PA,
    }

    /// <summary>
    /// None (0) displays as a dash, and the other two members display as two-letter labels rather
    /// than their member names.
    /// </summary>
    public enum PokerSchoolEnum
    {
        [Display(Name = "-")]
        None,
        [Display(Name = "HS")]
        AldaRex,
        [Display(Name = "YL")]
        YoungLions,
    }

    public enum PoolFeeMode
    {
        /// <summary>
        /// Contract pool fee set before play starting and doesn't changed
        /// </summary>
        Prepaid,
        /// <summary>
        /// Contract pool fee updated during the contract, before finishing
        /// </summary>
        Postpaid
    }

    /// <summary>
    /// The display names repeat the member names; MultEV is 0 and the default.
    /// </summary>
    public enum PoolFormula
    {
        [Display(Name = "MultEV")]
        MultEV,
        [Display(Name = "AverageEV")]
        AverageEV,
        [Display(Name = "MultEV50")]
        MultEV50,
    }

    /// <summary>
    /// OneCFC (0) is the default. The labels spell out each rule, for example Buyins shows as
    /// Buy-ins and Jackpot as WX Jackpot.
    /// </summary>
    public enum ProfitRuleEnum
    {
        [Display(Name = "One cfc")]
        OneCFC,
        [Display(Name = "Two cfc")]
        TwoCFC,
        [Display(Name = "Winnings")]
        Winnings,
        [Display(Name = "Buy-ins")]
        Buyins,
        [Display(Name = "WX Jackpot")]
        Jackpot,
    }

    /// <summary>
    /// All is 0, so a default-initialized filter is All rather than Reliable (1) or Unreliable (2).
    /// </summary>
    public enum ReliableFilterEnum
    {
        All,
        Reliable,
        Unreliable
    }

    /// <summary>
    /// Single-bit values combine with |: Traking | PoolContract is 6, and (role &amp; PoolContract)
    /// != 0 tests one bit. Value 1 has no name, so the two named roles occupy only the bits 2 and
    /// 4.
    /// </summary>
    [Flags]
    public enum ScreenNameRole
    {
        None     = 0,
        Traking  = 2,
        PoolContract  = 4,
    }

    /// <summary>
    /// Values run New 0, Accepted 1, Rejected 2, OnPause 3; only OnPause carries a Display name,
    /// and it matches its member name.
    /// </summary>
    public enum ScreenNameStatus
    {
        New,
        Accepted,
        Rejected,
        [Display(Name = "OnPause")]
        OnPause,
    }

    /// <summary>
    /// Any is 0 and has no label. The other six members carry labels, and only the two horizontal
    /// sizes give pixel dimensions.
    /// </summary>
    public enum SizeOfBanner
    {
        Any,
        /// <summary>
        /// 1110 х 200
        /// </summary>
        [Display(Name ="Horizontal large (1110x200)")]
        Horizontal_Large,
        /// <summary>
        /// 730 х 100
        /// </summary>
        [Display(Name ="Horizontal small (730x100) - HyperTracker")]
        Horizontal_Small,
        [Display(Name ="Vertical large (...)")]
        Vertical_Large,
        [Display(Name ="Vertical small (...)")]
        Vertical_Small,
        [Display(Name ="Square large (...)")]
        Square_Large,
        [Display(Name ="Square small (...)")]
        Square_Small,
    }

    /// <summary>
    /// None (0) is flagged out of generated lists, which leaves FixedRev (1) and Standard (2) as
    /// the only unflagged plans.
    /// </summary>
    public enum StakingPlanEnum
    {
        [Display(AutoGenerateField = false)]
        None,
        FixedRev,
        Standard,
    }

    /// <summary>
    /// Levels ascend from None 0 to Error 4, so a numeric comparison such as level &gt;= Warning
    /// selects Warning and Error.
    /// </summary>
    public enum StreamLogLevel
    {
        None,
        Debug,
        Information,
        Warning,
        Error,
    }

    /// <summary>
    /// None is 0, followed by five logger kinds numbered 1 to 5 in declaration order.
    /// </summary>
    public enum StreamLogType
    {
        None,
        BaseLogger,
        DebugLogger,
        SessionModuleLogger,
        SessionTrackerLogger,
        SessionServerLogger,
    }

    /// <summary>
    /// Values run None 0, Request 1, InProcess 2, Completed 3, Error 4; a default-initialized
    /// status is None, not Request.
    /// </summary>
    public enum TeamReportStatus
    {
        None,
        Request,
        InProcess,
        Completed,
        Error
    }

    /// <summary>
    /// None (0) is flagged out of generated lists. The other members are plain sequential values 1
    /// to 3 with no [Flags], so combining them with | collides: SpinAndGo | HeadsUp equals
    /// Overdrive (3).
    /// </summary>
    public enum TournamentFlagEnum
    {
        [Display(AutoGenerateField = false)]
        None,
        [Display(Name = "Spin&Go")]
        SpinAndGo,
        [Display(Name = "Heads-Up")]
        HeadsUp,
        [Display(Name = "Overdrive")]
        Overdrive,
    }

    /// <summary>
    /// Stored values run None 0, Slow 1, Regular 2, Turbo 3, SuperTurbo 4, but Display Order
    /// reverses them (SuperTurbo 1, Turbo 2, Regular 3, Slow 4). Sorted lists therefore show the
    /// fastest first, while comparisons on the value put the slowest first.
    /// </summary>
    public enum TournamentSpeedEnum
    {
        [Display(Order = 0, AutoGenerateField = false)]
        None,
        [Display(Order = 4)]
        Slow,
        [Display(Order = 3)]
        Regular,
        [Display(Order = 2)]
        Turbo,
        [Display(Order = 1, Name = "Super-Turbo ")]
        SuperTurbo,
    }

    /// <summary>
    /// None 0, STT 1, MTT 2.
    /// </summary>
    public enum TournamentTypeEnum
    {
        None,
        STT,
        MTT,
    }

    /// <summary>
    /// Values 0 to 6 are explicit, so each event type keeps its number if the members are
    /// reordered; CustomUserEvent is 0 and therefore the default.
    /// </summary>
    public enum TrackerLogTypeEnum
    {
        [Display(Name = "Custom")]
        CustomUserEvent = 0,
        [Display(Name = "Application startup")]
        ApplicationStartup = 1,
        [Display(Name = "Application shutdown")]
        ApplicationShutdown = 2,
        [Display(Name = "Room tracking started")]
        RoomTrackingStarted = 3,
        [Display(Name = "Room tracking stopped")]
        RoomTrackingStopped = 4,
        [Display(Name = "Room tracking error")]
        RoomTrackingError = 5,
        [Display(Name = "Session tracking error")]
        SessionTrackerError = 6,
    }

    /// <summary>
    /// None (0) is flagged out of generated lists, so only Active (1) and Passive (2) are
    /// unflagged.
    /// </summary>
    public enum TransAccountGroup
    {
        [Display(AutoGenerateField = false)]
        None,
        /// <summary>
        /// Balance + Profit/Loss
        /// </summary>
        Active,
        /// <summary>
        /// Technical
        /// </summary>
        Passive,
    }

    /// <summary>
    /// None (0) is flagged out of generated lists; the remaining values are Balance 1, ProfitLoss 2
    /// and Technical 3.
    /// </summary>
    public enum TransAccountType
    {
        [Display(AutoGenerateField = false)]
        None,
        [Display(Name = "Balance")]
        Balance,
        [Display(Name = "Profit/Loss")]
        ProfitLoss,
        [Display(Name = "Technical")]
        Technical,
    }

    /// <summary>
    /// Each named permission is a distinct single bit, running contiguously from 1 (bit 0) to
    /// 1099511627776 (bit 40). The type is long because values from Allow_SetRoles (2147483648)
    /// upward exceed int.MaxValue. Permissions combine with |, for example UsersModule_Show |
    /// UsersModule_Users_Read = 3, and (roles &amp; required) == required tests every required bit.
    /// The next free bit is 2199023255552.
    /// </summary>
    [Flags]
    public enum UserRolesEnum : long
    {
        [Display(AutoGenerateField = false)]
        None                                             = 0,
        UsersModule_Show                                 = 1L,
        UsersModule_Users_Read                           = 2L,
        UsersModule_Users_Write                          = 4L,
        UsersModule_Users_Create                         = 8L,
        ContractsModule_Show                             = 16L,
        ContractsModule_Contracts_Read                   = 32L,
        ContractsModule_Contracts_Write                  = 64L,
        ContractsModule_Contracts_Create                 = 128L,
        ContractsModule_Tournaments_Read                 = 256L,
        ContractsModule_Tournaments_Write                = 512L,
        ContractsModule_Tournaments_Create               = 1024L,
        ContractsModule_PoolPeriods_Read                 = 2048L,

        ContractsModule_PoolPeriods_Write                = 4096L,
        ContractsModule_PoolPeriods_Create               = 8192L,
        FinModule_Show                                   = 16384L,
        FinModule_Reports_Statements                     = 32768L,
        FinModule_Reports_AccountLines                   = 65536L,
        FinModule_Transactions_Read                      = 131072L,
        FinModule_Transactions_Write                     = 262144L,
        FinModule_Transactions_Create                    = 524288L,
        FinModule_Accounts_Read                          = 1048576L,
        FinModule_Accounts_Write                         = 2097152L,
        FinModule_Accounts_Create                        = 4194304L,
        FinModule_Types_Read                             = 8388608L,
        FinModule_Types_Write                            = 16777216L,
        FinModule_Types_Create                           = 33554432L,
        ReportsModule_Show                               = 67108864L,
        CRMSystemModule_Show                             = 134217728L,
        HandHistoryModule_Show                           = 268435456L,
        AuditHistoryModule_Show                          = 536870912L,
        Allow_DataImport                                 = 1073741824L,
        Allow_SetRoles                                   = 2147483648L,
        Allow_DataImport_Local                           = 4294967296L,
        UsersModule_Wallets_Edit                         = 8589934592L,
        TournamentDescription_Read                       = 17179869184L,
        TournamentDescription_Write                      = 34359738368L,
        TournamentDescription_Create                     = 68719476736L,
        TournamentDescription_Delete                     = 137438953472L,
        Data_Import_Settings                             = 274877906944L,
        ContractsModule_ClosedPool_EditOrDelete          = 549755813888L,
        PoolModule_OpenClose                             = 1099511627776L,

        /// <summary>
        /// All is -1, which in two's complement sets all 64 bits, so (All &amp; x) == x holds for
        /// every named permission and also for the 23 unnamed higher bits; the Display flag keeps
        /// All out of generated lists.
        /// </summary>
        [Display(AutoGenerateField = false)]
        All = -1L
    }

    /// <summary>
    /// Low is 0 and the default; the values ascend Low, Normal, High, so comparisons order them by
    /// level.
    /// </summary>
    public enum VerificationEnum
    {
        Low,
        Normal,
        High
    }

    /// <summary>
    /// Seventeen wallets are numbered 0 to 16 in declaration order. The members prefixed GG_ (12 to
    /// 16) display without the prefix.
    /// </summary>
    public enum WalletEnum
    {
        // basic
        [Display(Name ="PokerStars")]
        PokerStars,
        [Display(Name ="PartyPoker")]
        PartyPoker,
        [Display(Name ="Skrill")]
        Skrill,
        [Display(Name ="Neteller")]
        Neteller,
        [Display(Name ="Visa")]
        Visa,
        [Display(Name ="MasterCard")]
        MasterCard,
        [Display(Name ="Revolut")]
        Revolut,
        [Display(Name ="EcoPayz")]
        EcoPayz,
        [Display(Name ="Paysera")]
        Paysera,
        [Display(Name ="MuchBetter")]
        Muchbetter,
        [Display(Name ="Luxon")]
        Luxon,
        [Display(Name ="Crypto")]
        Crypto,

        [Display(Name ="GGPoker")]
        GG_GGPoker,
        [Display(Name ="PokerOK")]
        GG_PokerOK,
        [Display(Name ="Natural8")]
        GG_Natural8,
        [Display(Name ="BetKing")]
        GG_BetKing,
        [Display(Name ="OlyBet")]
        GG_OlyBet,
    }

    /// <summary>
    /// Activate is 1 and Deactivate 0, yet Display Order lists Activate first. Because Deactivate
    /// is 0, it is the default, so an uninitialized action reads as Deactivate.
    /// </summary>
    public enum WebServiceRequestAction
    {
        [Display(Order = 0, Name = "Activate")]
        Activate = 1,
        [Display(Order = 1, Name = "Deactivate")]
        Deactivate = 0,
    }

    /// <summary>
    /// Stored values and display order differ: the values are None 0 (hidden), Alias 1,
    /// CustomMultipliers 2 and Reload 3, while Order lists Alias, Reload, then CustomMultipliers.
    /// Code that stores or compares the number must use the values, not the listed position.
    /// </summary>
    public enum WebServiceRequestService
    {
        [Display(Name = "---", AutoGenerateField = false)]
        None = 0,
        [Display(Order = 1, Name = "Reload")]
        Reload = 3,
        [Display(Order = 0, Name = "Alias")]
        Alias = 1,
        [Display(Order = 2, Name = "Custom multipliers")]
        CustomMultipliers = 2,
    }

    /// <summary>
    /// New is 0 and Processed is 1, and their Order matches their values.
    /// </summary>
    public enum WebServiceRequestStatus
    {
        [Display(Order = 0, Name ="New")]
        New,
        [Display(Order = 1, Name ="Processed")]
        Processed,
    }

    /// <summary>
    /// Stored values follow declaration order (Old 0, OnReview 1, Accepted 2, Rejected 3), but
    /// Order lists Old, Accepted, Rejected, then OnReview; Old is the default.
    /// </summary>
    public enum WebUserStatus
    {
        [Display(Order = 0)]
        Old,
        [Display(Order = 3, Name = "OnReview")]
        OnReview,
        [Display(Order = 1)]
        Accepted,
        [Display(Order = 2)]
        Rejected,
    }
}
