/*
 * Declares the AutoMapper rules that convert CRM domain entities to DTOs and back, audit records
 * to audit models and back, new balance CSV records to the older audit record, and PokerCraft
 * tournaments to the older session record. Most maps are convention-only and pair members that
 * have equal names. The explicit rules flatten nested result objects into flat DTO fields, rename
 * identifiers or derive values. The PokerCraft map copies a prize summary or extracted-prize list
 * only when it holds exactly one entry, so a list of two entries leaves the four matching fields
 * null. All rules are registered in one constructor and take effect once the profile is added to a
 * mapper configuration.
 */
using AutoMapper;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Ex.Security;
using DaldaFen.AldaRex.DLL.Audit;
using DaldaFen.AldaRex.DLL.GGPokerok;
using DaldaFen.AldaRex.DLL.GGPokerok.Audit;
using DaldaFen.AldaRex.DLL.GGPokerok.AuditCsv;
using DaldaFen.AldaRex.DLL.GGPokerok.PokerCraft.Models;

namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
    /// <summary>
    /// Holds no state of its own; AutoMapper reads the maps that the constructor registers when the
    /// profile is added to a configuration.
    /// </summary>
    public class ServiceMapperProfile : Profile
    {
        /// <summary>
        /// Each CreateMap call registers one direction only, so a reverse conversion needs its own
        /// call, as the DTO-to-entity section below shows.
        /// </summary>
        public ServiceMapperProfile()
        {
			// CRM.Domain entities to DTO
			CreateMap<ScreenName, ScreenNameDTO>();
			// Convention maps: each destination member takes the source member of the same name,
			// with no custom rules.
			CreateMap<Tournament, TournamentDTO>();
            CreateMap<TournamentBuyin, BuyinDTO>();
            CreateMap<TournamentSummary, TournSummaryDTO>();
			CreateMap<TournamentCalcSummary, TournamentCalcSummaryDTO>();

			// These log entities also have reverse maps further down, so renaming a member affects
			// both directions.
			CreateMap<HyperTrackerLog, LogDTO>();
			CreateMap<HyperTrackerStreamLog, StreamLogDTO>();

            // The description and multiplier maps are one-way, because no DTO-to-entity map is
            // registered for them in this profile.
            CreateMap<TournamentDescription, TournamentDescriptionDTO>();
			CreateMap<TournamentMultipliersSetup, TournamentMultipliersSetupDTO>();
			CreateMap<TournamentMultipliersItem, TournamentMultipliersItemDTO>();

			CreateMap<ContractTournDescription, ContractTournDescriptionDTO>();

            // Flattens the nested ReliableResults object: the five listed DTO fields come from it,
            // while the other DTO members still match by name on PoolContractResults itself.
            CreateMap<PoolContractResults, ContractTournDescDetailsDTO>()
                .ForMember(dest => dest.GamesCount, opt => opt.MapFrom(src => src.ReliableResults.GamesCount))
                .ForMember(dest => dest.ChipEvWon, opt => opt.MapFrom(src => src.ReliableResults.ChipEvWon))
                .ForMember(dest => dest.EvDealHyperEvWonCustom, opt => opt.MapFrom(src => src.ReliableResults.EvDealHyperEvWonCustom))
                .ForMember(dest => dest.EvDealMoneyNetWonCustom, opt => opt.MapFrom(src => src.ReliableResults.EvDealMoneyNetWonCustom))
                .ForMember(dest => dest.Buyins, opt => opt.MapFrom(src => src.ReliableResults.Buyins));

			CreateMap<MultiplierParticipationList, MultipliersParticipationListDTO>();
			CreateMap<TournamentParticipationSetup, TournamentParticipationSetupDTO>();

			CreateMap<PokerPoolContract, PoolContractDTO>();

			CreateMap<PoolPeriod, PoolPeriodDTO>();

            // Spreads two nested result sets over one flat DTO. Coefficient, Winnings, EV, Profit,
            // Buyin, Swing, AvarageBuyin and NextMonthFund come from AllResults, and the
            // Reliable-prefixed fields come from ReliableResults, so EV and ReliableEV can hold
            // different values. GoogleSheetId is ignored and keeps whatever the destination
            // already has.
            CreateMap<PoolPeriodResult, PoolPeriodResultDTO>()
                .ForMember(dest => dest.Coefficient, opt => opt.MapFrom(src => src.AllResults.Coefficient))
                .ForMember(dest => dest.CfcCalculationDate, opt => opt.MapFrom(src => src.CfcCalculationDate))
                .ForMember(dest => dest.EvWinnings, opt => opt.MapFrom(src => src.AllResults.EvWinnings))
                .ForMember(dest => dest.Winnings, opt => opt.MapFrom(src => src.AllResults.Winnings))
                .ForMember(dest => dest.EV, opt => opt.MapFrom(src => src.AllResults.EV))
                .ForMember(dest => dest.Profit, opt => opt.MapFrom(src => src.AllResults.Profit))
                .ForMember(dest => dest.Buyin, opt => opt.MapFrom(src => src.AllResults.Buyin))
                .ForMember(dest => dest.ReliableEV, opt => opt.MapFrom(src => src.ReliableResults.EV))
                .ForMember(dest => dest.ReliableProfit, opt => opt.MapFrom(src => src.ReliableResults.Profit))
                .ForMember(dest => dest.ReliableBuyin, opt => opt.MapFrom(src => src.ReliableResults.Buyin))
                .ForMember(dest => dest.ReliableEvWinnings, opt => opt.MapFrom(src => src.ReliableResults.EvWinnings))
                .ForMember(dest => dest.Swing, opt => opt.MapFrom(src => src.AllResults.Swing))
                .ForMember(dest => dest.AvarageBuyin, opt => opt.MapFrom(src => src.AllResults.AvarageBuyin))
                .ForMember(dest => dest.PlayersCount, opt => opt.MapFrom(src => src.PlayersCount))
                .ForMember(dest => dest.NextMonthFund, opt => opt.MapFrom(src => src.AllResults.NextMonthFund))
                .ForMember(dest => dest.GoogleSheetId, opt => opt.Ignore());

            // Convention-only, and one-way like the other pool maps in this profile.
            CreateMap<PoolPeriodSettings, PoolPeriodSettingsDTO>();

            // DTO to CRM.Domain entities
            CreateMap<ScreenNameDTO, ScreenName>();

			// ScreenName is ignored, so it stays at the destination's default or existing value
			// and is never taken from the DTO. Hacked is null when HData is null and true
			// otherwise, never false. HackData holds the result of EncryptionHelper.Decrypt
			// applied to HData with a null second argument.
			CreateMap<TournamentDTO, Tournament>()
				.ForMember(m => m.ScreenName, opt => opt.Ignore())
                .ForMember(m => m.Hacked, opt => opt.MapFrom(src => src.HData == null ? (bool?)null : true))
                .ForMember(m => m.HackData, opt => opt.MapFrom(src => EncryptionHelper.Decrypt(src.HData, null)));

			// Reverse of the buyin, summary and calc-summary maps above, matched by member name
			// alone.
			CreateMap<BuyinDTO, TournamentBuyin>();
            CreateMap<TournSummaryDTO, TournamentSummary>();
			CreateMap<TournamentCalcSummaryDTO, TournamentCalcSummary>();

			CreateMap<LogDTO, HyperTrackerLog>();
			CreateMap<StreamLogDTO, HyperTrackerStreamLog>();

			// Audit classes mappings
			CreateMap<AuditRecordMapDTO, AuditRecordMap>();
			// The record's AuditId becomes the model's Id, and every other member is matched by
			// name.
			CreateMap<GGPokerokAuditRecord, AuditItemModel>()
				.ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.AuditId));
			// Mirror of the previous map, turning Id back into AuditId, so an identifier survives
			// a round trip between record and model.
			CreateMap<AuditItemModel, GGPokerokAuditRecord>()
				.ForMember(dest => dest.AuditId, opt => opt.MapFrom(src => src.Id));

            // New to old CSV mapping
            CreateMap<GGPokerokBalanceRecord, GGPokerokAuditRecord>();
            // Paired with the map above it, so balance and audit records convert in both
            // directions by member name alone; a member present on only one side is not copied.
            CreateMap<GGPokerokAuditRecord, GGPokerokBalanceRecord>();

            // New PokerCraft to to old session record mapping
            CreateMap<PokerCraftTournament, GGPokerokSessionRecord>()
                .ForMember(dest => dest.TourneyBuyIn_Type, opt => opt.MapFrom(src => src.TourneyBuyIn.Type))
                .ForMember(dest => dest.TourneyBuyIn_BuyIn, opt => opt.MapFrom(src => src.TourneyBuyIn.BuyIn))
                .ForMember(dest => dest.TourneyBuyIn_Bounty, opt => opt.MapFrom(src => src.TourneyBuyIn.Bounty))
                .ForMember(dest => dest.TourneyBuyIn_BountyJackpotFee, opt => opt.MapFrom(src => src.TourneyBuyIn.BountyJackpotFee))
                // TotalPrize multi item summary not supported in old format, so we only map a single item summary
                .ForMember(dest => dest.TourneyTotalPrize_Type, opt => opt.MapFrom(src => src.TourneyTotalPrize.Type))
                .ForMember(dest => dest.TourneyTotalPrize_Currency, opt => opt.MapFrom(src => src.TourneyTotalPrize.Currency))
                .ForMember(dest => dest.TourneyTotalPrize_Prize, opt => opt.MapFrom(src => src.TourneyTotalPrize.Prize))
                .ForMember(dest => dest.TourneyTotalPrize_ItemPrize, opt => opt.MapFrom(src => src.TourneyTotalPrize.ItemPrize))
                .ForMember(dest => dest.TourneyTotalPrize_ItemCount, opt => opt.MapFrom(src => src.TourneyTotalPrize.ItemCount))
                .ForMember(dest => dest.TourneyTotalPrize_ItemRemainPrize, opt => opt.MapFrom(src => src.TourneyTotalPrize.ItemRemainPrize))
                .ForMember(dest => dest.TourneyTotalPrize_AdditionalPrize, opt => opt.MapFrom(src => src.TourneyTotalPrize.AdditionalPrize))
                // TourneyPrizeSummary
                .ForMember(dest => dest.TourneyPrizeSummary_Kind, opt => opt.MapFrom(src => src.TourneyPrizeSummary.Count == 1 ? src.TourneyPrizeSummary[0].Kind : null))
                .ForMember(dest => dest.TourneyPrizeSummary_Type, opt => opt.MapFrom(src => src.TourneyPrizeSummary.Count == 1 ? src.TourneyPrizeSummary[0].Type : null))
                .ForMember(dest => dest.TourneyPrizeSummary_Amount, opt => opt.MapFrom(src => src.TourneyPrizeSummary.Count == 1 ? (decimal?)src.TourneyPrizeSummary[0].Amount : null))
                .ForMember(dest => dest.TourneyPrizeSummary_Currency, opt => opt.MapFrom(src => src.TourneyPrizeSummary.Count == 1 ? src.TourneyPrizeSummary[0].Currency : null))
                // TourneyPrize extracted
                .ForMember(dest => dest.TourneyPrizeExtracted_Kind, opt => opt.MapFrom(src => src.TourneyPrizeExtracted.Count == 1 ? src.TourneyPrizeExtracted[0].Kind : null))
                .ForMember(dest => dest.TourneyPrizeExtracted_Type, opt => opt.MapFrom(src => src.TourneyPrizeExtracted.Count == 1 ? src.TourneyPrizeExtracted[0].Type : null))
                .ForMember(dest => dest.TourneyPrizeExtracted_Amount, opt => opt.MapFrom(src => src.TourneyPrizeExtracted.Count == 1 ? (decimal?)src.TourneyPrizeExtracted[0].Amount : null))
                .ForMember(dest => dest.TourneyPrizeExtracted_Currency, opt => opt.MapFrom(src => src.TourneyPrizeExtracted.Count == 1 ? src.TourneyPrizeExtracted[0].Currency : null))
                // Exchange rate
                .ForMember(dest => dest.ExchangeRateInfo_Common, opt => opt.MapFrom(src => src.ExchangeRateInfo != null ? (decimal?)src.ExchangeRateInfo.Common : null));
        }
	}
}
