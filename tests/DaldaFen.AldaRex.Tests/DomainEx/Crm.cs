/*
 * Fixtures for the DomainEx tests: a fresh database, a $10 Spin & Go description, a hero screen
 * name, a one-month pool, a half-stake contract, and Spin games. Fresh must be called first in
 * each database test, because it clears two static caches before the database is recreated. A
 * typical test calls Hero, Pool, then Stake, and calls Complete before building calculators. Every
 * date is derived from Day: the pool, contract and stake run from Day to one second before the
 * following month, and Spin registers games one day after Day by default.
 */
using System;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex.Helpers;
using DaldaFen.AldaRex.CRM.Domain.Ex.PokerMath;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using DaldaFen.AldaRex.Tests.Domain;

namespace DaldaFen.AldaRex.Tests.DomainEx
{
    /// <summary>CRM data the DomainEx job tests share, set up through 001's repositories.</summary>
    static class Crm
    {
        /// <summary>
        /// Every begin and end date and the default registration time are derived from this day.
        /// </summary>
        public static readonly DateTime Day = new DateTime(2024, 3, 1);

        /// <summary>
        /// A fresh database; the descriptions 003 caches per process for 60 s (TournDescriptionHelper,
        /// HeadsUpValidator) are dropped, as they would be read from another test's database otherwise.
        /// </summary>
        public static UnitOfWork Fresh()
        {
            // The cached fields are private and static, so reflection is used; a null target in
            // SetValue addresses the static field.
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            // If either field is renamed, GetField returns null and SetValue throws before the
            // database is created.
            typeof(TournDescriptionHelper).GetField("_setups", flags).SetValue(null, null);
            typeof(HeadsUpValidator).GetField("_tournDescriptions", flags).SetValue(null, null);
            return Db.Fresh();
        }

        /// <summary>
        /// PokerStars $10 (9.30 + 0.70) 3-max Spin &amp; Go, 500 chips. Multipliers: x2 (79 %), x4 (20 %),
        /// x150 paying 120/15/15 buy-ins (1 %). With full participation TBA is 3.88 and adjusted TBA 3.58.
        /// </summary>
        public static TournamentDescription SpinDescription(PokerRoomEnum room = PokerRoomEnum.PokerStars, CurrencyEnum currency = CurrencyEnum.USD)
        {
            var description = new TournamentDescription { Name = "Spin", TableSize = 3, StartingStackSize = 500, PokerRoom = room, PokerGame = PokerGameEnum.Holdem,
                PokerLimit = PokerLimitEnum.NoLimit, Type = TournamentTypeEnum.STT, Speed = TournamentSpeedEnum.SuperTurbo, Flags = TournamentFlagEnum.SpinAndGo, BuyinTotalValue = 10m, BuyinCurrency = currency };
            // Tournaments from number 1 use this setup; a test that adds or clears setups changes
            // which one Stake links.
            description.MultipliersSetups.Add(Setup(0.7m, 1, 2, 4));
            return description;
        }

        public static TournamentMultipliersSetup Setup(decimal rake, long firstNumber, double first1, double first2)
        {
            // The frequencies 79, 20 and 1 add up to 100. Only Item03 pays second and third
            // places.
            return new TournamentMultipliersSetup { BuyinRake = rake, FirstTournNumber = firstNumber,
                Item01 = new TournamentMultipliersItem { FirstPlaceBuyinsCount = first1, Frequency = 79 },
                Item02 = new TournamentMultipliersItem { FirstPlaceBuyinsCount = first2, Frequency = 20 },
                Item03 = new TournamentMultipliersItem { FirstPlaceBuyinsCount = 120, SecondPlaceBuyinsCount = 15, ThirdPlaceBuyinsCount = 15, Frequency = 1 } };
        }

        public static ScreenName Hero(UnitOfWork uow, string name = "hero", PokerRoomEnum room = PokerRoomEnum.PokerStars)
        {
            // The username joins the name and the room, so the same name in two rooms gives two
            // different players.
            var screenName = new ScreenName { Name = name, PokerRoom = room, Player = new Player { Username = name + "-" + room } };
            uow.ScreenNames.Add(screenName);
            return screenName;
        }

        /// <summary>A pool over March 2024 (EUR at 1.1 USD).</summary>
        public static PoolPeriod Pool(UnitOfWork uow, string name = "March")
        {
            // The end date is one second before the next month, so every second of the month is
            // covered. The PokerStars and Winamax windows are the same.
            var pool = new PoolPeriod { Name = name, PokerStarsBeginDate = Day, PokerStarsEndDate = Day.AddMonths(1).AddSeconds(-1), WinamaxBeginDate = Day, WinamaxEndDate = Day.AddMonths(1).AddSeconds(-1) };
            pool.Settings.ExchangeRateEURUSD = 1.1;
            pool.Settings.ExchangeRateEURUSDClosed = 1.1;
            uow.PoolPeriods.Add(pool);
            return pool;
        }

        /// <summary>The player's pool contract with one stake (March 2024) on the description; x2 taken at part01.</summary>
        public static ContractTournDescription Stake(UnitOfWork uow, PoolPeriod pool, ScreenName screenName, TournamentDescription description, decimal part01 = 1m, PoolFeeMode feeMode = PoolFeeMode.Postpaid)
        {
            // Postpaid is the fee mode unless another is given; the contract's dates are the same
            // as the stake's.
            var contract = new PokerPoolContract { User = screenName.Player, Pool = pool, BeginDate = Day, EndDate = Day.AddMonths(1).AddSeconds(-1), PoolFeeMode = feeMode };
            var stake = new ContractTournDescription { Contract = contract, ScreenName = screenName, Description = description, BeginDate = Day, EndDate = Day.AddMonths(1).AddSeconds(-1) };
            // Only MultParticipation01 is set, and it is tied to the first setup at call time, so
            // a description's setups must be final before Stake is called.
            stake.ParticipationSetups.Add(new TournamentParticipationSetup { MultipliersSetup = description.MultipliersSetups.First(), ParticipationList = new MultiplierParticipationList { MultParticipation01 = part01 } });
            contract.Tournaments.Add(stake);
            uow.PokerPoolContracts.Add(contract);
            return stake;
        }

        /// <summary>A $10 Spin &amp; Go of the screen name; chip net won is split into showdown and no-showdown halves.</summary>
        public static Tournament Spin(ScreenName screenName, long number, decimal moneyNetWon, decimal? chipNetWon, decimal? chipEvWon, DateTime? register = null)
        {
            // A blank Spin & Go with a 500-chip stack, the description's starting stack size.
            var tournament = Tournament.SpinGoBlank(500);
            tournament.ScreenName = screenName;
            tournament.Number = number;
            tournament.DateTimeRegister = register ?? Day.AddDays(1);
            tournament.Buyin = new TournamentBuyin { PrizePoolValue = 9.3m, RakeValue = 0.7m, Currency = CurrencyEnum.USD };
            tournament.Summary.MoneyNetWon = moneyNetWon;
            // A null chipNetWon leaves both halves null, because decimal? division lifts null. An
            // odd amount is split exactly, since this is decimal division.
            tournament.Summary.ChipNetWonShowdown = chipNetWon / 2;
            tournament.Summary.ChipNetWonNoShowdown = chipNetWon / 2;
            tournament.Summary.ChipEvWon = chipEvWon;
            // Ten hands by default; the short-game tests lower this to 1.
            tournament.Summary.Hands = 10;
            return tournament;
        }
    }
}
