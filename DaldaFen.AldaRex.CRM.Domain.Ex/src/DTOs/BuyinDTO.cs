/*
 * Splits a buy-in into a rake part and a prize-pool part, both in one currency.
 */
namespace DaldaFen.AldaRex.CRM.Domain.Ex.DTOs
{
    public class BuyinDTO
    {
        public decimal RakeValue { get; set; }

        public decimal PrizePoolValue { get; set; }

        public CurrencyEnum Currency { get; set; }

        public BuyinDTO() { }
    }
}
