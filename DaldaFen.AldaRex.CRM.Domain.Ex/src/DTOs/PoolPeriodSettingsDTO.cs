/*
 * Settings for a pool period: default rake share, a EUR/USD exchange rate, a net-won add-on, fund
 * and scam amounts, and the profit rule.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class PoolPeriodSettingsDTO
    {
        public decimal DefaultRakeShare { get; set; }

        public double ExchangeRateEURUSD { get; set; }

        public decimal NetWonAddOn { get; set; }

        public decimal Fund { get; set; }

        public decimal Scam { get; set; }

        public ProfitRuleEnum ProfitRule { get; set; }
    }
}
