/*
 * Builds tournament view models from a parsed hand file and checks what the player app derives
 * from them: totals, verification mode, the tamper report, HyperEV and jackpot EV. PokerStarsHands
 * parses the hands against a fresh database, wraps each one in a HandDetailViewModel and runs
 * CalculateCore. The tests pass that list to TournamentDetailViewModel.Create. Every test that
 * calls Create first sets the static DefaultCalculator and ContractCalculator on
 * SettingsViewModel. Where no description should be known, those calculators get empty lists. One
 * test also starts the web API on a local port, signs in and sends a tournament through to the
 * database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Ex.HHImport;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using DaldaFen.AldaRex.DLL.CalroVel;
using DaldaFen.AldaRex.PlayerApp.UI;
using DaldaFen.AldaRex.PlayerApp.UI.Business;
using DaldaFen.AldaRex.PlayerApp.UI.Business.PokerMath;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using DaldaFen.AldaRex.Tests.Domain;
using DaldaFen.AldaRex.Tests.DomainEx;
using HandHistories.Objects.Hand;
using Newtonsoft.Json.Linq;
using WebApi;
using Xunit;

namespace DaldaFen.AldaRex.Tests.PlayerApp
{
    [Collection("Db")]
    public class TournamentDetailTests
    {
        /// <summary>
        /// Parses the file inside Db.Fresh and builds the view models after that scope is disposed.
        /// Each hand is calculated with the tracker value shown before the list is returned.
        /// </summary>
        private static List<HandDetailViewModel> PokerStarsHands()
        {
            List<HandHistory> parsed;
            using (Db.Fresh())
            {
                var (errors, log, sb) = (new List<System.Exception>(), new DataImportLog(), new StringBuilder());
                parsed = HandHistoryImportStrategy.Create(HandHistoryImportTests.PsHands, null).ParseHandHistory(out _, ref errors, ref log, ref sb, false, null);
            }
            var hands = parsed.Select(x => HandDetailViewModel.Create(x, true)).ToList();
            hands.ForEach(x => x.CalculateCore(PokerTrackerEnum.HoldemManager));
            return hands;
        }

        [Fact]
        public void SumsHandsIntoTournamentAndReportsTamperedValues()
        {
            // The screen name, contract and description lists are all empty, so neither calculator
            // knows this tournament.
            SettingsViewModel.DefaultCalculator = HyperEvCalculator.CreateCalculator(HyperEvCalculatorType.Default, new List<ScreenNameDTO>(), new List<PoolContractDTO>(), new List<TournamentDescriptionDTO>());
            SettingsViewModel.ContractCalculator = HyperEvCalculator.CreateCalculator(HyperEvCalculatorType.Contract, new List<ScreenNameDTO>(), new List<PoolContractDTO>(), new List<TournamentDescriptionDTO>());
            List<HandDetailViewModel> hands = PokerStarsHands();

            TournamentDetailViewModel tourn = TournamentDetailViewModel.Create(hands, ImportDataSource.Client, ImportDataSource.None, true);

            // The number, screen name, four hands and 500-chip stack come from the parsed hands.
            // The chip totals are the sums over the hands.
            Assert.Equal(3456789012, tourn.Number);
            Assert.Equal("Hero", tourn.ScreenName);
            Assert.Equal(4, tourn.HandsCount);
            Assert.Equal(500, tourn.StartingStackSize);
            Assert.Equal(hands.Sum(x => x.ChipNetWon), tourn.Summary.ChipNetWon);
            Assert.Equal(hands.Sum(x => x.ChipEvSchool), tourn.Summary.ChipEvWon);
            Assert.True(tourn.IsComplete);
            // No description of this tournament is known, so no HyperEV.
            Assert.Null(tourn.Summary.HyperEvWon);
            // The missing HyperEV comes with IsCalcError, and a tournament nobody has touched
            // builds no hack message.
            Assert.True(tourn.IsCalcError);
            Assert.Null(tourn.BuildHackMessage());
            // Hands and audit both from the room: mode 6, verified High.
            TournamentDetailViewModel verified = TournamentDetailViewModel.Create(PokerStarsHands().Take(2).ToList(), ImportDataSource.PokerRoom, ImportDataSource.PokerRoom, true);
            Assert.Equal((6, VerificationEnum.High), (verified.Summary.AlgorithmMode, verified.HHCalcVerification));

            // A value written past the view model, as memory editing would.
            typeof(HandDetailViewModel).GetField("<ChipNetWon>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(hands[1], 9999m);
            tourn.SetOutsideHackData("editor");
            // The report is JSON. It names the outside source, lists the changed hand by id and
            // property, and leaves TournamentHackData null because no tournament-level value was
            // changed.
            JObject message = JObject.Parse(tourn.BuildHackMessage());

            Assert.Equal("editor", (string)message["OutsideHackData"]);
            Assert.Equal(hands[1].HandId, (long)message["HandHacksData"][0]["HandId"]);
            Assert.Equal("ChipNetWon", (string)message["HandHacksData"][0]["HandHacks"][0]["PropertyName"]);
            Assert.Equal(JTokenType.Null, message["TournamentHackData"].Type);
        }

        [Fact]
        public void VerifiedTournamentReachesTheServerWithItsChecksumReport()
        {
            SettingsViewModel.DefaultCalculator = HyperEvCalculator.CreateCalculator(HyperEvCalculatorType.Default, new List<ScreenNameDTO>(), new List<PoolContractDTO>(), new List<TournamentDescriptionDTO>());
            SettingsViewModel.ContractCalculator = HyperEvCalculator.CreateCalculator(HyperEvCalculatorType.Contract, new List<ScreenNameDTO>(), new List<PoolContractDTO>(), new List<TournamentDescriptionDTO>());
            // The tournament is built and given its outside hack data before the database is reset
            // and the hero is made active.
            TournamentDetailViewModel tourn = TournamentDetailViewModel.Create(PokerStarsHands(), ImportDataSource.Client, ImportDataSource.None, true);
            tourn.SetOutsideHackData("editor");
            using (var uow = Db.Fresh())
            {
                Crm.Hero(uow, "Hero").IsActive = true;
                uow.Complete();
                // Port 0 lets the server choose a free port, and the URL it actually listens on is
                // then put into the app settings. The API user's name and password match the
                // sign-in below.
                var api = WebApiServer.Start("--urls=http://127.0.0.1:0", "--ApiUser:Username=hero", "--ApiUser:Password=pw");
                try
                {
                    AppSettings.Instance.ApiUrl = api.Urls.First();
                    PlayerProfile.Instance.Login("hero", "pw");

                    PlayerProfile.Instance.SendTournaments(new List<TournamentDetailViewModel> { tourn });

                    // Exactly one tournament is stored. It is flagged Hacked, and its HackData
                    // keeps the report's OutsideHackData.
                    Tournament saved = Assert.Single(new UnitOfWork(new SchoolDBContext()).Tournaments.GetAll());
                    Assert.Equal(3456789012, saved.Number);
                    Assert.True(saved.Hacked);
                    Assert.Equal("editor", (string)JObject.Parse(saved.HackData)["OutsideHackData"]);
                }
                finally
                {
                    // The server is stopped in finally so it does not outlive a failed assertion.
                    api.StopAsync().Wait();
                }
            }
        }

        /// <summary>A won x2 Winamax Expresso of Hero: +250 chips of 500.</summary>
        private class Expresso : TournamentBase
        {
            /// <summary>
            /// A buy-in of 9.3 plus 0.7 rake makes 10 EUR. This matches the jackpot test's
            /// BuyinTotalValue of 10 and BuyinRake of 0.7.
            /// </summary>
            public Expresso()
            {
                (Number, ScreenName, StartingStackSize, TournamentFlag, FirstHandDateTime) = (100, "Hero", 500, TournamentFlagEnum.SpinAndGo, new DateTime(2024, 3, 2));
                Buyin = HandHistories.Objects.GameDescription.Buyin.FromBuyinRake(9.3m, 0.7m, HandHistories.Objects.GameDescription.Currency.EURO);
                (Summary.ChipEvWon, Summary.ChipNetWon, MoneyNetWon, Multiplier) = (250m, 1000m, 10m, 2);
            }
        }

        /// <summary>
        /// The description has one setup with a rare jackpot row (800/100/100 buy-ins, frequency 1)
        /// and a common x2 row (frequency 99). The stake has no participation setups, so the
        /// generic participation list is what applies.
        /// </summary>
        [Fact]
        public void ContractJackpotOfAReservationWithoutSetupsUsesTheGenericOnes()
        {
            TournamentDescriptionDTO expresso = new TournamentDescriptionDTO
            {
                TableSize = 3, StartingStackSize = 500, PokerRoom = PokerRoomEnum.Winamax, Flags = TournamentFlagEnum.SpinAndGo, BuyinTotalValue = 10, BuyinCurrency = CurrencyEnum.EUR,
                MultipliersSetups = new List<TournamentMultipliersSetupDTO>
                {
                    new TournamentMultipliersSetupDTO
                    {
                        BuyinRake = 0.7m, FirstTournNumber = 1,
                        Items = new List<TournamentMultipliersItemDTO> { new TournamentMultipliersItemDTO { FirstPlaceBuyinsCount = 800, SecondPlaceBuyinsCount = 100, ThirdPlaceBuyinsCount = 100, Frequency = 1 },
                            new TournamentMultipliersItemDTO { FirstPlaceBuyinsCount = 2, Frequency = 99 } },
                        DefaultParticipationList = new MultipliersParticipationListDTO { Items = new List<decimal> { 0.5m, 1 } }
                    }
                }
            };
            ScreenNameDTO hero = new ScreenNameDTO { Name = "Hero", PokerRoom = PokerRoomEnum.Winamax, IsActive = true };
            PoolContractDTO contract = new PoolContractDTO
            {
                Pool = new PoolPeriodDTO { Settings = new PoolPeriodSettingsDTO { ProfitRule = ProfitRuleEnum.Jackpot } },
                Tournaments = new List<ContractTournDescriptionDTO> { new ContractTournDescriptionDTO { Description = expresso, ScreenName = hero, Involvement = 1,
                    BeginDate = new DateTime(2024, 3, 1), EndDate = new DateTime(2024, 4, 1), ParticipationSetups = new List<TournamentParticipationSetupDTO>() } }
            };
            HyperEvCalculator calculator = HyperEvCalculator.CreateCalculator(HyperEvCalculatorType.Contract, new List<ScreenNameDTO> { hero }, new List<PoolContractDTO> { contract }, new List<TournamentDescriptionDTO> { expresso });

            // The COM reservation gives the generic jackpot EV. The FR reservation is expected to
            // give the same EV, and a jackpot net of 0 for this x2 win.
            decimal? generic = calculator.CalculateJackpotEvWon(new Expresso(), PokerRoomEnum.Winamax, PokerRoomReservationEnum.COM);
            Assert.NotNull(generic);
            Assert.True(calculator.CanCalculateJackpotEvWon(new Expresso(), PokerRoomEnum.Winamax, PokerRoomReservationEnum.FR));
            Assert.Equal((generic, 0m), (calculator.CalculateJackpotEvWon(new Expresso(), PokerRoomEnum.Winamax, PokerRoomReservationEnum.FR), calculator.CalculateJackpotNetWon(new Expresso(), PokerRoomEnum.Winamax, PokerRoomReservationEnum.FR)));
        }

        [Fact]
        public void HyperEvOfTournamentFollowsItsMultiplierTable()
        {
            // $5 PokerStars spin, 500 chips, 3-max: the winner always takes 4 buy-ins.
            TournamentDescriptionDTO spin = new TournamentDescriptionDTO
            {
                Name = "Spin 5", TableSize = 3, IsActive = true, StartingStackSize = 500, PokerRoom = PokerRoomEnum.PokerStars,
                Flags = TournamentFlagEnum.SpinAndGo, BuyinTotalValue = 5, BuyinCurrency = CurrencyEnum.USD,
                MultipliersSetups = new List<TournamentMultipliersSetupDTO>
                {
                    new TournamentMultipliersSetupDTO
                    {
                        BuyinRake = 0.20m, FirstTournNumber = 1,
                        Items = new List<TournamentMultipliersItemDTO> { new TournamentMultipliersItemDTO { FirstPlaceBuyinsCount = 4, Frequency = 1 } },
                        DefaultParticipationList = new MultipliersParticipationListDTO { Items = new List<decimal> { 1 } }
                    }
                }
            };
            List<ScreenNameDTO> screenNames = new List<ScreenNameDTO> { new ScreenNameDTO { Name = "Hero", PokerRoom = PokerRoomEnum.PokerStars, IsActive = true } };
            // Both calculators know the spin and the hero, but there is no pool contract.
            SettingsViewModel.DefaultCalculator = HyperEvCalculator.CreateCalculator(HyperEvCalculatorType.Default, screenNames, new List<PoolContractDTO>(), new List<TournamentDescriptionDTO> { spin });
            SettingsViewModel.ContractCalculator = HyperEvCalculator.CreateCalculator(HyperEvCalculatorType.Contract, screenNames, new List<PoolContractDTO>(), new List<TournamentDescriptionDTO> { spin });

            TournamentDetailViewModel tourn = TournamentDetailViewModel.Create(PokerStarsHands(), ImportDataSource.Client, ImportDataSource.None, false);

            // The chip share of the table times the 4 buy-ins paid, less the buy-in.
            decimal chipEv = tourn.Summary.ChipEvWon.Value;
            // With a chipEv of 250, the hero holds 750 of the table's 1500 chips. That gives 0.5 ×
            // 4 × 5 = 10, less the buy-in of 5, for 5. Both sides are rounded to six places so
            // that leftovers from decimal division do not break the match.
            Assert.Equal(Math.Round((500 + chipEv) / 1500 * 4 * 5 - 5, 6), Math.Round(tourn.Summary.HyperEvWon.Value, 6));
            // Buyins equals the description's total buy-in of 5.
            Assert.Equal(5, tourn.Summary.Buyins);
            // No pool contract: no contract EV.
            Assert.Null(tourn.Summary.CustomEV);
        }
    }
}
