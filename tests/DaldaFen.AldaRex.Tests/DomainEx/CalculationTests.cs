/*
 * Tests for the Spin & Go calculators, helpers and validators. The tests share fixtures from Crm
 * and a database from Crm.Fresh. Most tests stake the hero on a description, call Complete, and
 * only then build the Default and Contract calculators for that player. Each figure is then
 * checked either through the calculators' Try methods directly or through
 * TournamentHelper.UpdateTournData, which writes them into the tournament summary. The iPoker
 * split and description lookup tests need no database and build descriptions, DTOs and hand
 * histories in memory.
 */
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Ex.Helpers;
using DaldaFen.AldaRex.CRM.Domain.Ex.IPoker;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using HandHistories.Objects.GameDescription;
using HandHistories.Objects.Hand;
using Xunit;
using HhPlayer = HandHistories.Objects.Players.Player;

namespace DaldaFen.AldaRex.Tests.DomainEx
{
    /// <summary>
    /// xUnit does not run tests of the same collection in parallel, so these tests never touch the
    /// "Db" database at the same time as other tests in that collection.
    /// </summary>
    [Collection("Db")]
    public class CalculationTests
    {
        /// <summary>Hero's x2 Spin &amp; Go stake (x2 taken at half) in the March pool; returns both calculators.</summary>
        private static (ScreenName hero, HyperEvCalculator standard, HyperEvCalculator contract) Calculators(UnitOfWork uow)
        {
            // The description's only setup has rake 0.7, so the 9.30 + 0.70 buy-ins made by
            // Crm.Spin match it.
            var description = Crm.SpinDescription();
            var hero = Crm.Hero(uow);
            var pool = Crm.Pool(uow);
            Crm.Stake(uow, pool, hero, description, part01: 0.5m);
            // Saving comes before both calculators are created; the contract one is also given the
            // pool's id, which the default one is not.
            uow.Complete();
            return (hero, HyperEvCalculator.CreateCalculator(HyperEvCalculatorType.Default, hero.PlayerId),
                HyperEvCalculator.CreateCalculator(HyperEvCalculatorType.Contract, hero.PlayerId, pool.Id));
        }

        /// <summary>
        /// Asserts that the calculation succeeds, so a test fails here rather than comparing an
        /// unset result; COM is the reservation unless a test passes another.
        /// </summary>
        private static decimal Try(TryCalc calc, Tournament t, PokerRoomReservationEnum reservation = PokerRoomReservationEnum.COM)
        {
            Assert.True(calc(t, PokerRoomEnum.PokerStars, reservation, out var result));
            return result;
        }

        /// <summary>
        /// Matches the signature of every TryCalculate* method used below, so they can be passed to
        /// Try as method groups.
        /// </summary>
        private delegate bool TryCalc(Tournament t, PokerRoomEnum room, PokerRoomReservationEnum reservation, out decimal result);

        [Fact]
        public void HyperEvCalculatorsValueAWonSpinByDefaultAndContractParticipation()
        {
            using (var uow = Crm.Fresh())
            {
                var (hero, standard, contract) = Calculators(uow);
                Assert.IsType<StandardHyperEvCalculator>(standard);
                Assert.IsType<ContractHyperEvCalculator>(contract);
                // Money net 20, chip net 1000 (500 showdown, 500 no-showdown) and chip EV 250 on
                // the $10 buy-in, registered inside the stake's dates.
                var won = Crm.Spin(hero, 100, 20m, 1000m, 250m);

                // chip EV +250 of 500: half the first-place TBA plus a quarter of the rest, less the buy-in.
                Assert.Equal(8.65m, Try(standard.TryCalculateHyperEvWon, won), 10);
                // With the x2 item taken at half, the contract values the same game lower than the
                // default calculator does, while the top-jack variant below keeps the default
                // figure.
                Assert.Equal(4.70m, Try(contract.TryCalculateHyperEvWon, won), 10);
                Assert.Equal(8.65m, Try(contract.TryCalculateHyperEvWonWithTopJack, won), 10);
                Assert.Equal(20m, Try(standard.TryCalculateMoneyNetWon, won));
                // The money net of 20 taken at the 0.5 participation gives 10.
                Assert.Equal(10m, Try(contract.TryCalculateMoneyNetWon, won));
                Assert.Equal(10m, Try(contract.TryCalculateBuyins, won));
                Assert.Equal(38.8m, Try(standard.TryCalculateTBA, won), 10);
                Assert.Equal(30.9m, Try(contract.TryCalculateTBA, won), 10);

                var otherRake = Crm.Spin(hero, 101, 20m, 1000m, 250m);
                // This buy-in has rake 0.5, but the stake's description only has a 0.7 setup, so
                // the contract is expected to refuse to value it.
                otherRake.Buyin = new TournamentBuyin { PrizePoolValue = 9.5m, RakeValue = 0.5m, Currency = CurrencyEnum.USD };
                Assert.False(contract.TryCalculateHyperEvWon(otherRake, PokerRoomEnum.PokerStars, PokerRoomReservationEnum.COM, out _));
            }
        }

