/*
 * Entity for a cash table name that many audit records can share, with a byte-array row version.
 */
namespace DaldaFen.AldaRex.CRM.Domain {
    using System.Collections.Generic;

    /// <summary>
    /// Shared cash table description, referenced by many audit records.
    /// </summary>
    public class AuditCashTableDescription {
        public AuditCashTableDescription() {
            // Starting with an empty list lets callers add records to a new description without a
            // null check.
            this.Records = new List<AuditRecord>();
        }

        #region Properties

        public int Id { get; set; }

        public string Name { get; set; }

        public byte[] RowVersion { get; set; }

        #endregion

        #region Navigation properties

        public virtual ICollection<AuditRecord> Records { get; set; }

        #endregion
    }
}
