/*
 * Lookup entity that names one kind of audited action, tied to a language and an action type. Each
 * AuditRecord points at one of these through ActionDescriptionId, and Records holds that link from
 * this side.
 */
namespace DaldaFen.AldaRex.CRM.Domain {
    using System.Collections.Generic;

    public class AuditActionDescription {
        public AuditActionDescription() {
            // The collection starts as an empty list, so records can be added before any are
            // loaded without a null check.
            this.Records = new List<AuditRecord>();
        }

        #region Properties

        public int Id { get; set; }

        public string Name { get; set; }

        public LanguageEnum Language { get; set; }

        public AuditActionTypeEnum ActionType { get; set; }

        public byte[] RowVersion { get; set; }

        #endregion

        #region Navigation properties

        public virtual ICollection<AuditRecord> Records { get; set; }

        #endregion
    }
}