        [Fact]
        public void ContractValuesOnlyTournamentsInsideItsDatesAndUnknownReservationsFallBackToCom()
        {
            using (var uow = Crm.Fresh())
            {
                var (hero, standard, contract) = Calculators(uow);
                // Registered a day before the stake begins: the contract reports no value, while
                // the default calculator still values the game.
                var before = Crm.Spin(hero, 100, 20m, 1000m, 250m, Crm.Day.AddDays(-1));
                Assert.False(contract.TryCalculateHyperEvWon(before, PokerRoomEnum.PokerStars, PokerRoomReservationEnum.COM, out _));
                Assert.False(contract.TryCalculateMoneyNetWon(before, PokerRoomEnum.PokerStars, PokerRoomReservationEnum.COM, out _));
                Assert.Equal(8.65m, Try(standard.TryCalculateHyperEvWon, before), 10);

                var inside = Crm.Spin(hero, 100, 20m, 1000m, 250m);
                // FR has no setups of its own, and the figures come out the same as under COM.
                Assert.Equal(4.70m, Try(contract.TryCalculateHyperEvWon, inside, PokerRoomReservationEnum.FR), 10);
                Assert.Equal(10m, Try(contract.TryCalculateMoneyNetWon, inside, PokerRoomReservationEnum.FR));
                Assert.Equal(10m, Try(standard.TryCalculateBuyins, inside, PokerRoomReservationEnum.FR));
            }
        }

        [Fact]
        public void JackpotCountsOnlyFirstPlacesOfAtLeastAHundredBuyinsInTheSetup()
        {
            using (var uow = Crm.Fresh())
            {
                var (hero, standard, contract) = Calculators(uow);
                // A net of 1200 on the $10 buy-in is 120 buy-ins, the first place of the x150
                // item. The default calculator accepts it too.
                Assert.True(contract.TryCheckJackPot(Crm.Spin(hero, 100, 1200m, 1000m, 0m), PokerRoomEnum.PokerStars, PokerRoomReservationEnum.COM));
                Assert.True(standard.TryCheckJackPot(Crm.Spin(hero, 100, 1200m, 1000m, 0m), PokerRoomEnum.PokerStars, PokerRoomReservationEnum.COM));
                // A net of 40 is 4 buy-ins, a first place under a hundred. A net of 1500 is 150
                // buy-ins, which is not a first place in any item.
                Assert.False(contract.TryCheckJackPot(Crm.Spin(hero, 100, 40m, 1000m, 0m), PokerRoomEnum.PokerStars, PokerRoomReservationEnum.COM));
                Assert.False(contract.TryCheckJackPot(Crm.Spin(hero, 100, 1500m, 1000m, 0m), PokerRoomEnum.PokerStars, PokerRoomReservationEnum.COM));
                // Jackpot EV and net figures are a Winamax contract matter.
                Assert.False(contract.CanCalculateJackpotEvWon(Crm.Spin(hero, 100, 1200m, 1000m, 0m), PokerRoomEnum.PokerStars, PokerRoomReservationEnum.COM));
                // A jackpot game still gets no jackpot figures on PokerStars from either
                // calculator.
                Assert.False(standard.CanCalculateJackpotNetWon(Crm.Spin(hero, 100, 1200m, 1000m, 0m), PokerRoomEnum.PokerStars, PokerRoomReservationEnum.COM));
            }
        }

