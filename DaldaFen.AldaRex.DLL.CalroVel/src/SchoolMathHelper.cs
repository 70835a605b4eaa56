namespace DaldaFen.AldaRex.DLL.CalroVel
{
    using System;
    using DaldaFen.AldaRex.CRM.Domain;

    public static class SchoolMathHelper
    {
        #region HCELinearPayments Methods

        /// <summary>
        /// Gets the Hyper CEROI value. Expected input is HandHistory buy-in object.
        /// </summary>
        /// <param name="siteName">The site name.</param>
        /// <param name="buyin">The buyin.</param>
        /// <param name="chipEv">The chip ev.</param>
        /// <param name="number">Tournament number.</param>
        /// <returns>
        /// The HyperEV won.
        /// </returns>
        public static decimal HyperEvWon(HandHistories.Objects.GameDescription.SiteName siteName, HandHistories.Objects.GameDescription.Buyin buyin, decimal chipEv, long number)
        {
            // The site name is mapped to the domain room so both overloads share one factor table.
            PokerRoomEnum pokerRoom = DomainMapper.ConvertToPokerRoomEmun(siteName);
            var buyIn = DomainMapper.GetDomainTournamentBuyin(buyin).TotalValue;

            // The factor comes from the hand-history buy-in, which is converted to the domain
            // buy-in before the lookup.
            var tba = GetBuyinTbaValue(pokerRoom, buyin, number);

            // A single game is always counted here.
            return HyperEvWonCore(buyIn, tba, chipEv, 1);
        }

        /// <summary>
        /// Gets the Hyper CEROI value. Expected inputs is the domain buy-in object.
        /// </summary>
        /// <param name="pokerRoom">The poker room.</param>
        /// <param name="buyin">The buyin.</param>
        /// <param name="chipEv">The chip ev.</param>
        /// <param name="number">Tournament number</param>
        /// <returns>
        /// The Hyper CEROI value.
        /// </returns>
        public static decimal HyperEvWon(PokerRoomEnum pokerRoom, TournamentBuyin buyin, decimal chipEv, long number)
        {
            // This total is both the amount multiplied by the factor and the key used in the stake
            // lookup, so it has to be in converted stakes.
            decimal buyIn = buyin.TotalValue;
            decimal tba = GetBuyinTbaValue(pokerRoom, buyin, number);

            return HyperEvWonCore(buyIn, tba, chipEv, 1);
        }

        /// <summary>
        /// Gets the Hyper CE$ value.
        /// </summary>
        /// <param name="buyIn">The tournament buy into.</param>
        /// <param name="tba">The total buy-in adjusted.</param>
        /// <param name="chipEvGame">The chip covert.</param>
        /// <param name="gamesCount">The games count.</param>
        /// <returns>
        /// Hyper EV won for specified tournament.
        /// </returns>
        private static decimal HyperEvWonCore(decimal buyIn, decimal tba, decimal chipEvGame, int gamesCount)
        {
            // The chip result is offset by 500 and divided by 1500, so a player finishing on 1000
            // chips above the start gets the whole pool. Example: chipEv 0, tba 2.8, buy-in 10
            // gives (500/1500)*2.8*10 - 10 = -0.67.
            return (((500 + chipEvGame) / 1500) * tba * buyIn - buyIn) * gamesCount;
        }

        /// <summary>
        /// Gets the Total Buy-in Adjusted value for provided poker room.
        /// </summary>
        /// <param name="pokerRoom">The poker room.</param>
        /// <param name="buyin">The buy-in.</param>
        /// <param name="number">The tournament number.</param>
        /// <returns>
        /// The Total Buy-in Adjusted value.
        /// </returns>
        private static decimal GetBuyinTbaValue(PokerRoomEnum pokerRoom, HandHistories.Objects.GameDescription.Buyin buyin, long number)
        {
            // Convert to the domain entity to make easier checks of tournament properties, adjustments etc! 
            TournamentBuyin buyIn = DomainMapper.GetDomainTournamentBuyin(buyin);
            return GetBuyinTbaValue(pokerRoom, buyIn, number);
        }

        /// <summary>
        /// Gets the Total Buy-in Adjusted value for provided poker room. Converted stakes should be used.
        /// </summary>
        /// <param name="pokerRoom">The poker room.</param>
        /// <param name="buyin">The buy-in.</param>
        /// <param name="number">The number of tournament. The IDs of the tournaments become bigger over time.
        /// This verrying is taken in account to get the TBA value.</param>
        /// <returns>
        /// The Total Buy-in Adjusted value.
        /// </returns>
        private static decimal GetBuyinTbaValue(PokerRoomEnum pokerRoom, TournamentBuyin buyin, long number)
        {
            if (pokerRoom == PokerRoomEnum.PartyPoker)
            {
                // Thresholds are checked from highest to lowest, so each tournament number falls
                // into the first range it exceeds; adding a range means placing it in this order.
                if (number > 1933368286)
                {
                    if (buyin.Currency == CurrencyEnum.USD)
                    {
                        // Matching is by exact decimal equality, so a stake not listed falls
                        // through and ends with 0 rather than a nearby factor.
                        if ((buyin.TotalValue == 100m || buyin.TotalValue == 60m) )
                            return 2.838m;
                        if ((buyin.TotalValue == 30m || buyin.TotalValue == 15m))
                            return 2.808m;
                        if ((buyin.TotalValue == 7m || buyin.TotalValue == 5m))
                            return 2.778m;
                        if (buyin.TotalValue == 3m || buyin.TotalValue == 1m || buyin.TotalValue == 0.25m)
                            return 2.748m;
                    }
                    else if (buyin.Currency == CurrencyEnum.EUR)
                    {
                        if (buyin.TotalValue == 100m || buyin.TotalValue == 50m || buyin.TotalValue == 25m ||
                            buyin.TotalValue == 10m || buyin.TotalValue == 5m)
                            return 2.778m;
                        if (buyin.TotalValue == 2.0m || buyin.TotalValue == 1m || buyin.TotalValue == 0.25m)
                            return 2.712m;
                    }
                }
                else if (number > 1895285700)
                {
                    if (buyin.Currency == CurrencyEnum.USD)
                    {
                        if (buyin.TotalValue == 100m)
                            return 2.778m;
                        if ( buyin.TotalValue == 60m)
                            return 2.838m;
                        if ((buyin.TotalValue == 30m || buyin.TotalValue == 15m))
                            return 2.808m;
                        if ((buyin.TotalValue == 7m || buyin.TotalValue == 5m))
                            return 2.778m;
                        if (buyin.TotalValue == 3m || buyin.TotalValue == 1m || buyin.TotalValue == 0.25m)
                            return 2.748m;
                    }
                    else if (buyin.Currency == CurrencyEnum.EUR)
                    {
                        if (buyin.TotalValue == 100m || buyin.TotalValue == 50m || buyin.TotalValue == 25m ||
                            buyin.TotalValue == 10m || buyin.TotalValue == 5m)
                            return 2.778m;
                        if (buyin.TotalValue == 2.0m || buyin.TotalValue == 1m || buyin.TotalValue == 0.25m)
                            return 2.712m;
                    }
                }
                else
                {
                    // Tournament with id up to 1,895,285,700
                    if (buyin.Currency == CurrencyEnum.USD)
                    {
                        if (buyin.TotalValue == 100m)
                        {
                            // Within the oldest range, the 100 stake is split again by tournament
                            // number, newest first, so the later and higher rake gives the lower
                            // factor.
                            if (number >= 1881337135) // 100 stakes with 9% rake
                                return 2.7852m;
                            if (number >=  1871878999 ) // 100 stakes with 8% rake
                                return 2.8176m;
                            return 2.8392m; // 100 stakes with 7% rake
                        }
                        if ( buyin.TotalValue == 60m)
                            return 2.8392m;
                        if ((buyin.TotalValue == 30m || buyin.TotalValue == 15m))
                            return 2.8092m;
                        if ((buyin.TotalValue == 7m || buyin.TotalValue == 5m))
                            return 2.7792m;
                        if (buyin.TotalValue == 3m || buyin.TotalValue == 1m || buyin.TotalValue == 0.25m)
                            return 2.7492m;
                    }
                    else if (buyin.Currency == CurrencyEnum.EUR)
                    {
                        // In this range every EUR stake other than 0.25 gets the same factor,
                        // unlike the newer ranges which list EUR stakes one by one.
                        if (buyin.TotalValue == 0.25m)
                            return 2.7492m;

                        return 2.7792m;
                    }
                }
            }
            else if (pokerRoom == PokerRoomEnum.BWin)
            {
                // No currency or tournament number check applies here; only the stake decides the
                // factor.
                if (buyin.TotalValue == 100m || buyin.TotalValue == 50m)
                    return 2.8380m;
                if ( buyin.TotalValue == 20m || buyin.TotalValue == 10m)
                    return 2.8080m;
                if ( buyin.TotalValue == 5m || buyin.TotalValue == 3m || buyin.TotalValue == 1m || buyin.TotalValue == 0.25m)
                    return 2.7480m;
            }
            else if (pokerRoom == PokerRoomEnum.Ladbrokes)
            {
                // Higher tournament numbers are checked first, and any number up to the lower
                // threshold gets the default factor.
                if (number > 217393492)
                    return 2.7340m;
                if (number > 200667651)
                    return 2.7200m;

                return 2.7400m;
            }

            // A room, currency or stake with no match returns 0, which makes the core formula
            // return minus the buy-in times the game count.
            return 0.0m;
        }

        #endregion
    }
}
