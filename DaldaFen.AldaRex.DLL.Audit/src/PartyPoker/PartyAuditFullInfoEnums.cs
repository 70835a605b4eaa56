namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    /// <summary>
    /// Provides buyin value type.
    /// </summary>
    public enum SearchBuyinType
    {
        /// <summary>
        /// Micro $0.01-$0.50
        /// </summary>
        Micro,
        /// <summary>
        /// Low $0.55-$1.00
        /// </summary>
        Low,
        /// <summary>
        /// Medium $2.00-$5.00
        /// </summary>
        Medium,
        /// <summary>
        /// High $20.00-$50.00
        /// </summary>
        High,
        /// <summary>
        /// All Types
        /// </summary>
        All,
    }

    /// <summary>
    /// Provides game type.
    /// </summary>
    public enum SearchGameType
    {
        /// <summary>
        /// No Limit Hold'em
        /// </summary>
        TexasHoldem,
        /// <summary>
        /// No Limit Omaha Hi
        /// </summary>
        OmahaHigh,
        /// <summary>
        /// No Limit Seven-Card Stud
        /// </summary>
        SevenCardStud,
        /// <summary>
        /// All Types
        /// </summary>
        All,
    }

    /// <summary>
    /// Provides period type.
    /// </summary>
    public enum SearchPeriod
    {
        /// <summary>
        /// Current day
        /// </summary>
        Today,
        /// <summary>
        /// Previous day
        /// </summary>
        Yesterday,
        /// <summary>
        /// Last seven days
        /// </summary>
        LastSevenDays,
        /// <summary>
        /// Last two weeks
        /// </summary>
        LastTwoWeeks,
        /// <summary>
        /// Last thirty days
        /// </summary>
        LastThirtyDays,
        /// <summary>
        /// Last three months
        /// </summary>
        LastThreeMonths,
        /// <summary>
        /// All time
        /// </summary>
        All,
    }

    /// <summary>
    /// Provides tournament type.
    /// </summary>
    public enum SearchTournType
    {
        /// <summary>
        /// STT
        /// </summary>
        STT,
        /// <summary>
        /// MTCT
        /// </summary>
        MTCT,
        /// <summary>
        /// Sng Jackpot
        /// </summary>
        SngJackpot,
        /// <summary>
        /// All Types
        /// </summary>
        All
    }

}