        [Fact]
        public void WinamaxJackpotRuleSetsTheFirstMultiplierApartAsJackpotEvAndNet()
        {
            using (var uow = Crm.Fresh())
            {
                // The setups are replaced before Stake, because Stake links its participation to
                // whichever setup is first at that moment, here the x1000 item's setup.
                var description = Crm.SpinDescription(PokerRoomEnum.Winamax, CurrencyEnum.EUR);
                description.MultipliersSetups.Clear();
                description.MultipliersSetups.Add(new TournamentMultipliersSetup { BuyinRake = 0.7m, FirstTournNumber = 1,
                    Item01 = new TournamentMultipliersItem { FirstPlaceBuyinsCount = 800, SecondPlaceBuyinsCount = 100, ThirdPlaceBuyinsCount = 100, Frequency = 1 },
                    Item02 = new TournamentMultipliersItem { FirstPlaceBuyinsCount = 2, Frequency = 79 },
                    Item03 = new TournamentMultipliersItem { FirstPlaceBuyinsCount = 4, Frequency = 20 } });
                var hero = Crm.Hero(uow, "hero", PokerRoomEnum.Winamax);
                var pool = Crm.Pool(uow);
                // Switches the pool to the jackpot profit rule; the jackpot EV and net figures
                // below are expected only under this rule.
                pool.Settings.ProfitRule = ProfitRuleEnum.Jackpot;
                Crm.Stake(uow, pool, hero, description, part01: 0.5m);
                uow.Complete();
                var standard = HyperEvCalculator.CreateCalculator(HyperEvCalculatorType.Default, hero.PlayerId);
                var contract = HyperEvCalculator.CreateCalculator(HyperEvCalculatorType.Contract, hero.PlayerId, pool.Id);
                // Builds a Winamax game with the given money net and multiplier, in EUR so it
                // matches the description's currency; chip figures are the same as in the
                // PokerStars tests.
                Tournament Expresso(decimal net, double? multiplier)
                {
                    var t = Crm.Spin(hero, 100, net, 1000m, 250m);
                    t.Buyin.Currency = CurrencyEnum.EUR;
                    t.Multiplier = multiplier;
                    return t;
                }

                // Half of the x1000 share (1 in 100 games) valued at the chip EV; the x1000 leaves the TBA (2.38).
                var won = Expresso(20m, 2);
                Assert.True(contract.CanCalculateJackpotEvWon(won, PokerRoomEnum.Winamax, PokerRoomReservationEnum.COM));
                Assert.Equal(22.45m, contract.CalculateJackpotEvWon(won, PokerRoomEnum.Winamax, PokerRoomReservationEnum.COM).Value, 10);
                // A game played at x2 has no jackpot net.
                Assert.Equal(0m, contract.CalculateJackpotNetWon(won, PokerRoomEnum.Winamax, PokerRoomReservationEnum.COM));
                Assert.True(contract.TryCalculateHyperEvWon(won, PokerRoomEnum.Winamax, PokerRoomReservationEnum.COM, out var hyperEv));
                Assert.Equal(1.9m, hyperEv, 10);
                // The x1000 item is Item01, the one part01 covers, so a net of 8000 taken at half
                // gives 4000.
                Assert.Equal(4000m, contract.CalculateJackpotNetWon(Expresso(8000m, 1000), PokerRoomEnum.Winamax, PokerRoomReservationEnum.COM));

                // Writes the jackpot figures into the summary; they come out the same as from the
                // direct calls above.
                TournamentHelper.UpdateTournData(won, standard, contract, PokerRoomEnum.Winamax, PokerRoomReservationEnum.COM, true);
                Assert.Equal((22.45m, 0m), (decimal.Round(won.Summary.WinamaxJackpotEvWon.Value, 10), won.Summary.WinamaxJackpotNetWon.Value));
                // A reservation without setups of its own is valued under the generic ones.
                TournamentHelper.UpdateTournData(won, standard, contract, PokerRoomEnum.Winamax, PokerRoomReservationEnum.FR, true);
                Assert.Equal((22.45m, 0m), (decimal.Round(won.Summary.WinamaxJackpotEvWon.Value, 10), won.Summary.WinamaxJackpotNetWon.Value));
                // The default calculator does not produce jackpot EV even on Winamax.
                Assert.False(standard.CanCalculateJackpotEvWon(won, PokerRoomEnum.Winamax, PokerRoomReservationEnum.COM));
            }
        }

