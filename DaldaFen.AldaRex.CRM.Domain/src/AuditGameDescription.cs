/*
 * Lookup entity that describes a game referenced by audit records. Its buy-in rake and prize-pool
 * amounts are optional and stay null when not set.
 */
namespace DaldaFen.AldaRex.CRM.Domain {
    using System.Collections.Generic;

    public class AuditGameDescription {
        public AuditGameDescription() {
            this.Records = new List<AuditRecord>();
        }

        #region Properties

        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Null means no rake value was given, which is different from a rake of zero.
        /// </summary>
        public decimal? BuyinRakeValue { get; set; }

        public decimal? BuyinPrizePoolValue { get; set; }

        public byte[] RowVersion { get; set; }

        #endregion

        #region Navigation properties

        public virtual ICollection<AuditRecord> Records { get; set; }

        #endregion
    }
}
