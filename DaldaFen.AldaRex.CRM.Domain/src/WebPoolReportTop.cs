/*
 * A row in a pool period's top list with display name, avatar and period; PlayerABI, RelPoolEv,
 * RelPoolNw and RelSwing are each nullable, so a row can lack any of them.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class WebPoolReportTop
    {
        public int Id { get; set; }
        public int PoolId { get; set; }
        public int? UserId { get; set; }
        public string Avatar { get; set; }
        public double? PlayerABI { get; set; }
        public string DisplayName { get; set; }
        public string Period { get; set; }
        public decimal? RelPoolEv { get; set; }
        public decimal? RelPoolNw { get; set; }
        public decimal? RelSwing { get; set; }
        public DateTime? ModifiedAt { get; set; }
        public DateTime? CreatedAt { get; set; }

        public virtual PoolPeriod Pool { get; set; }
    }
}