        [Fact]
        public void UpdateTournDataFillsTheSummaryOfAWonSpinAndFindsItsMultiplier()
        {
            using (var uow = Crm.Fresh())
            {
                var (hero, standard, contract) = Calculators(uow);
                var won = Crm.Spin(hero, 100, 20m, 1000m, 250m);

                // Fills won.Summary and the tournament's multiplier fields in one call, using both
                // calculators.
                TournamentHelper.UpdateTournData(won, standard, contract, PokerRoomEnum.PokerStars, PokerRoomReservationEnum.COM, true);

                var s = won.Summary;
                // The default calculator gives the uncustomised figures and the contract gives the
                // custom ones; buy-ins and custom net are halved by the 0.5 participation.
                Assert.Equal((3, false, 10m, 10m), (s.AlgorithmMode, won.IsCalcError, s.Buyins, s.MoneyNetWonCustom));
                Assert.Equal((8.65m, 4.70m, 8.65m), (s.HyperEvWon.Value, s.HyperEvWonCustom.Value, s.HyperEvWonWithTopJack.Value));
                // With 10 hands and full chip data, the all-hands and reliable summaries come out
                // equal.
                foreach (var calc in new[] { s.AllCalcSummary, s.ReliableCalcSummary })
                    Assert.Equal((250m, 4.70m, 8.65m, 0m, 10m), (calc.EvChips.Value, calc.PoolEV.Value, calc.HyperEV.Value, calc.PoolNW.Value, calc.NetWon.Value));
                Assert.Equal(VerificationEnum.Normal, s.HHCalcVerification);
                // The helper finds the x2 item and sets no MultiplierError.
                Assert.Equal(2d, won.Multiplier);
                Assert.Null(won.MultiplierError);
            }
        }

        [Fact]
        public void UpdateTournDataZeroesUnconfirmedShortResultsUnlessAJackpotConfirmsThem()
        {
            using (var uow = Crm.Fresh())
            {
                var (hero, standard, contract) = Calculators(uow);
                // Chip net and chip EV are null, and Hands is lowered from Spin's 10 to 1, making
                // the game short and unconfirmed.
                var shortGame = Crm.Spin(hero, 100, 40m, null, null);
                shortGame.Summary.Hands = 1;
                TournamentHelper.UpdateTournData(shortGame, standard, contract, PokerRoomEnum.PokerStars, PokerRoomReservationEnum.COM, true);
                // The short game's net is zeroed under algorithm mode 5 with Low verification.
                Assert.Equal((5, 0m, 0m, VerificationEnum.Low), (shortGame.Summary.AlgorithmMode, shortGame.Summary.AllCalcSummary.NetWon.Value, shortGame.Summary.AllCalcSummary.PoolNW.Value, shortGame.Summary.HHCalcVerification));

                var jackpot = Crm.Spin(hero, 100, 1200m, null, null);
                jackpot.Summary.Hands = 1;
                TournamentHelper.UpdateTournData(jackpot, standard, contract, PokerRoomEnum.PokerStars, PokerRoomReservationEnum.COM, true);
                // The jackpot keeps a non-zero net of 1190, 10 below its money net of 1200.
                Assert.Equal((5, 1190m), (jackpot.Summary.AlgorithmMode, jackpot.Summary.AllCalcSummary.NetWon.Value));

                var audited = Crm.Spin(hero, 100, 40m, null, null);
                audited.Summary.Hands = 1;
                // Marks the game as verified by the poker room, which gives mode 4 instead of 5.
                audited.AuditHistoryVerification = ImportDataSource.PokerRoom;
                TournamentHelper.UpdateTournData(audited, standard, contract, PokerRoomEnum.PokerStars, PokerRoomReservationEnum.COM, true);
                // Only the all-hands summary keeps the net of 30 (40 less 10); the reliable
                // summary stays at 0.
                Assert.Equal((4, 30m, 0m), (audited.Summary.AlgorithmMode, audited.Summary.AllCalcSummary.NetWon.Value, audited.Summary.ReliableCalcSummary.NetWon.Value));
            }
        }

