/*
 * A pool period with per-site date ranges, settings, results, sheet references and many child
 * collections. The constructor fills every collection with an empty list and creates Settings,
 * Result and ClosedResult, so a fresh instance can be read or added to without null checks. Date
 * ranges start as today taken as one whole day in local time.
 */
using System;
using System.Collections.Generic;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class PoolPeriod
    {
        public PoolPeriod()
        {
            SourcePoolCorrections = new List<PoolCorrection>();
            TargetPoolCorrections = new List<PoolCorrection>();
            ContractsOld = new List<PokerPoolContract>();
            Contracts = new List<PokerPoolContract>();

            // date is local midnight today, and each end date is built from its parts as
            // 23:59:59.999 of that day, so every range runs from 00:00:00.000 to 23:59:59.999. The
            // begin dates keep the Local kind of DateTime.Now.Date, while the constructed end
            // dates have DateTimeKind.Unspecified.
            DateTime date = DateTime.Now.Date;
            PokerStarsBeginDate = date;
            PokerStarsEndDate = new DateTime(date.Year, date.Month, date.Day, 23, 59, 59, 999);
            PartyPokerBeginDate = date;
            PartyPokerEndDate = new DateTime(date.Year, date.Month, date.Day, 23, 59, 59, 999);
            WinamaxBeginDate = date;
            WinamaxEndDate = new DateTime(date.Year, date.Month, date.Day, 23, 59, 59, 999);
            Settings = new PoolPeriodSettings();
            Result = new PoolPeriodResult();
            // Result and ClosedResult get separate instances, so a change to one does not show in
            // the other.
            ClosedResult = new PoolPeriodResult();
            WebPoolReportTops = new List<WebPoolReportTop>();
            ManualPaymentCases = new List<ManualPaymentCase>();
            PoolTransactions = new List<PoolTransaction>();
            PoolTransactionBalances = new List<PoolTransactionBalance>();
            ServicesRequests = new List<WebServiceRequest>();
            NextContractSettings = new List<NextContractSettings>();
            WalletConstraints = new List<WalletConstraint>();
        }

        public int Id { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// These five nullable times are left null by the constructor until assigned.
        /// </summary>
        public DateTime? PSContractAutoDuplication { get; set; }
        public DateTime? WXContractAutoDuplication { get; set; }
        public DateTime? PPContractAutoDuplication { get; set; }
        public DateTime? GGContractAutoDuplication { get; set; }
        public DateTime? IPContractAutoDuplication { get; set; }

        public DateTime PokerStarsBeginDate { get; set; }
        public DateTime PokerStarsEndDate { get; set; }
        public DateTime PartyPokerBeginDate { get; set; }
        public DateTime PartyPokerEndDate { get; set; }
        public DateTime WinamaxBeginDate { get; set; }
        public DateTime WinamaxEndDate { get; set; }

        public PoolPeriodSettings Settings { get; set; }
        public PoolPeriodResult Result { get; set; }
        public PoolPeriodResult ClosedResult { get; set; }

        public string StructureJson { get; set; }

        public string GoogleSheetId { get; set; }
        public string EvRaceGoogleSheetId { get; set; }
        public string CalcsGoogleSheetId { get; set; }
        public string TransGoogleSheetLink { get; set; }

        public byte[] RowVersion { get; set; }

        /// <summary>
        /// Every collection has a public setter, so code should not assume the constructor's List
        /// instances are still the ones held.
        /// </summary>
        public virtual ICollection<PoolCorrection> SourcePoolCorrections { get; set; }
        public virtual ICollection<PoolCorrection> TargetPoolCorrections { get; set; }
        public virtual ICollection<PokerPoolContract> ContractsOld { get; set; }
        public virtual ICollection<PokerPoolContract> Contracts { get; set; }
        public virtual ICollection<WebPoolReportTop> WebPoolReportTops { get; set; }
        public virtual ICollection<ManualPaymentCase> ManualPaymentCases { get; set; }
        public virtual ICollection<PoolTransaction> PoolTransactions { get; set; }
        public virtual ICollection<PoolTransactionBalance> PoolTransactionBalances { get; set; }
        public virtual ICollection<WebServiceRequest> ServicesRequests { get; set; }
        public virtual ICollection<NextContractSettings> NextContractSettings { get; set; }
        public virtual ICollection<WalletConstraint> WalletConstraints { get; set; }
    }
}
