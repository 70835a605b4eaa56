/*
 * Registers the AutoMapper conversions between the server's tournament DTOs and the app's
 * tournament models and view models, in both directions, plus one audit entity-to-DTO map.
 * AutoMapper runs the constructor while building its configuration, and each CreateMap defines one
 * direction only. Nested members such as Summary, AllCalcSummary and ReliableCalcSummary are
 * converted through the other maps registered here, so the tournament maps depend on the summary
 * and calc-summary maps. Missing nullable EV and chip figures become 0, and a missing IsComplete
 * becomes true.
 */
using AutoMapper;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Ex.Security;
using DaldaFen.AldaRex.DLL.Audit;
using DaldaFen.AldaRex.PlayerApp.UI.Business.Extensions;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using HandHistories.Objects.GameDescription;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.AutoMap
{
    /// <summary>
    /// AutoMapper config 用来管理实体间的转换关系
    /// </summary>
    public class MapperProfile : Profile
    {
        public MapperProfile()
        {
            #region Server To Mobile

            // DaldaFen.AldaRex.CRM.Domain.Ex.DTOs.TournamentDTO

            CreateMap<TournamentDTO, TournamentBase>()
                .ForMember(dest => dest.PokerRoom, opt => opt.ResolveUsing(src => src.ScreenName.PokerRoom.ToParserSiteName()))
                .ForMember(dest => dest.Buyin, opt => opt.ResolveUsing(src =>
                {
                    // The domain currency is first turned into the parser library's Currency,
                    // because Buyin.FromBuyinRake takes the parser type together with the
                    // prize-pool and rake amounts.
                    Currency currency = src.Buyin.Currency.ToParserCurrency();
                    return Buyin.FromBuyinRake(src.Buyin.PrizePoolValue, src.Buyin.RakeValue, currency);
                }))
                .ForMember(dest => dest.ScreenName, opt => opt.MapFrom(src => src.ScreenName.Name))
                .ForMember(dest => dest.TournamentFlag, opt => opt.MapFrom(src => src.Flags))
                .ForMember(dest => dest.TableSpeed, opt => opt.MapFrom(src => src.Speed))
                .ForMember(dest => dest.StartingStackSize, opt => opt.MapFrom(src => src.StartingStackSize))
                .ForMember(dest => dest.FirstHandDateTime, opt => opt.MapFrom(src => src.DateTimeRegister))
                .ForMember(dest => dest.LastHandDateTime, opt => opt.MapFrom(src => src.DateTimeComplete))
                .ForMember(dest => dest.IsReliable, opt => opt.MapFrom(src => src.IsReliable))
                .ForMember(dest => dest.HandsCount, opt => opt.MapFrom(src => src.Summary.Hands))
                .ForMember(dest => dest.LastHandNumber, opt => opt.MapFrom(src => src.LastHandNumber))
                .ForMember(dest => dest.IsComplete, opt => opt.MapFrom(src => src.IsComplete ?? true))
                .ForMember(dest => dest.AuditVer, opt => opt.MapFrom(src => src.AuditHistoryVerification))
                .ForMember(dest => dest.HandHistoryVer, opt => opt.MapFrom(src => src.HandHistoryVerification))
                .ForMember(dest => dest.HHCalcVerification, opt => opt.MapFrom(src => src.HHCalcVerification))
                .ForMember(dest => dest.Summary, opt => opt.MapFrom(src => src.Summary))
                .ForMember(dest => dest.CustomNetWon, opt => opt.ResolveUsing(src => src.Summary.MoneyNetWonCustom))
                .ForMember(dest => dest.MoneyNetWon, opt => opt.ResolveUsing(src =>
                {
                    // The app shows winnings net of the entry fee. For example, a server net won
                    // of 30 with a prize pool of 9.5 and a rake of 0.5 gives a fee of 10, so the
                    // result is 20. If MoneyNetWon is null, the lifted decimal subtraction yields
                    // null. Summary and Buyin are dereferenced directly, so both must be set.
                    decimal? w = src.Summary.MoneyNetWon;
                    decimal fee = src.Buyin.PrizePoolValue + src.Buyin.RakeValue;
                    return w - fee;
                }))
            ;

            // ChipNetWon is built from its two parts, and a null part counts as 0. For example, a
            // no-showdown value of -120 and a showdown value of 300 give 180. HyperEvWonCustom
            // arrives as CustomEV.
            CreateMap<TournSummaryDTO, TournamentSummary>()
                .ForMember(dest => dest.ChipEvWon, opt => opt.ResolveUsing(src => src.ChipEvWon ?? 0))
                .ForMember(dest => dest.HyperEvWon, opt => opt.ResolveUsing(src => src.HyperEvWon ?? 0))
                .ForMember(dest => dest.HyperEvWonWithTopJack, opt => opt.ResolveUsing(src => src.HyperEvWonWithTopJack ?? 0))
                .ForMember(dest => dest.ChipNetWon, opt => opt.ResolveUsing(src => (src.ChipNetWonNoShowdown ?? 0) + (src.ChipNetWonShowdown ?? 0)))
                .ForMember(dest => dest.ChipNetWonNoShowdown, opt => opt.ResolveUsing(src => src.ChipNetWonNoShowdown ?? 0))
                .ForMember(dest => dest.ChipNetWonShowdown, opt => opt.ResolveUsing(src => src.ChipNetWonShowdown ?? 0))
                .ForMember(dest => dest.CustomEV, opt => opt.MapFrom(src => src.HyperEvWonCustom))
                .ForMember(dest => dest.AllCalcSummary, opt => opt.MapFrom(src => src.AllCalcSummary))
                .ForMember(dest => dest.ReliableCalcSummary, opt => opt.MapFrom(src => src.ReliableCalcSummary))
                .ForMember(dest => dest.Buyins, opt => opt.ResolveUsing(src => src.Buyins));

            // No member rules are given, so only members whose names match on both types are
            // copied.
            CreateMap<TournamentCalcSummaryDTO, TournCalcSummary>();

            #endregion Server To Mobile

            #region Mobile To Server

            // Reverse of the calc-summary map, used when a summary is mapped back through the
            // reverse summary map below.
            CreateMap<TournCalcSummary, TournamentCalcSummaryDTO>();

            // Reverse of the summary map. Only the two chip parts are mapped explicitly, not the
            // ChipNetWon total. Nulls are turned into 0 again, so a round trip does not keep a
            // null.
            CreateMap<TournamentSummary, TournSummaryDTO>()
                .ForMember(dest => dest.ChipEvWon, opt => opt.ResolveUsing(src => src.ChipEvWon ?? 0))
                .ForMember(dest => dest.HyperEvWon, opt => opt.ResolveUsing(src => src.HyperEvWon ?? 0))
                .ForMember(dest => dest.ChipNetWonNoShowdown, opt => opt.ResolveUsing(src => src.ChipNetWonNoShowdown ?? 0))
                .ForMember(dest => dest.ChipNetWonShowdown, opt => opt.ResolveUsing(src => src.ChipNetWonShowdown ?? 0))
                .ForMember(dest => dest.HyperEvWonCustom, opt => opt.MapFrom(src => src.CustomEV))
                .ForMember(dest => dest.AllCalcSummary, opt => opt.MapFrom(src => src.AllCalcSummary))
                .ForMember(dest => dest.ReliableCalcSummary, opt => opt.MapFrom(src => src.ReliableCalcSummary))
                .ForMember(dest => dest.HyperEvWonWithTopJack, opt => opt.ResolveUsing(src => src.HyperEvWonWithTopJack ?? 0))
                .ForMember(dest => dest.Buyins, opt => opt.ResolveUsing(src => src.Buyins));

            #endregion Mobile To Server

            #region  Entity To DTO

            // Copies the audit record entity to its DTO by matching member names.
            CreateMap<AuditRecordMap, AuditRecordMapDTO>();

            #endregion Entity To DTO

            #region Client To Server

            // Builds the TournamentDTO that the client sends from the detail view model. BeforeMap
            // runs before the member rules, and the three AfterMap steps run after Summary has
            // been mapped. Those steps overwrite MoneyNetWon, MoneyNetWonCustom and Hands in
            // dest.Summary, so these three values come from the view model and not from its
            // Summary. MoneyNetWon is taken from MoneyNetWonService, so the fee subtracted on the
            // inbound map is not added back here. HData holds the result of
            // EncryptionHelper.Encrypt applied to BuildHackMessage, called with null as its second
            // argument.
            CreateMap<TournamentDetailViewModel, TournamentDTO>()
                .BeforeMap((s, d) =>
                {
                    d.TableSize = s.TableSize;
                    // Type, PokerLimit and PokerGame are constants and are not read from the
                    // source. Every tournament sent through this map is marked as STT, no-limit,
                    // hold'em.
                    d.Type = TournamentTypeEnum.STT;
                    d.Speed = s.TableSpeed;
                    d.Flags = s.TournamentFlag;
                    d.PokerLimit = PokerLimitEnum.NoLimit;
                    d.PokerGame = PokerGameEnum.Holdem;
                    d.Multiplier = s.Multiplier;
                    d.IsReliable = s.IsReliable;
                    d.LastHandNumber = s.LastHandNumber;
                    d.IsComplete = s.IsComplete;
                    // The Buyin rule later builds the BuyinDTO from the view model's Rake and
                    // PrizePoolValue and converts the currency back to the domain type. The
                    // register and complete times come from the first and last hand times.
                    d.StartingStackSize = s.StartingStackSize;
                })
                .ForMember(dest => dest.HData, opt => opt.ResolveUsing(src => EncryptionHelper.Encrypt(src.BuildHackMessage(), null)))
                .ForMember(dest => dest.ScreenName, opt =>
                    opt.ResolveUsing(src => new ScreenNameDTO { Name = src.ScreenName, PokerRoom = src.PokerRoom.ToDomainPokerRoom() }))
                .ForMember(dest => dest.AuditHistoryVerification, opt => opt.MapFrom(src => src.AuditVer))
                .ForMember(dest => dest.HandHistoryVerification, opt => opt.MapFrom(src => src.HandHistoryVer))
                .ForMember(dest => dest.HHCalcVerification, opt => opt.MapFrom(src => src.HHCalcVerification))
                .ForMember(dest => dest.Summary, opt => opt.MapFrom(src => src.Summary))
                .AfterMap((src, dest) => dest.Summary.MoneyNetWon = src.MoneyNetWonService)
                .AfterMap((src, dest) => dest.Summary.MoneyNetWonCustom = src.CustomNetWon)
                .AfterMap((src, dest) => dest.Summary.Hands = src.HandsCount)
                .ForMember(dest => dest.Buyin, opt => opt.ResolveUsing(src => new BuyinDTO
                {
                    RakeValue = src.Buyin.Rake,
                    PrizePoolValue = src.Buyin.PrizePoolValue,
                    Currency = src.Buyin.Currency.ToDomainCurrency()
                }))
                .ForMember(dest => dest.DateTimeRegister, opt => opt.MapFrom(src => src.FirstHandDateTime))
                .ForMember(dest => dest.DateTimeComplete, opt => opt.MapFrom(src => src.LastHandDateTime))
                ;

            #endregion Client To Server
        }
    }
}