        [Fact]
        public void ValidatorsAcceptFullChipResultsOfSpinAndHeadsUpAndRejectOthers()
        {
            using (var uow = Crm.Fresh())
            {
                var hero = Crm.Hero(uow);
                var headsUp = new TournamentDescription { Name = "HU", TableSize = 2, StartingStackSize = 500, PokerRoom = PokerRoomEnum.PokerStars, PokerGame = PokerGameEnum.Holdem,
                    PokerLimit = PokerLimitEnum.NoLimit, Type = TournamentTypeEnum.STT, Speed = TournamentSpeedEnum.Turbo, Flags = TournamentFlagEnum.HeadsUp, BuyinTotalValue = 10m, BuyinCurrency = CurrencyEnum.USD };
                // A heads-up description must be saved for HeadsUpValidator to find it. Its cache
                // is cleared by Crm.Fresh.
                headsUp.MultipliersSetups.Add(new TournamentMultipliersSetup { BuyinRake = 0.7m, FirstTournNumber = 1 });
                uow.TournDescriptions.Add(headsUp);
                uow.Complete();

                var spin = Crm.Spin(hero, 100, 20m, 1000m, 250m);
                // HyperEvWon is set by hand because Validate runs here without UpdateTournData.
                spin.Summary.HyperEvWon = 8.65m;
                Assert.True(ValidatorClass.GetValidator(spin).Validate(spin));
                // A zero money net no longer fits the chip results, so the spin is rejected.
                spin.Summary.MoneyNetWon = 0m;
                Assert.False(ValidatorClass.GetValidator(spin).Validate(spin));

                var hu = Tournament.HeadsUpBlank(TournamentSpeedEnum.Turbo, 500);
                hu.ScreenName = hero;
                hu.Number = 100;
                hu.Buyin = new TournamentBuyin { PrizePoolValue = 9.3m, RakeValue = 0.7m, Currency = CurrencyEnum.USD };
                hu.Summary.ChipEvWon = 100m;
                hu.Summary.HyperEvWon = 2m;
                hu.Summary.MoneyNetWon = 20m;
                // The two chip halves sum to 500, the starting stack, as a heads-up winner's
                // should.
                hu.Summary.ChipNetWonShowdown = 300m;
                hu.Summary.ChipNetWonNoShowdown = 200m;
                Assert.IsType<HeadsUpValidator>(ValidatorClass.GetValidator(hu));
                Assert.True(ValidatorClass.GetValidator(hu).Validate(hu));
                // The halves now sum to 1000, which is rejected.
                hu.Summary.ChipNetWonShowdown = 800m;
                Assert.False(ValidatorClass.GetValidator(hu).Validate(hu));
                // A reliable tournament passes even with this chip total.
                hu.IsReliable = true;
                Assert.True(ValidatorClass.GetValidator(hu).Validate(hu));
            }
        }

        /// <summary>Last hand of a Twister: two players left, hero holding 2000 of the 3000 chips.</summary>
        private static HandHistory LastHand()
        {
            // Seats 1 and 2. The Players indexer on the next lines looks players up by name, so
            // the hero must be added under "hero" first.
            var hand = new HandHistory();
            hand.Players.Add(new HhPlayer("hero", 2000m, 1));
            hand.Players.Add(new HhPlayer("villain", 1000m, 2));
            hand.Hero = hand.Players["hero"];
            return hand;
        }

