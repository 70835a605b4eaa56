/*
 * Holds one row of change history: the entity name and id, the changed property with its old and
 * new values as strings, the change type and time, and an optional user.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class ChangeLog
    {
        public int Id { get; set; }
        public int? UserId { get; set; }
        public int EntityId { get; set; }
        public string EntityName { get; set; }
        public string PropertyName { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
        public string ChangeGuid { get; set; }
        public string ChangeDetails { get; set; }
        public ChangeLogType ChageType { get; set; }
        public DateTime DateChanged { get; set; }

        // Reference        
        public virtual User User { get; set; }
    }
}
