/*
 * Holds pool period settings and calculated results. PoolPeriodSettings carries rates, rules and
 * three EvRaceCategory buckets, with defaults set by its constructor. PoolPeriodResult keeps two
 * PoolPeriodResultDetails sets, one for all results and one for reliable results, and GetResult
 * picks one by filter. Both result types clone by copying fields, and PoolPeriodResult clones its
 * details as well, so a copy shares no details object with its source.
 */
using System;
using System.Linq;
using System.ComponentModel.DataAnnotations;

namespace DaldaFen.AldaRex.CRM.Domain
{
    // set potentially only in one pool for contract - let it also be the same in other pools, but for calculation differences users set here   
    public class PoolPeriodSettings
    {
        /// <summary>
        /// AuditCoverage starts at -1 rather than 0, DefaultRakeShare at 0 and ProfitRule at
        /// Buyins. Each of the three EvRace categories gets its own instance, so changing one
        /// leaves the others alone, and each starts with three winners.
        /// </summary>
        public PoolPeriodSettings()
        {
            AuditCoverage = -1;
            DefaultRakeShare = 0.0m;
            
            EvRaceCategory1 = new EvRaceCategory();
            EvRaceCategory2 = new EvRaceCategory();
            EvRaceCategory3 = new EvRaceCategory();

            ProfitRule = ProfitRuleEnum.Buyins;
        }

        public decimal DefaultRakeShare { get; set; } // from default - % of rake from WinningsEx        
        
        /// <summary>
        /// Both exchange rates are double while the money fields are decimal, so any arithmetic
        /// mixing them needs an explicit conversion.
        /// </summary>
        public double ExchangeRateEURUSD { get; set; }
        public double ExchangeRateEURUSDClosed { get; set; }

        public decimal NetWonAddOn { get; set; }      
        public decimal Fund { get; set; }
        public decimal Scam { get; set; }

        public ProfitRuleEnum ProfitRule { get; set; }

        public int AuditCoverage { get; set; } 

        public decimal EvRacePayment { get; set; } 
        public EvRaceCategory EvRaceCategory1 { get; set; }
        public EvRaceCategory EvRaceCategory2 { get; set; }
        public EvRaceCategory EvRaceCategory3 { get; set; }

        public int PoolFeeTournamentsCount { get; set; } // only POOL member 
    }


    public class PoolPeriodResult
    {
        public PoolPeriodResult()
        {
            this.AllResults = new PoolPeriodResultDetails();
            this.ReliableResults = new PoolPeriodResultDetails();
        }
 
        public decimal PlayersCount { get; set; }           
        public DateTime? LastCalculatedDate { get; set; }
        public DateTime CfcCalculationDate { get; set; }

        public PoolPeriodResultDetails AllResults { get; set; }
        public PoolPeriodResultDetails ReliableResults { get; set; }


        /// <summary>
        /// Reliable returns ReliableResults, and every other filter value falls back to AllResults.
        /// The stored instance itself is returned, so changing it changes this result.
        /// </summary>
        public PoolPeriodResultDetails GetResult(ReliableFilterEnum reliable)
        {
            if (reliable == ReliableFilterEnum.Reliable)
                return ReliableResults;
            else
                return AllResults;
        }
        /// <summary>
        /// The copy gets PlayersCount, CfcCalculationDate and clones of both details objects, so
        /// editing the copy's details leaves the original untouched; LastCalculatedDate is not
        /// assigned and stays null on the copy.
        /// </summary>
        public object Clone()
        {
            return new PoolPeriodResult
            {
                PlayersCount = this.PlayersCount,
                CfcCalculationDate = this.CfcCalculationDate,
                AllResults = (PoolPeriodResultDetails)this.AllResults.Clone(),
                ReliableResults = (PoolPeriodResultDetails)this.ReliableResults.Clone()
            };
        }
    }

    public class PoolPeriodResultDetails : ICloneable
    {
        public double Coefficient { get; set; }

        public decimal AntiCfcEvWinnings { get; set; } // moznost ignorovat coeficient se strany clena
        public decimal EvWinnings { get; set; }    // after all corrections - it's basis for sharing - winamax + usa corrections ( also 0 usd will be send to user)
        public decimal Winnings { get; set; }      // without ev winnings
        public decimal EV { get; set; }
        public decimal Profit { get; set; }
        public decimal Buyin { get; set; }  

        public decimal Swing   { get; set; }
        public decimal AvarageBuyin   { get; set; }
        public decimal NextMonthFund { get; set; }
        public decimal TotalSwing { get; set; }  

        public decimal EvWinningsEx { get; set; }        
        public decimal SwingEx { get; set; }
        public decimal BuyinEx { get; set; }

        public decimal Correction { get; set; } // correction to out WinningsEx-based CFC score, not used now 

        public decimal? WinamaxJackpotEvWon { get; set; }
        public decimal? WinamaxJackpotNetWon { get; set; }


        /// <summary>
        /// Copies all seventeen properties, each a numeric value type, so the new object shares no
        /// state with the source.
        /// </summary>
        public object Clone()
        {
            return new PoolPeriodResultDetails
            {
                Coefficient = this.Coefficient,
                AntiCfcEvWinnings = this.AntiCfcEvWinnings,
                EvWinnings = this.EvWinnings,
                Winnings = this.Winnings,
                EV = this.EV,
                Profit = this.Profit,
                Buyin = this.Buyin,
                Swing = this.Swing,
                AvarageBuyin = this.AvarageBuyin,
                NextMonthFund = this.NextMonthFund,
                TotalSwing = this.TotalSwing,                
                EvWinningsEx = this.EvWinningsEx,
                SwingEx = this.SwingEx, 
                BuyinEx = this.BuyinEx,
                Correction = this.Correction,
                WinamaxJackpotEvWon = this.WinamaxJackpotEvWon,
                WinamaxJackpotNetWon = this.WinamaxJackpotNetWon,
            };
        }
    }

    public class EvRaceCategory
    {
        /// <summary>
        /// Each category starts with three winners, and its buy-in range and added prize start at
        /// zero.
        /// </summary>
        public EvRaceCategory()
        {
            WinnersCount = 3;
        }

        public decimal BuyinFrom { get; set; } 
        public decimal BuyinTo { get; set; } 
        public decimal AddedPrizeCash { get; set; }
        public int WinnersCount { get; set; } 

    }
}
