using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.DLL.Audit.Common;
using DaldaFen.AldaRex.DLL.Audit.PartyPoker;
using DaldaFen.AldaRex.PlayerApp.UI.Business.AutoMap;
using DaldaFen.AldaRex.PlayerApp.UI.Business.Extensions;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    /// <summary>
    /// All state is held in static fields, so every instance shares the same records, screen name
    /// and date range; a new instance replaces the logger and screen name for all of them.
    /// </summary>
    public class TempPartyPokerAuditHistorySender
    {
        /// <summary>Logger.</summary>
        private static HTLogger _logger;
        /// <summary>CRM service records.</summary>
        private static List<AuditRecordMapDTO> _serviceRecords;
        /// <summary>Screen name.</summary>
        private static ScreenNameDTO _serviceScreenName;
        /// <summary>Stating date.</summary>
        private static DateTime _fromDate;
        /// <summary>Ending date.</summary>
        private static DateTime _toDate;
        /// <summary>Calculated Rakeback</summary>
        private static decimal _rb;

        private string Tag(string funcName)
        {
            // The thread id is added so log lines from parallel tasks can be told apart.
            return $"[TempPartyPokerAuditHistorySender.{funcName}] [Thread id: {Thread.CurrentThread.ManagedThreadId}]";
        }

        /// <summary>
        /// Gets the prepared records for sending.
        /// </summary>
        public static List<AuditRecordMapDTO> Records => _serviceRecords;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="logger">Required logger.</param>
        /// <param name="serviceScreenName">Required screen name.</param>
        public TempPartyPokerAuditHistorySender(HTLogger logger, ScreenNameDTO serviceScreenName)
        {
            _logger = logger;
            _serviceScreenName = serviceScreenName;
        }

        /// <summary>
        /// Downloads audit logs from specific period of time and prepares them for the sending.
        /// </summary>
        /// <param name="service">Web service for the retrieving data.</param>
        /// <param name="username">Username.</param>
        /// <param name="password">Password.</param>
        /// <param name="fromDate">Starting date.</param>
        /// <param name="toDate">Ending date.</param>
        /// <param name="token">CancellationToken to handle the threads.</param>
        public async Task Download(
            PartyPokerWebService service,
            string username,
            string password,
            DateTime fromDate,
            DateTime toDate,
            CancellationToken token)
        {
            try
            {
                // The mirror address is refreshed before each request so the web service reaches a
                // working site.
                UpdatePartyPokerMirrorUrl();
                service.Authorize(username, password);
                DateTime dateNow = DateTime.UtcNow.UtcToEasternTime();
                _serviceRecords = (await service.GetAuditHistoryAsync(new DLL.Audit.Common.DatesRange(fromDate, toDate), token))
                    .Select(x => x.ToService())
                    .ToList();
                // The dates are stored only after the download succeeds, so a failed call leaves
                // the previous range paired with the previous records.
                _fromDate = fromDate;
                // Clamps the end date to the current Eastern time so the range sent never reaches
                // into the future; e.g. a requested end of Friday while it is Wednesday 10:00
                // Eastern becomes Wednesday 10:00. The start date is kept as passed.
                _toDate = toDate > dateNow ? dateNow : toDate;
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"{Tag(nameof(Download))} Failed to download.");
                throw;
            }
        }

        /// <summary>
        /// Downloads audit logs from specified period of time.
        /// </summary>
        /// <param name="service">Web service for retrieving data.</param>
        /// <param name="fromDate">Starting date.</param>
        /// <param name="toDate">Ending date</param>
        /// <param name="retrieveTournNumbers">Whether tournament numbers are retrieved as well.</param>
        /// <param name="token">CancellationToken to handle the threads.</param>
        public async Task<List<PartyPokerWebAuditHistory>> DownloadWebAuditHistory(PartyPokerWebService service, DateTime fromDate, DateTime toDate, bool retrieveTournNumbers, CancellationToken token)
        {
            try
            {
                UpdatePartyPokerMirrorUrl();
                if (retrieveTournNumbers)
                {
                    // The tournament-number variant is chosen only on request.
                    return await service.GetWebAuditHistoryWithTournNumbersAsync(new DLL.Audit.Common.DatesRange(fromDate, toDate), token);
                }
                else
                {
                    return await service.GetWebAuditHistoryAsync(new DLL.Audit.Common.DatesRange(fromDate, toDate), token);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"{Tag(nameof(DownloadWebAuditHistory))} Failed to download.");
                throw;
            }
        }

        /// <summary>
        /// Sends prepared audit logs.
        /// </summary>
        public async Task Send()
        {
            // Prevents sending empty data.
            if (_serviceRecords == null || _serviceRecords.Count == 0)
            {
                // A null or empty list means nothing was downloaded or it was already sent, so the
                // call ends quietly without contacting the CRM.
                return;
            }

            // Send
            try
            {
                await Task.Run(() =>
                {
                    AuditRecordMapListDTO dataToSend = new AuditRecordMapListDTO
                    {
                        ScreenName = _serviceScreenName,
                        Records = _serviceRecords,
                        FromDate = _fromDate,
                        ToDate = _toDate
                    };
                    PlayerProfile.Instance.SendAuditRecords(dataToSend);
                    // Clearing the records after a successful send makes a repeated Send return
                    // early instead of submitting the same batch again. If SendAuditRecords
                    // throws, the records stay in place for a retry. The rakeback of the records
                    // is kept first, for CalculateRakeBack after the send.
                    CalculateRakeBack();
                    _serviceRecords = null;
                });
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"{Tag(nameof(Send))} Failed to send.");
                throw;
            }
        }

        /// <summary>
        /// Calculates and returns the total Rakeback value.
        /// </summary>
        public static decimal CalculateRakeBack()
        {
            if (_serviceRecords != null)
            {
                // Only records whose action is the weekly cashback action are counted; e.g. two
                // such records of 12.50 and 7.25 give 19.75.
                _rb = _serviceRecords.Where(x => x.Action == PartyPokerConvention.WeeklyCashbackAction)
                    .Sum(x => x.Amount);
            }
            // When the records were cleared by Send, the last computed total is returned, so the
            // figure survives after sending.
            return _rb;
        }

        /// <summary>
        /// Updates the Partypoker realtime url with one of its mirror sites url.
        /// </summary>
        private void UpdatePartyPokerMirrorUrl()
        {
            string url = null;
            try
            {
                // A failed lookup is logged and ignored; the url stays null, the check below
                // fails, and the current mirror setting is kept.
                url = PlayerProfile.Instance.GetPartyPokerData().SiteMirrors.FirstOrDefault();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"{Tag(nameof(UpdatePartyPokerMirrorUrl))} Failed to update mirror url.");
            }

            if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                url = url.Replace("https://", "").Replace("www.", "");
                if (!string.IsNullOrWhiteSpace(url))
                {
                    AppSettings.Instance.PartyPokerMirrorUrl = url;
                }
            }
        }
    }
}
