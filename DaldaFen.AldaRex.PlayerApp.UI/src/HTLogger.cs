/*
 * Wraps one NLog logger and the shared StreamLogger, so each call writes the message to the file
 * logger first and then queues it for streaming to the server. If queueing fails, the failure is
 * written to the file logger as an error and is not rethrown to the caller.
 */
using NLog;
using System;
using System.Reflection;

namespace DaldaFen.AldaRex.PlayerApp.UI
{
	public class HTLogger
	{
		private readonly string _name;
		private readonly Logger _fileLogger;
		private readonly StreamLogger _streamLogger;
		private readonly string _trackerVersion;

		public HTLogger(string name, Logger fileLogger, StreamLogger streamLogger)
		{
			_name = name;
			_fileLogger = fileLogger;
			_streamLogger = streamLogger;

			var version = Assembly.GetExecutingAssembly().GetName().Version;
			_trackerVersion = $"{version.Major}.{version.Minor}.{version.Build}";
		}

		public void Info(string message)
		{
			_fileLogger.Info(message);
			try
			{
				_streamLogger.Info(message, _name, _trackerVersion);
			}
			catch (Exception e)
			{
				_fileLogger.Error(e, "Failed to stream log.");
			}
		}

		public void Error(string message)
		{
			_fileLogger.Error(message);
			try
			{
				_streamLogger.Error(message, _name, _trackerVersion);
			}
			catch (Exception e)
			{
				_fileLogger.Error(e, "Failed to stream log.");
			}
		}

		public void Error(Exception exception, string message)
		{
			_fileLogger.Error(exception, message);
			try
			{
				_streamLogger.Error(exception, message, _name, _trackerVersion);
			}
			catch (Exception e)
			{
				_fileLogger.Error(e, "Failed to stream log.");
			}
		}

		public void Warning(Exception exception, string message)
		{
			_fileLogger.Warn(exception, message);
			try
			{
				_streamLogger.Warning(exception, message, _name, _trackerVersion);
			}
			catch (Exception e)
			{
				_fileLogger.Error(e, "Failed to stream log.");
			}
		}
	}
}
