/*
 * Holds one amount with old and new values for two pool figures, and can overwrite itself from
 * another instance.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class CorrectionDetails
    {
        public decimal Amount { get; set; }
        public decimal PoolNwOld { get; set; }
        public decimal PoolNwNew { get; set; }
        public decimal PoolEvOld { get; set; }
        public decimal PoolEvNew { get; set; }

        /// <summary>
        /// Copies all five decimals from the argument; a null argument throws
        /// NullReferenceException on the first read.
        /// </summary>
        public void SetFrom(CorrectionDetails from)
        {
            Amount = from.Amount;
            PoolNwOld = from.PoolNwOld;
            PoolNwNew = from.PoolNwNew;
            PoolEvOld = from.PoolEvOld;
            PoolEvNew = from.PoolEvNew;
        }
    }
}
