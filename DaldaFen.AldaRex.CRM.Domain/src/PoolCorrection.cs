/*
 * Links a source pool period, a target pool period and a contract tournament description, with its
 * figures held in Reliable.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class PoolCorrection
    {
        public int Id { get; set; }
        public int SourcePoolId { get; set; }
        public int TargetPoolId { get; set; }
        public int CntTournDescId { get; set; }
        public CorrectionDetails Reliable { get; set; }

        public virtual PoolPeriod SourcePool { get; set; }
        public virtual PoolPeriod TargetPool { get; set; }
        public virtual ContractTournDescription CntTournDesc { get; set; }

        /// <summary>
        /// True when the three link IDs match and, unless ignoreRecordID is set, the Ids match too;
        /// Reliable is never compared. Example: Ids 3 and 7 with equal links give true only with
        /// ignoreRecordID true.
        /// </summary>
        public bool IsSameRecord(PoolCorrection record, bool ignoreRecordID)
        {
            return (ignoreRecordID || this.Id == record.Id) &&
                this.CntTournDescId == record.CntTournDescId &&
                this.SourcePoolId == record.SourcePoolId &&
                this.TargetPoolId == record.TargetPoolId;
        }
    }
}