        /// <summary>
        /// Item01 pays first buy-ins to the winner and 1 to the runner-up (90 %). Item02 pays 10
        /// and 2 (10 %), which is the x12 item.
        /// </summary>
        private static TournamentMultipliersSetup SplitSetup(long firstNumber, double first) => new TournamentMultipliersSetup { FirstTournNumber = firstNumber,
            Item01 = new TournamentMultipliersItem { FirstPlaceBuyinsCount = first, SecondPlaceBuyinsCount = 1, Frequency = 90 },
            Item02 = new TournamentMultipliersItem { FirstPlaceBuyinsCount = 10, SecondPlaceBuyinsCount = 2, Frequency = 10 } };

        /// <summary>
        /// Copies only each setup's first tournament number and its items' place counts and
        /// frequencies; BuyinRake is not copied.
        /// </summary>
        private static TournamentDescriptionDTO Dto(TournamentDescription d) => new TournamentDescriptionDTO
        {
            MultipliersSetups = d.MultipliersSetups.Select(s => new TournamentMultipliersSetupDTO { FirstTournNumber = s.FirstTournNumber,
                Items = s.Items.Select(i => new TournamentMultipliersItemDTO { FirstPlaceBuyinsCount = i.FirstPlaceBuyinsCount, SecondPlaceBuyinsCount = i.SecondPlaceBuyinsCount, ThirdPlaceBuyinsCount = i.ThirdPlaceBuyinsCount, Frequency = i.Frequency }).ToList() }).ToList()
        };

        [Fact]
        public void IPokerSplitOfAnUnfinishedHeadsUpPaysTheHeroStackShareOfBothPrizes()
        {
            // No database is used; the helper is given the description (and its DTO copy)
            // directly.
            var description = new TournamentDescription { PokerRoom = PokerRoomEnum.IPoker };
            description.MultipliersSetups.Add(SplitSetup(1, 5));

            // 30 on a 10 buy-in is the mean of the x6 item's 5 and 1 buy-ins: the pool of 60 split 2:1.
            foreach (var result in new[] { IPokerSplitHelper.IsIPokerSplit(100, false, 30m, 10m, description, LastHand(), ImportDataSource.Client),
                IPokerSplitHelper.IsIPokerSplit(100, false, 30m, 10m, Dto(description), LastHand(), ImportDataSource.Client) })
                Assert.Equal((IPokerSplit.Yes, 40m, true, 6d), (result.IPokerSplit.Value, decimal.Round(result.MoneyNetWon, 10), result.IsComplete.Value, result.Multiplier.Value));

            // Finished, or a ratio that is a plain second place of another item (x12 pays 10/2).
            Assert.Equal(IPokerSplit.No, IPokerSplitHelper.IsIPokerSplit(100, true, 30m, 10m, description, LastHand(), ImportDataSource.Client).IPokerSplit);
            // With first = 3 the split item becomes x4. Its 3/1 mean is 2 buy-ins, a net of 20,
            // which is also the x12 item's second place, so no split can be confirmed.
            description.MultipliersSetups.Clear();
            description.MultipliersSetups.Add(SplitSetup(1, 3));
            // ImportDataSource.None is used here, and the result is Maybe with the money net left
            // at 20.
            var maybe = IPokerSplitHelper.IsIPokerSplit(100, false, 20m, 10m, description, LastHand(), ImportDataSource.None);
            Assert.Equal((IPokerSplit.Maybe, 20m), (maybe.IPokerSplit.Value, maybe.MoneyNetWon));
        }

