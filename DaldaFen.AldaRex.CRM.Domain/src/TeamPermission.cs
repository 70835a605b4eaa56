/*
 * Ties one team to one role permission with an EnableVsDisable flag; CreatedAt is stamped on
 * construction from the current UTC time through UtcToEasternTime.
 */
using DaldaFen.AldaRex.CRM.Domain.Extensions;
using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class TeamPermission
    {
        public TeamPermission()
        {
            CreatedAt = DateTime.UtcNow.UtcToEasternTime();
        }

        public int Id { get; set; }
        public int TeamId { get; set; }
        public int PermissionId { get; set; }
        public DateTime CreatedAt { get; set; }
        public bool EnableVsDisable { get; set; }

        public virtual Team Team { get; set; }
        public virtual TeamRolePermission Permission { get; set; }
    }
}
