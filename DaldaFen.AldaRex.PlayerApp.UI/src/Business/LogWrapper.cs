/*
 * Abstract base that forwards error and info messages, exceptions, or both to an NLog Logger
 * supplied by the subclass, adding no formatting or filtering of its own.
 */
using NLog;
using System;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business
{
    public abstract class LogWrapper
    {
        Logger _logs;

        public LogWrapper(Logger logger)
        {
            _logs = logger;
        }

        /// <summary>
        /// Being private, this constructor makes every subclass pass a Logger to the public
        /// constructor.
        /// </summary>
        private LogWrapper() { } //disable default ctor

        public void Error(string message)
        {
            _logs.Error(message);
        }

        public void Error(Exception exception)
        {
            _logs.Error(exception);
        }

        public void Error(Exception exception, string message)
        {
            _logs.Error(exception, message);
        }

        public void Info(string message)
        {
            _logs.Info(message);
        }

        public void Info(Exception exception)
        {
            _logs.Info(exception);
        }

        public void Info(Exception exception, string message)
        {
            _logs.Info(exception, message);
        }
    }
}