        [Fact]
        public void IPokerSplitIsJudgedByTheNewestSetupInForce()
        {
            var description = new TournamentDescription { PokerRoom = PokerRoomEnum.IPoker };
            // The setup starting at tournament 50 replaces the one starting at 1 for any later
            // tournament number.
            description.MultipliersSetups.Add(SplitSetup(1, 5));
            description.MultipliersSetups.Add(SplitSetup(50, 7));

            // Tournament 100 plays under the x8 (7/1) setup: 40 on 10 is its split.
            Assert.Equal(IPokerSplit.Yes, IPokerSplitHelper.IsIPokerSplit(100, false, 40m, 10m, description, LastHand(), ImportDataSource.Client).IPokerSplit);
            Assert.Equal(IPokerSplit.Yes, IPokerSplitHelper.IsIPokerSplit(100, false, 40m, 10m, Dto(description), LastHand(), ImportDataSource.Client).IPokerSplit);
            // Tournament 10 comes before 50, so it is judged by the first setup: (5 + 1) / 2 × 10
            // = 30.
            Assert.Equal(IPokerSplit.Yes, IPokerSplitHelper.IsIPokerSplit(10, false, 30m, 10m, description, LastHand(), ImportDataSource.Client).IPokerSplit);
        }

        [Fact]
        public void DescriptionsAreFoundForTournamentsAndHandsAndSplitTheBuyinByRakeStep()
        {
            var stars = Crm.SpinDescription();
            // The second setup has rake 0.5 from tournament 1000 onward; tournaments before that
            // stay on the 0.7 setup from SpinDescription.
            stars.MultipliersSetups.Add(Crm.Setup(0.5m, 1000, 2, 4));
            var party = Crm.SpinDescription(PokerRoomEnum.PartyPoker);
            party.MultipliersSetups.Add(Crm.Setup(0.5m, 1000, 2, 4));
            var descriptions = new List<TournamentDescription> { party, stars };

            // Tournament 999 falls under the 0.7 rake and 1500 under the 0.5 rake; the prize pools
            // are the $10 buy-in minus each rake.
            Assert.Equal((0.7m, 0.5m, 9.5m, 9.3m), (stars.BuyinRake(999), stars.BuyinRake(1500), stars.BuyinPrizePool(1500), stars.BuyinPrizePool(0.7m)));

            var hero = new ScreenName { Name = "hero", PokerRoom = PokerRoomEnum.PokerStars };
            var tournament = Crm.Spin(hero, 1500, 0m, -500m, 0m);
            // The buy-in carries rake 0.5, matching the setup in force from tournament 1000.
            tournament.Buyin = new TournamentBuyin { PrizePoolValue = 9.5m, RakeValue = 0.5m, Currency = CurrencyEnum.USD };
            // With no screen name, the PokerStars description is chosen from the list; a
            // PartyPoker screen name selects the PartyPoker one.
            Assert.Same(stars, tournament.FindDescription(null, descriptions));
            Assert.Same(party, tournament.FindDescription(new ScreenName { PokerRoom = PokerRoomEnum.PartyPoker }, descriptions));
            // At 999 the 0.7 setup is in force, so the 0.5 buy-in matches no description and the
            // lookup returns null.
            tournament.Number = 999;
            Assert.Null(tournament.FindDescription(null, descriptions));

            // Tournament 1500, three seats and a 9.5 + 0.5 buy-in, matching the PokerStars Spin's
            // table size and current rake.
            var hand = new HandHistory { TournamentId = 1500, GameDescription = new GameDescriptor { Site = SiteName.PokerStars, GameType = GameType.NoLimitHoldem,
                PokerFormat = PokerFormat.MultiTable, SeatType = SeatType.FromMaxPlayers(3), Buyin = Buyin.FromBuyinRake(9.5m, 0.5m, Currency.USD) } };
            // Three players with 500 chips each, the description's starting stack.
            foreach (var name in new[] { "a", "b", "c" })
                hand.Players.Add(new HhPlayer(name, 500m, hand.Players.Count + 1));
            Assert.Same(stars, hand.FindDescription(PokerRoomEnum.PokerStars, PokerRoomReservationEnum.COM, descriptions));
            // No description is found for a different room.
            Assert.Null(hand.FindDescription(PokerRoomEnum.Winamax, PokerRoomReservationEnum.COM, descriptions));
        }
    }
}
