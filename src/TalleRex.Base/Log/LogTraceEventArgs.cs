using System.Diagnostics;
using System;

namespace TalleRex.Base.Log
{
    /// <summary>
    ///     Class LogTraceEventArgs.
    /// </summary>
    public class LogTraceEventArgs : EventArgs
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="LogTraceEventArgs" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="logLevelType">Type of the log level.</param>
        /// <param name="resultMessage">The result message.</param>
        public LogTraceEventArgs(string message, TraceLevel logLevelType, string resultMessage)
        {
            // Carries a message with its trace level. Exception stays null when this overload is
            // used.
            Message = message;
            LogLevelType = logLevelType;
            ResultMessage = resultMessage;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="LogTraceEventArgs" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exception">The exception.</param>
        /// <param name="logLevelType">Type of the log level.</param>
        /// <param name="resultMessage">The result message.</param>
        public LogTraceEventArgs(string message, Exception exception, TraceLevel logLevelType, string resultMessage)
        {
            // Same as the other overload, but it also carries the exception behind the message.
            // ResultMessage is stored apart from Message.
            Message = message;
            Exception = exception;
            LogLevelType = logLevelType;
            ResultMessage = resultMessage;
        }

        /// <summary>
        ///     Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        ///     Gets or sets the exception.
        /// </summary>
        /// <value>The exception.</value>
        public Exception Exception { get; set; }

        /// <summary>
        ///     Gets or sets the type of the log level.
        /// </summary>
        /// <value>The type of the log level.</value>
        public TraceLevel LogLevelType { get; set; }

        /// <summary>
        ///     Gets or sets the result message.
        /// </summary>
        /// <value>The result message.</value>
        public string ResultMessage { get; set; }
    }
}
