/*
 * Defines the data model for tournament-based contracts: an abstract Contract holds the player,
 * status, dates, payments and notifications, and the subclasses add pool, staking, student,
 * insurance and hand-history-sharing terms. ContractTournDescription is the link row between a
 * PokerContract and a TournamentDescription, and it carries per-link results and participation
 * lists. TournamentParticipationSetup then ties that link to a multipliers setup. The two Log
 * classes take flat snapshots: ContractTournDescriptionLog.From copies a link and calls
 * PokerPoolContractLog.From on the link's contract, so that contract must be loaded and must be a
 * PokerPoolContract. Constructors set collections to empty lists, so items can be added to a new
 * entity right away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using MoreLinq;

namespace DaldaFen.AldaRex.CRM.Domain
{
    /// <summary>
    /// Base for every contract kind, holding the owning player, status, date range and the payment
    /// and notification collections that all subclasses share.
    /// </summary>
    public abstract class Contract
    {
        /// <summary>
        /// Sets both collections to empty lists so a new contract can take payments and
        /// notifications at once, and stamps CreationDate with the current UTC time rather than
        /// local time.
        /// </summary>
        public Contract()
        {
            Payments = new List<ContractPayment>();
            Notifications = new List<Notification>();            
            
            CreationDate = DateTime.UtcNow;
        }

        public int Id { get; set; }
        public int UserId { get; set; } //player
        public bool Deleted { get; set; }

        public ContractStatusEnum Status { get; set; }
        public DateTime CreationDate { get; set; }
        /// <summary>
        /// BeginDate and EndDate are nullable, so a contract can be created before its period is
        /// known.
        /// </summary>
        public DateTime? BeginDate { get; set; }
        public DateTime? EndDate { get; set; }

        public string Comments { get; set; } 


        public byte[] RowVersion { get; set; }

        public virtual User User { get; set; }
        public virtual ICollection<ContractPayment> Payments { get; set; }
        public virtual ICollection<Notification> Notifications { get; set; }
    }


    /// <summary>
    ///    Poker, staking, student, insurance - tournament based contracts
    /// </summary>
    public class PokerContract : Contract
    {
        /// <summary>
        /// Runs after the Contract constructor, so a new poker contract starts with all four
        /// collections empty rather than null.
        /// </summary>
        public PokerContract()
        {
            Tournaments = new List<ContractTournDescription>();
            TournamentDescriptions = new List<TournamentDescription>();
        }

        public int TotalDistance { get; set; }
        public int MonthDistance { get; set; }      
        public long? FirstTournId { get; set; }     
        public long? LastTournId { get; set; }     
        
        /// <summary>
        /// Tournaments holds the link rows that carry this contract's per-tournament results and
        /// settings, while TournamentDescriptions reaches the tournaments themselves; the two are
        /// separate collections.
        /// </summary>
        public virtual ICollection<ContractTournDescription> Tournaments { get; set; }
        public virtual ICollection<TournamentDescription> TournamentDescriptions { get; set; }
    }


    /// <summary>
    ///    Contract of player with School Pool 
    /// </summary>
    public class PokerPoolContract : PokerContract
    {
        /// <summary>
        /// Defaults a new pool contract to auto-prolongation on, web stake additions allowed and a
        /// postpaid pool fee. Each fee kind gets both a Standard and a Fixed strategy object, so
        /// either can be filled in without a null check. The general PaymentStrategy properties
        /// such as PoolFeeStrategy are not set here and stay null until assigned.
        /// </summary>
        public PokerPoolContract()
        {
            AutoProlongation = true;
            WebUserAllowAddStake = true;

            PoolFeeMode = Domain.PoolFeeMode.Postpaid;

            Pools = new List<PoolPeriod>();

            PoolFeeStrategyStandard = new PaymentStrategyStandard();
            PoolFeeStrategyFixed = new PaymentStrategyFixed();

            AliasFeeStrategyStandard = new PaymentStrategyStandard();
            AliasFeeStrategyFixed = new PaymentStrategyFixed();

            ReloadFeeStrategyStandard = new PaymentStrategyStandard();
            ReloadFeeStrategyFixed = new PaymentStrategyFixed();

            CustomMultFeeStrategyStandard = new PaymentStrategyStandard();
            CustomMultFeeStrategyFixed = new PaymentStrategyFixed();

            AdditionalFee = new PaymentStrategyFixed();
            SubscriptionFee = new PaymentStrategyFixed();
            OverEvFee = new PaymentStrategyFixed();
            OtherFee = new PaymentStrategyFixed();
        }

        public int? PoolId { get; set; }
           
        public bool Guarantee { get; set; } // from previous period - look also to DeferredGuarantee
        public decimal DeferredHyperEv { get; set; }
        public decimal DeferredMoneyNet { get; set; }
        public decimal DeferredRakeBack { get; set; }

        public bool AutoProlongation { get; set; }
        public bool Alias { get; set; }
        public bool Staking { get; set; }
        public bool Reload { get; set; }
        public bool PoolDiscount { get; set; }
        public bool ExcludedFromPool { get; set; }
        public decimal PoolDiscountPercentage { get; set; }

        public decimal StakingInvolvement { get; set; }
        public StakingPlanEnum StakingPlan { get; set; }
        public decimal SchoolStakingShare { get; set; }

        public DateTime? EvRaceBeginDate { get; set; }
        public long? EvRaceFirstTournId { get; set; }

        public decimal AuditFineUsd { get; set; }
        public decimal PromotionsUsd { get; set; }

        public bool IsAuditFineLock { get; set; }

        public CorrectionAlgorithmEnum CorrectionAlgorithm { get; set; }

        public bool FullAnonymity { get; set; }
        public string AliasName { get; set; }

        public PoolFeeMode PoolFeeMode { get; set; }
        public decimal? PoolFixedFeeAmount { get; set; }
        public CurrencyEnum PoolFixedFeeCurrency { get; set; }

        /// <summary>
        /// Each fee kind has three properties: a general PaymentStrategy plus the Standard and
        /// Fixed instances created in the constructor; the same triple repeats for alias, reload
        /// and custom multiplier fees.
        /// </summary>
        public PaymentStrategy PoolFeeStrategy {get; set; }
        public PaymentStrategyStandard PoolFeeStrategyStandard { get; set; }
        public PaymentStrategyFixed PoolFeeStrategyFixed { get; set; }

        public PaymentStrategy AliasFeeStrategy { get; set; }
        public PaymentStrategyStandard AliasFeeStrategyStandard { get; set; }
        public PaymentStrategyFixed AliasFeeStrategyFixed { get; set; }

        public PaymentStrategy ReloadFeeStrategy { get; set; }
        public PaymentStrategyStandard ReloadFeeStrategyStandard { get; set; }
        public PaymentStrategyFixed ReloadFeeStrategyFixed { get; set; }

        public PaymentStrategy CustomMultFeeStrategy { get; set; }
        public PaymentStrategyStandard CustomMultFeeStrategyStandard { get; set; }
        public PaymentStrategyFixed CustomMultFeeStrategyFixed { get; set; }

        /// <summary>
        /// SubscriptionFee and AdditionalFee each pair a fixed amount with a comment and an enabled
        /// flag; OverEvFee and OtherFee have a comment but no flag.
        /// </summary>
        public PaymentStrategyFixed SubscriptionFee { get; set; }
        public string SubscriptionFeeComment { get; set; }
        public bool SubscriptionFeeEnabled { get; set; }

        public PaymentStrategyFixed AdditionalFee { get; set; }
        public string AdditionalFeeComment { get; set; }
        public bool AdditionalFeeEnabled { get; set; }

        public PaymentStrategyFixed OverEvFee { get; set; }
        public string OverEvFeeComment { get; set; }

        public PaymentStrategyFixed OtherFee { get; set; }
        public string OtherFeeComment { get; set; }

        public int? DeferredId { get; set; }

        //web user
        public bool WebUserAllowAddStake { get; set; }
        public decimal? WebUserAllowMaxStake { get; set; }

        // Payment wallet
        public int? UserWalletId { get; set; }       
                
        // navigation
        public virtual PoolPeriod Pool { get; set; }
        public virtual DeferredTransaction Deferred { get; set; }
        public virtual ICollection<PoolPeriod> Pools { get; set; }
        public virtual UserWallet UserWallet { get; set; }
    }

    
    /// <summary>
    /// DB Log entity for PokerPoolContract
    /// </summary>
    public class PokerPoolContractLog
    {
        /// <summary>
        /// Builds a snapshot of a pool contract by copying its fields one by one into a new log
        /// row: the base Contract fields, distances, tourn ids, pool flags, staking, audit and fee
        /// strategy settings. A new property on PokerPoolContract reaches the log only if it is
        /// declared on this class and assigned here. A null contract throws NullReferenceException
        /// on the first read.
        /// </summary>
        public static PokerPoolContractLog From(PokerPoolContract contract)
        {
            return new PokerPoolContractLog
            {
                Id = contract.Id,
                UserId = contract.UserId,
                Deleted = contract.Deleted,          
                Status = contract.Status,
                CreationDate = contract.CreationDate,
                BeginDate = contract.BeginDate,
                EndDate = contract.EndDate,
                Comments = contract.Comments,

                TotalDistance = contract.TotalDistance,
                MonthDistance = contract.MonthDistance,
                FirstTournId = contract.FirstTournId,
                LastTournId = contract.LastTournId,

                PoolId = contract.PoolId,
                Guarantee = contract.Guarantee,
                DeferredHyperEv = contract.DeferredHyperEv,
                DeferredMoneyNet = contract.DeferredMoneyNet,
                DeferredRakeBack = contract.DeferredRakeBack,

                AutoProlongation = contract.AutoProlongation,
                Alias = contract.Alias,
                Staking = contract.Staking,
                Reload = contract.Reload,
                PoolDiscount = contract.PoolDiscount,
                PoolDiscountPercentage = contract.PoolDiscountPercentage,

                StakingInvolvement = contract.StakingInvolvement,
                StakingPlan = contract.StakingPlan,

                SchoolStakingShare = contract.SchoolStakingShare,

                EvRaceBeginDate = contract.EvRaceBeginDate,
                EvRaceFirstTournId = contract.EvRaceFirstTournId,

                AuditFineUsd = contract.AuditFineUsd,
                PromotionsUsd = contract.PromotionsUsd,
                IsAuditFineLock = contract.IsAuditFineLock,

                CorrectionAlgorithm = contract.CorrectionAlgorithm,

                FullAnonymity = contract.FullAnonymity,
                AliasName = contract.AliasName,

                PoolFeeMode = contract.PoolFeeMode,
                PoolFixedFeeAmount = contract.PoolFixedFeeAmount,
                PoolFixedFeeCurrency = contract.PoolFixedFeeCurrency,

                PoolFeeStrategy = contract.PoolFeeStrategy,
                PoolFeeStrategyStandard = contract.PoolFeeStrategyStandard,
                PoolFeeStrategyFixed = contract.PoolFeeStrategyFixed,

                AliasFeeStrategy = contract.AliasFeeStrategy,
                AliasFeeStrategyStandard = contract.AliasFeeStrategyStandard,
                AliasFeeStrategyFixed = contract.AliasFeeStrategyFixed,

                ReloadFeeStrategy = contract.ReloadFeeStrategy,
                ReloadFeeStrategyStandard = contract.ReloadFeeStrategyStandard,
                ReloadFeeStrategyFixed = contract.ReloadFeeStrategyFixed,

                CustomMultFeeStrategy = contract.CustomMultFeeStrategy,
                CustomMultFeeStrategyStandard = contract.CustomMultFeeStrategyStandard,
                CustomMultFeeStrategyFixed = contract.CustomMultFeeStrategyFixed
            };
        }

        /// <summary>
        /// Receives the contract's own Id in From, so the log row and the contract share the same
        /// id value.
        /// </summary>
        public int Id { get; set; }
        public int UserId { get; set; } //player
        public bool Deleted { get; set; }

        public ContractStatusEnum Status { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime? BeginDate { get; set; }
        public DateTime? EndDate { get; set; }

        public string Comments { get; set; }

        public int TotalDistance { get; set; }
        public int MonthDistance { get; set; }
        public long? FirstTournId { get; set; }
        public long? LastTournId { get; set; }

        public int? PoolId { get; set; }

        public bool Guarantee { get; set; } // from previous period - look also to DeferredGuarantee
        public decimal DeferredHyperEv { get; set; }
        public decimal DeferredMoneyNet { get; set; }
        public decimal DeferredRakeBack { get; set; }

        public bool AutoProlongation { get; set; }
        public bool Alias { get; set; }
        public bool Staking { get; set; }
        public bool Reload { get; set; }
        public bool PoolDiscount { get; set; }
        public decimal PoolDiscountPercentage { get; set; }

        public decimal StakingInvolvement { get; set; }
        public StakingPlanEnum StakingPlan { get; set; }
        public decimal SchoolStakingShare { get; set; }

        public DateTime? EvRaceBeginDate { get; set; }
        public long? EvRaceFirstTournId { get; set; }

        public decimal AuditFineUsd { get; set; }
        public decimal PromotionsUsd { get; set; }

        public bool IsAuditFineLock { get; set; }

        public CorrectionAlgorithmEnum CorrectionAlgorithm { get; set; }

        public bool FullAnonymity { get; set; }
        public string AliasName { get; set; }

        public PoolFeeMode PoolFeeMode { get; set; }
        public decimal? PoolFixedFeeAmount { get; set; }
        public CurrencyEnum PoolFixedFeeCurrency { get; set; }

        public PaymentStrategy PoolFeeStrategy { get; set; }
        public PaymentStrategyStandard PoolFeeStrategyStandard { get; set; }
        public PaymentStrategyFixed PoolFeeStrategyFixed { get; set; }

        public PaymentStrategy AliasFeeStrategy { get; set; }
        public PaymentStrategyStandard AliasFeeStrategyStandard { get; set; }
        public PaymentStrategyFixed AliasFeeStrategyFixed { get; set; }

        public PaymentStrategy ReloadFeeStrategy { get; set; }
        public PaymentStrategyStandard ReloadFeeStrategyStandard { get; set; }
        public PaymentStrategyFixed ReloadFeeStrategyFixed { get; set; }

        public PaymentStrategy CustomMultFeeStrategy { get; set; }
        public PaymentStrategyStandard CustomMultFeeStrategyStandard { get; set; }
        public PaymentStrategyFixed CustomMultFeeStrategyFixed { get; set; }
    }


    /// <summary>
    ///    Contract of player with PokerStaking 
    /// </summary>
    public class PokerStakingContract : PokerContract
    {
        public decimal Rollback { get; set; }
        
    }

    /// <summary>
    /// Five levels, L1 to L5, each with an IsBase flag, a Value and a Rollback. There is also a
    /// rollback for every move from a lower level to a higher one: four from L1, three from L2, two
    /// from L3 and one from L4.
    /// </summary>
    public class PokerStudentContract : PokerContract
    {
        /// <summary>
        /// Seeds the level values in rising order (7, 15, 30, 60, 100); the IsBase flags and all
        /// rollbacks keep their default false and zero.
        /// </summary>
        public PokerStudentContract()
        {
            L1Value = 7;
            L2Value = 15;
            L3Value = 30;
            L4Value = 60;
            L5Value = 100;
        }

        public bool L1IsBase { get; set; }
        public decimal L1Value { get; set; }
        public decimal L1Rollback { get; set; }

        public decimal L1ToL2Rollback { get; set; }
        public decimal L1ToL3Rollback { get; set; }
        public decimal L1ToL4Rollback { get; set; }
        public decimal L1ToL5Rollback { get; set; }

        public bool L2IsBase { get; set; }
        public decimal L2Value { get; set; }
        public decimal L2Rollback { get; set; }

        public decimal L2ToL3Rollback { get; set; }
        public decimal L2ToL4Rollback { get; set; }
        public decimal L2ToL5Rollback { get; set; }

        public bool L3IsBase { get; set; }
        public decimal L3Value { get; set; }
        public decimal L3Rollback { get; set; }

        public decimal L3ToL4Rollback { get; set; }
        public decimal L3ToL5Rollback { get; set; }

        public bool L4IsBase { get; set; }
        public decimal L4Value { get; set; }
        public decimal L4Rollback { get; set; }

        public decimal L4ToL5Rollback { get; set; }

        public bool L5IsBase { get; set; }
        public decimal L5Value { get; set; }
        public decimal L5Rollback { get; set; }
    }

    public class PokerInsuranceContract : PokerContract
    {
        public PokerInsuranceContract()
        {

        }
    }

    
    /// <summary>
    ///  Contract for sharing hand histories
    /// </summary>
    public class HandHistorySharingContract : PokerContract
    {
        /// <summary>
        /// Starts both sharing collections empty. Active and PaymentConfirmed start false, and
        /// because PaymentConfirmedDate is not nullable it starts at DateTime.MinValue.
        /// </summary>
        public HandHistorySharingContract()
        {
            Sharings = new List<HandHistorySharing>();
            SharingReports = new List<HandHistorySharingReport>();
        }

        public bool Active { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// This AutoProlongation is a separate property from the one on PokerPoolContract and, with
        /// no constructor default, starts false.
        /// </summary>
        public bool AutoProlongation { get; set; }
        public bool PaymentConfirmed { get; set; }
        public DateTime PaymentConfirmedDate { get; set; }
        public string PaymentDetails { get; set; }

        public virtual ICollection<HandHistorySharing> Sharings { get; set; }
        public virtual ICollection<HandHistorySharingReport> SharingReports { get; set; }
    }





    /// <summary>
    ///  Concrete poker contract tournaments (m<->n) + their results for given calculation
    /// </summary>
    public class ContractTournDescription
    {
        /// <summary>
        /// Creates both result holders, the participation setups and list, and the corrections
        /// collection, so none is null on a new link. BeginDate gets today's UTC date at midnight,
        /// while CreationDate keeps the full UTC timestamp: a link made at 15:30 UTC gets BeginDate
        /// at 00:00 of that day. Involvement starts at 1 and Autoprolongate at true.
        /// </summary>
        public ContractTournDescription()
        {
            PoolContractDetails = new PoolContractResults();
            ClosedPoolContractDetails = new PoolContractResults();

            ParticipationSetups = new List<TournamentParticipationSetup>();
            ParticipationList = new MultiplierParticipationList();

            PoolCorrections = new List<PoolCorrection>();


            BeginDate = DateTime.UtcNow.Date;
            CreationDate = DateTime.UtcNow;
            Autoprolongate = true;
            Involvement = 1;
        }

        public int Id { get; set; }
        /// <summary>
        /// ContractId and DescriptionId are the two sides of the contract-to-tournament link.
        /// ScreenNameId is nullable here, but ContractTournDescriptionLog.From needs it to have a
        /// value.
        /// </summary>
        public int ContractId { get; set; }
        public int? ScreenNameId { get; set; }

        public int DescriptionId { get; set; }

        public bool Autoprolongate { get; set; } // after tourn ends

        public DateTime CreationDate { get; set; }
        public DateTime? BeginDate { get; set; }
        public DateTime? EndDate { get; set; }

        public long? FirstTournId { get; set; }
        public long? LastTournId { get; set; }

        public PoolFormula? PoolFormula { get; set; }
        /// <summary>
        /// PoolContractDetails and ClosedPoolContractDetails are two separate instances of the same
        /// result type, both created in the constructor and both carried into the log.
        /// </summary>
        public PoolContractResults PoolContractDetails { get; set; }
        public PoolContractResults ClosedPoolContractDetails { get; set; }
        public virtual ICollection<TournamentParticipationSetup> ParticipationSetups { get; set; }
        public MultiplierParticipationList ParticipationList { get; set; }

        public double Involvement { get; set; }

        public bool EvRace { get; set; }

        public decimal? EvWinnigs { get; set; } // for OTHER member
        public decimal? NetWon { get; set; }    // for OTHER member

        public byte[] RowVersion { get; set; }

        public int? CalcErrorCount { get; set; }

        // navigation
        public virtual ScreenName ScreenName { get; set; }
        public virtual PokerContract Contract { get; set; }
        public virtual TournamentDescription Description { get; set; }

        /// <summary>
        /// The setter is internal, so code outside this assembly can read and add to the
        /// corrections but cannot replace the collection; the constructor sets it to an empty list.
        /// </summary>
        public virtual ICollection<PoolCorrection> PoolCorrections { get; internal set; } //readonly inverse nav property

    }

    /// <summary>
    /// Joins a contract-tournament link (ContractDescriptionId) to a multipliers setup
    /// (MultipliersSetupId) and holds its own participation list for that pairing, apart from the
    /// one on the link itself.
    /// </summary>
    public class TournamentParticipationSetup
    {
        public int Id { get; set; }     
        public int MultipliersSetupId { get; set; }

        public int ContractDescriptionId { get; set; }

        public MultiplierParticipationList ParticipationList { get; set; }

        // navigation
        public virtual TournamentMultipliersSetup MultipliersSetup { get; set; }
        public virtual ContractTournDescription ContractDescription { get; set; }
    }

  

    /// <summary>
    /// DB Log entity for TournamentDescription/ContractTournDescription
    /// </summary>
    public class ContractTournDescriptionLog
    {
        /// <summary>
        /// Snapshots a link together with its contract, taking PoolId from the caller rather than
        /// from the link. ScreenNameId.Value throws InvalidOperationException when the link has no
        /// screen name. The contract is cast with as, so a Contract that is null or not a
        /// PokerPoolContract reaches PokerPoolContractLog.From as null and throws there. Id,
        /// Autoprolongate, PoolFormula and CalcErrorCount are not assigned, so Id stays 0.
        /// </summary>
        public static ContractTournDescriptionLog From(ContractTournDescription ctd, int poolId)
        {
            return new ContractTournDescriptionLog
            {
                PoolId = poolId,
               
                ScreenNameId = ctd.ScreenNameId.Value,
                DescriptionId = ctd.DescriptionId,

                CreationDate = ctd.CreationDate,
                BeginDate = ctd.BeginDate,
                EndDate = ctd.EndDate,

                FirstTournId = ctd.FirstTournId,
                LastTournId = ctd.LastTournId,

                PoolContractDetails = ctd.PoolContractDetails,
                ClosedPoolContractDetails = ctd.ClosedPoolContractDetails,
                ParticipationList = ctd.ParticipationList,
                Involvement = ctd.Involvement,
                EvRace = ctd.EvRace,
               
                EvWinnigs = ctd.EvWinnigs,
                NetWon = ctd.NetWon,

                ContractLog = PokerPoolContractLog.From(ctd.Contract as PokerPoolContract)
            };
        }

        public int Id { get; set; }


        public int PoolId { get; set; }
      
        /// <summary>
        /// Not nullable here, unlike on the link, which is why From reads ScreenNameId.Value.
        /// </summary>
        public int ScreenNameId { get; set; }

        public int DescriptionId { get; set; }

        public DateTime CreationDate { get; set; }
        public DateTime? BeginDate { get; set; }
        public DateTime? EndDate { get; set; }

        public long? FirstTournId { get; set; }
        public long? LastTournId { get; set; }

        public PoolContractResults PoolContractDetails { get; set; }
        public PoolContractResults ClosedPoolContractDetails { get; set; }
        public MultiplierParticipationList ParticipationList { get; set; }
        
        public double Involvement { get; set; }

        public bool EvRace { get; set; }

        public decimal? EvWinnigs { get; set; } // for OTHER member
        public decimal? NetWon { get; set; }    // for OTHER member

        /// <summary>
        /// Nested snapshot of the owning pool contract, built by PokerPoolContractLog.From when the
        /// link is logged.
        /// </summary>
        public PokerPoolContractLog ContractLog { get; set; }
    }

    #region User Tournaments (tournament info, tournaments, tournaments with multipliers)

    /// <summary>
    ///  Concrete tournament in poker room 
    /// </summary>
    public class TournamentDescription : IEntityEquality<TournamentDescription>
    {
        /// <summary>
        /// Sets four of the five collections to empty lists, leaving HandHistorySharingReportItems
        /// null, and marks a new description as active.
        /// </summary>
        public TournamentDescription()
        {
            ContractDescriptions = new List<ContractTournDescription>();           
            MultipliersSetups = new List<TournamentMultipliersSetup>();
            PokerContracts = new List<PokerContract>();
            QuestionnaireLimits = new List<WebQuestionnaireLimit>();

            IsActive = true;
        }

        public int Id { get; set; }

        public bool IsActive { get; set; }

        public string Name { get; set; } //moneybomb

        public int TableSize { get; set; }
  
        public string Tags { get; set; }

        public decimal StartingStackSize { get; set; }

        public PokerRoomEnum PokerRoom { get; set; }

        public PokerRoomReservationEnum Reservation { get; set; }

        public PokerGameEnum PokerGame { get; set; }

        public PokerLimitEnum PokerLimit{ get; set; }

        public TournamentTypeEnum Type { get; set; }

        public TournamentSpeedEnum Speed { get; set; }

        public TournamentFlagEnum Flags { get; set; }

        public decimal BuyinTotalValue { get; set; }

        public CurrencyEnum BuyinCurrency { get; set; }

        public byte[] RowVersion { get; set; }

        public virtual ICollection<PokerContract> PokerContracts { get; set; }
        public virtual ICollection<TournamentMultipliersSetup> MultipliersSetups { get; set; }
        public virtual ICollection<ContractTournDescription> ContractDescriptions { get; set; }
        public virtual ICollection<HandHistorySharingReportItem> HandHistorySharingReportItems { get; set; }
        public virtual ICollection<WebQuestionnaireLimit> QuestionnaireLimits { get; set; }

        /// <summary>
        /// Compares only the descriptive fields, so two rows for the same tournament count as equal
        /// even when Id, IsActive, Tags or RowVersion differ. Decimal == compares by value, so a
        /// buy-in of 10.0 matches 10. Name uses string ==, which is case-sensitive, and Flags must
        /// match as a whole value. A null tourn throws NullReferenceException.
        /// </summary>
        public bool EntityEquals(TournamentDescription tourn)
        {
            return Name == tourn.Name &&
               Type == tourn.Type && Flags == tourn.Flags && Speed == tourn.Speed &&
               TableSize == tourn.TableSize && StartingStackSize == tourn.StartingStackSize &&
               PokerRoom == tourn.PokerRoom && PokerGame == tourn.PokerGame && PokerLimit == tourn.PokerLimit &&
               Reservation == tourn.Reservation &&
               BuyinCurrency == tourn.BuyinCurrency && BuyinTotalValue == tourn.BuyinTotalValue;
        }


        /// <summary>
        /// Formats the buy-in with at most two decimals and no trailing zeros, then appends the
        /// currency sign: 10.50 USD gives "10.5$" and 100 EUR gives "100€". No format provider is
        /// passed, so the current culture picks the decimal separator.
        /// </summary>
        public string BuyinToShortString()
        {
            return string.Format("{0:0.##}{1}", this.BuyinTotalValue, CurrencyDescription(BuyinCurrency));
        }

        /// <summary>
        /// None and any currency without its own case both map to "?", so an unlisted currency
        /// still formats instead of failing.
        /// </summary>
        private string CurrencyDescription(CurrencyEnum curr)
        {
            switch (curr)
            {
                case CurrencyEnum.None: return "?";
                case CurrencyEnum.USD: return "$";
                case CurrencyEnum.EUR: return "€";
                case CurrencyEnum.GBP: return "£";
                default: return "?";
            }
        }

        /// <summary>
        /// Return current multipliers setup (dependent of current player date)
        /// </summary>
        public TournamentMultipliersSetup CurrentTournamentMultipliersSetup()
        {
            // Returns null when MultipliersSetups is null; otherwise it picks the setup with the
            // largest FirstTournNumber, using MoreLinq's MaxBy.
            return MultipliersSetups?.MaxBy( x => x.FirstTournNumber );
        }
    }

    #endregion
}
