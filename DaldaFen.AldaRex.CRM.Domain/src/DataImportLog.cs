/*
 * Log entry for one data import, recording its type, source, status, screen, file, details and
 * errors.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class DataImportLog
    {
        /// <summary>
        /// Only FileName is set here, so DateTime stays DateTime.MinValue until the caller assigns
        /// it.
        /// </summary>
        public DataImportLog()
        {
            FileName = null;
        }

        public int Id { get; set; }
        public DateTime DateTime { get; set; }
        public DataImportTypeEnum DataImportType { get; set; }
        public DataImportSourceEnum DataImportSource { get; set; }
        public DataImportStatusEnum DataImportStatus { get; set; }
        public string ScreenName { get; set; }
        public string FileName { get; set; }
        public long? FileLength { get; set; }
        public string Details { get; set; }
        public string Errors { get; set; }
    }
}
