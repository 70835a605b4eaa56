// Stand-in for the hand-history library's game-description enums (HandHistories.Objects.GameDescription).
namespace HandHistories.Objects.GameDescription
{
    public enum SiteName
    {
        PokerStars,
        PokerStarsFr,
        PokerStarsIt,
        PokerStarsEs,
        PartyPoker,
        PartyPokerFr,
        PartyPokerIt,
        PartyPokerEs,
        PartyPokerNJ,
        PartyPokerNetwork,
        PartyPokerNetworkLive,
        DoylesRoomComAndAg,
        Winamax,
        Winamax_Fr,
        PokerTournev2,
        GGPoker,
        IPoker,
        IPokerFr,
        IPokerIt,
        IPokerEs,
        Microgaming,
        Microgaming2,
        PacificPoker,
        TitanPoker,
        TigerGaming,
        Winning,
        Bodog,
        Coral,
        FiftyDotCom,
        Parimatch,
        Full,
        FullTilt,
        PokerTracker
    }

    public enum Currency
    {
        USD,
        EURO,
        GBP,
        CHIPS
    }

    /// <summary>
    /// This stub has only NoLimitHoldem, unlike the library, whose GameType also names other games.
    /// </summary>
    public enum GameType
    {
        NoLimitHoldem
    }

    public enum PokerFormat
    {
        CashGame,
        SitAndGo,
        MultiTable
    }
}
