/*
 * Holds process-wide application state: three working folders under the application base
 * directory, created when the class is first used, a one-shot shutdown routine, the shared set of
 * named loggers, and fixed user-facing error texts. Shutdown raises AppShutdown for subscribers,
 * then pushes pending stream logs, then ends the WPF application, so lines that subscribers log on
 * shutdown can still be sent to the server.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI
{
	static public class AppGlobal
	{
		public static event System.EventHandler AppShutdown = delegate{}; // delegate{} prevents from null exception if called

		/// <summary>
		/// Set by the first ShutdownApplication call, so any later call returns at once without
		/// raising the event or flushing again.
		/// </summary>
		private static bool isShutDownRequested = false;

		public static readonly string SETTINGS_FOLDER_PATH;
		public static readonly string TEMPORARY_FOLDER_PATH;
		public static readonly string LOGS_FOLDER_PATH;

		/// <summary>
		/// Runs once, before the first use of AppGlobal's own members, so the three folders exist
		/// before anything writes settings, temporary files or logs. For a base directory C:\App\
		/// the paths are C:\App\_settings, C:\App\_temp and C:\App\_logs.
		/// </summary>
		static AppGlobal()
		{
			SETTINGS_FOLDER_PATH = System.IO.Path.Combine(
				System.AppDomain.CurrentDomain.BaseDirectory, 
				"_settings");

			TEMPORARY_FOLDER_PATH = System.IO.Path.Combine(
				System.AppDomain.CurrentDomain.BaseDirectory,
				"_temp");

			LOGS_FOLDER_PATH = System.IO.Path.Combine(
				System.AppDomain.CurrentDomain.BaseDirectory,
				"_logs");

			if (!System.IO.Directory.Exists(SETTINGS_FOLDER_PATH))
            {
				System.IO.Directory.CreateDirectory(SETTINGS_FOLDER_PATH);
            }

			if (!System.IO.Directory.Exists(TEMPORARY_FOLDER_PATH))
			{
				System.IO.Directory.CreateDirectory(TEMPORARY_FOLDER_PATH);
			}

			if (!System.IO.Directory.Exists(LOGS_FOLDER_PATH))
			{
				System.IO.Directory.CreateDirectory(LOGS_FOLDER_PATH);
			}
		}

		public static void ShutdownApplication()
        {
			if (isShutDownRequested)
				return;

			isShutDownRequested = true;

			// The order matters: subscribers run first, then the stream queue is flushed, then the
			// application closes, so entries logged by a subscriber are still sent.
			AppShutdown?.Invoke(null, System.EventArgs.Empty);
			AppGlobal.Loggers.ForceSreamLogs();
			System.Windows.Application.Current.Shutdown();
		}
		
		/// <summary>
		/// Each of the five loggers writes to its own NLog logger and shares one StreamLogger, so
		/// all of them feed a single queue under one session id. StreamLogger.LoggerToType also
		/// matches these constant names; a name it does not match is streamed as
		/// StreamLogType.None.
		/// </summary>
		public static class Loggers
		{
			public const string LOGGER_NAME_BASE = "baseLogger";
			public const string LOGGER_NAME_DEBUG = "debugLogger";
			public const string LOGGER_NAME_SESSION_MODULE = "sessionModuleLogger";
			public const string LOGGER_NAME_SESSION_TRACKER = "sessionTrackerLogger";
			public const string LOGGER_NAME_SESSION_SERVER = "sessionServerLogger";

			public static void ForceSreamLogs()
			{
				_streamLogger.ForceSreamLogs();
			}

			/// <summary>
			/// Static initializers run in textual order, so these fields must stay above the
			/// properties below; if they were moved after them, the HTLogger instances would
			/// receive null.
			/// </summary>
			private static StreamLogger _streamLogger = new StreamLogger();
			private static NLog.Logger _baseLogger = NLog.LogManager.GetLogger(LOGGER_NAME_BASE);
			private static NLog.Logger _debugLogger = NLog.LogManager.GetLogger(LOGGER_NAME_DEBUG);
			private static NLog.Logger _sessionModuleLogger = NLog.LogManager.GetLogger(LOGGER_NAME_SESSION_MODULE);
			private static NLog.Logger _sessionTrackerLogger = NLog.LogManager.GetLogger(LOGGER_NAME_SESSION_TRACKER);
			private static NLog.Logger _sessionServerLogger = NLog.LogManager.GetLogger(LOGGER_NAME_SESSION_SERVER);

			public static HTLogger BaseLogger { get; } = new HTLogger(LOGGER_NAME_BASE, _baseLogger, _streamLogger);
			public static HTLogger DebugLogger { get; } = new HTLogger(LOGGER_NAME_DEBUG, _debugLogger, _streamLogger);
			public static HTLogger SessionModuleLogger { get; } = new HTLogger(LOGGER_NAME_SESSION_MODULE, _sessionModuleLogger, _streamLogger);
			public static HTLogger SessionTrackerLogger { get; } = new HTLogger(LOGGER_NAME_SESSION_TRACKER, _sessionTrackerLogger, _streamLogger);
			public static HTLogger SessionServerLogger { get; } = new HTLogger(LOGGER_NAME_SESSION_SERVER, _sessionServerLogger, _streamLogger);
		}

		public static class Errors
		{
			public static string TimeoutExceptionMessage => "Server is not responding. Please wait few minutes and try again.";
			public static string EndpointNotFoundExceptionMessage => "Can't connect to the server. Please wait few minutes and try again.";
		}
	}
}
