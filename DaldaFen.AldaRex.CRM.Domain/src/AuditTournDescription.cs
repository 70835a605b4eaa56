/*
 * Lookup entity that describes a tournament referenced by audit records, holding its name, an
 * optional buy-in currency and a set of tournament flags.
 */
namespace DaldaFen.AldaRex.CRM.Domain {
    using System.Collections.Generic;

    public class AuditTournDescription {
        public AuditTournDescription() {
            this.Records = new List<AuditRecord>();
        }

        #region Properties

        public int Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Null means no buy-in currency is recorded, for example for a tournament without a
        /// buy-in.
        /// </summary>
        public CurrencyEnum? BuyInCurrency { get; set; }

        public TournamentFlagEnum Flags { get; set; }

        public byte[] RowVersion { get; set; }

        #endregion

        #region Navigation properties

        public virtual ICollection<AuditRecord> Records { get; set; }

        #endregion
    }
}
