/*
 * Membership of one player in one team with a role and an IsPlayer flag; CreatedAt is set on
 * construction from the current UTC time through UtcToEasternTime.
 */
using DaldaFen.AldaRex.CRM.Domain.Extensions;
using System;
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class TeamPlayer
    {
        public TeamPlayer()
        {
            CreatedAt = DateTime.UtcNow.UtcToEasternTime();
        }

        public int Id { get; set; }
        public int TeamId { get; set; }
        public int PlayerId { get; set; }
        public int RoleId { get; set; }
        public bool IsPlayer { get; set; }
        public DateTime CreatedAt { get; set; }

        public virtual Team Team { get; set; }
        public virtual Player Player { get; set; }
        public virtual TeamPlayerRole Role { get; set; }
    }
}
