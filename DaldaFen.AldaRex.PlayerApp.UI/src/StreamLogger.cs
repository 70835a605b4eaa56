/*
 * Buffers log entries in a thread-safe queue and sends them to the server through PlayerProfile in
 * batches. Each public logging method only builds a StreamLogDTO stamped with the player id, the
 * converted time, the session id and a level, then enqueues it. A background loop started by the
 * constructor runs a pass every 15 seconds: it asks which log types and levels are wanted, using a
 * cached answer up to 15 seconds old, sends the matching entries and drops the rest.
 * ForceSreamLogs runs one such pass on the caller's thread.
 */
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Extensions;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaldaFen.AldaRex.PlayerApp.UI
{
	public class StreamLogger
	{
		private DateTime _canStreamLastTime;
		private CanSendStreamLogsDTO _canStream;
		private readonly Task _sendStreamLogsTask;
		/// <summary>
		/// One id for this instance, attached to every entry it queues, so the entries from one run
		/// can be grouped.
		/// </summary>
		private readonly string _sessionGuid = Guid.NewGuid().ToString("N");
		private readonly ConcurrentQueue<StreamLogDTO> _pendingLogs = new ConcurrentQueue<StreamLogDTO>();

		public StreamLogger()
		{
			_sendStreamLogsTask = SendStreamLogs();
		}

		/// <summary>
		/// Returns the cached server answer unless none is cached or it is over 15 seconds old. If
		/// it was checked at 10:00:00, a call at 10:00:10 reuses it and a call at 10:00:16 asks
		/// again; a null answer is not kept, so the next call asks again.
		/// </summary>
		private CanSendStreamLogsDTO CanSendStreamLogs()
        {
			var now = DateTime.Now;
			var since = now - _canStreamLastTime;
			if (_canStream == null || since > TimeSpan.FromSeconds(15))
            {
				_canStream = PlayerProfile.Instance.CanSendStreamLogs();
				_canStreamLastTime = now;
			}
			return _canStream;
		}

		/// <summary>
		/// Runs for the life of the process; an exception in a pass is swallowed, and the loop
		/// still waits 15 seconds and tries again.
		/// </summary>
		private async Task SendStreamLogs()
		{
			while (true)
			{
				try
				{
					var canStream = CanSendStreamLogs();
					// Streaming is on only when the server lists at least one log type and at
					// least one level.
					if (canStream?.LogTypes != null && canStream?.LogTypes.Count > 0 && canStream?.LogLevels != null && canStream?.LogLevels.Count > 0)
                    {
						// Only the entries present at this moment are taken, so entries added
						// during the pass wait for the next one. An entry is kept only if both its
						// type and its level are allowed; the others are dequeued and dropped, not
						// put back.
						int cnt = _pendingLogs.Count;
						var streamLogs = new List<StreamLogDTO>();
						while (cnt > 0)
                        {
							cnt--;
							_pendingLogs.TryDequeue(out StreamLogDTO log);
							if (canStream.LogTypes.Contains(log.LogType) && canStream.LogLevels.Contains(log.LogLevel))
							{
								streamLogs.Add(log);
							}
						}
						if (streamLogs.Count > 0)
						{
							PlayerProfile.Instance.SendStreamLogs(new StreamLogListDTO { Logs = streamLogs });
						}
					}
					else
                    {
						// While streaming is off, the oldest entries are removed until at most
						// 1000 remain, so the queue stays bounded.
						while (_pendingLogs.Count > 1000)
                        {
							_pendingLogs.TryDequeue(out StreamLogDTO log);
						}
					}
				}
				catch
				{
					// error when sending logs
				}
				// waiting 15 seconds
				await Task.Delay(TimeSpan.FromSeconds(15));
			}
		}

		/// <summary>
		/// Runs the same pass as the background loop once, synchronously, for example at shutdown;
		/// any error is swallowed.
		/// </summary>
		public void ForceSreamLogs()
		{
			try
			{
				var canStream = CanSendStreamLogs();
				if (canStream?.LogTypes != null && canStream?.LogTypes.Count > 0 && canStream?.LogLevels != null && canStream?.LogLevels.Count > 0)
				{
					int cnt = _pendingLogs.Count;
					var streamLogs = new List<StreamLogDTO>();
					while (cnt > 0)
					{
						cnt--;
						_pendingLogs.TryDequeue(out StreamLogDTO log);
						if (canStream.LogTypes.Contains(log.LogType) && canStream.LogLevels.Contains(log.LogLevel))
						{
							streamLogs.Add(log);
						}
					}
					if (streamLogs.Count > 0)
                    {
						PlayerProfile.Instance.SendStreamLogs(new StreamLogListDTO { Logs = streamLogs });
					}
				}
			}
			catch
            {
				// ignore
            }
		}

		public void Info(string message, string loggerName, string trackerVersion)
		{
			_pendingLogs.Enqueue(new StreamLogDTO
			{
				PlayerId = PlayerId(),
				CreatedAt = DateTime.UtcNow.UtcToEasternTime(),
				LogType = LoggerToType(loggerName),
				LogLevel = StreamLogLevel.Information,
				ShortLogMessage = message,
				DetailLogMessage = null,
				HyperTrackerVersion = trackerVersion,
				SessionGuid = _sessionGuid
			});
		}

		public void Error(string message, string loggerName, string trackerVersion)
		{
			_pendingLogs.Enqueue(new StreamLogDTO
			{
				PlayerId = PlayerId(),
				CreatedAt = DateTime.UtcNow.UtcToEasternTime(),
				LogType = LoggerToType(loggerName),
				LogLevel = StreamLogLevel.Error,
				ShortLogMessage = message,
				DetailLogMessage = null, 
				HyperTrackerVersion = trackerVersion,
				SessionGuid = _sessionGuid
			});
		}

		/// <summary>
		/// Uses the exception's message as the short text. With a null exception the short text is
		/// null and the detail text is only a line break followed by "StackTrace: ".
		/// </summary>
		public void Error(Exception exception, string loggerName, string trackerVersion)
		{ 
			_pendingLogs.Enqueue(new StreamLogDTO
			{
				PlayerId = PlayerId(),
				CreatedAt = DateTime.UtcNow.UtcToEasternTime(),
				LogType = LoggerToType(loggerName),
				LogLevel = StreamLogLevel.Error,
				ShortLogMessage = exception?.Message,
				DetailLogMessage = exception?.ToString() + Environment.NewLine + "StackTrace: " + exception?.StackTrace,
				HyperTrackerVersion = trackerVersion,
				SessionGuid = _sessionGuid
			});
		}

		public void Info(Exception exception, string message, string loggerName, string trackerVersion)
		{
			_pendingLogs.Enqueue(new StreamLogDTO
			{
				PlayerId = PlayerId(),
				CreatedAt = DateTime.UtcNow.UtcToEasternTime(),
				LogType = LoggerToType(loggerName),
				LogLevel = StreamLogLevel.Information,
				ShortLogMessage = message,
				DetailLogMessage = exception?.ToString() + Environment.NewLine + "StackTrace: " + exception?.StackTrace,
				HyperTrackerVersion = trackerVersion,
				SessionGuid = _sessionGuid
			});
		}

		public void Error(Exception exception, string message, string loggerName, string trackerVersion)
		{
			_pendingLogs.Enqueue(new StreamLogDTO
			{
				PlayerId = PlayerId(),
				CreatedAt = DateTime.UtcNow.UtcToEasternTime(),
				LogType = LoggerToType(loggerName),
				LogLevel = StreamLogLevel.Error,
				ShortLogMessage = message,
				DetailLogMessage = exception?.ToString() + Environment.NewLine + "StackTrace: " + exception?.StackTrace,
				HyperTrackerVersion = trackerVersion,
				SessionGuid = _sessionGuid
			});
		}

		public void Warning(Exception exception, string message, string loggerName, string trackerVersion)
		{
			_pendingLogs.Enqueue(new StreamLogDTO
			{
				PlayerId = PlayerId(),
				CreatedAt = DateTime.UtcNow.UtcToEasternTime(),
				LogType = LoggerToType(loggerName),
				LogLevel = StreamLogLevel.Warning,
				ShortLogMessage = message,
				DetailLogMessage = exception?.ToString() + Environment.NewLine + "StackTrace: " + exception?.StackTrace,
				HyperTrackerVersion = trackerVersion,
				SessionGuid = _sessionGuid
			});
		}

		/// <summary>
		/// Null when no PlayerProfile instance exists; the entry is still queued.
		/// </summary>
		private int? PlayerId()
        {
			return PlayerProfile.Instance?.UserCrmID;
        }

		/// <summary>
		/// Maps the AppGlobal.Loggers names to stream types; any other name gives None.
		/// </summary>
		private StreamLogType LoggerToType(string loggerName)
        {
			switch (loggerName)
            {
				case AppGlobal.Loggers.LOGGER_NAME_BASE:
					return StreamLogType.BaseLogger;
				case AppGlobal.Loggers.LOGGER_NAME_DEBUG:
					return StreamLogType.DebugLogger;
				case AppGlobal.Loggers.LOGGER_NAME_SESSION_MODULE:
					return StreamLogType.SessionModuleLogger;
				case AppGlobal.Loggers.LOGGER_NAME_SESSION_TRACKER:
					return StreamLogType.SessionTrackerLogger;
				case AppGlobal.Loggers.LOGGER_NAME_SESSION_SERVER:
					return StreamLogType.SessionServerLogger;
				default:
					return StreamLogType.None;
			}
		}
	}
}
