using System.Text;

namespace TalleRex.Providers.Base.Common
{
    /// <summary>
    /// A log that an operation returns to its caller (across the server boundary), unlike the
    /// server's own log file. Info, Warning and Error append a record stamped with the UTC time and
    /// return the log itself, so a fresh log can be filled and handed on in one expression.
    /// </summary>
    public class ExternalLog
    {
        public List<ExternalLogRecord> Records { get; set; } = new List<ExternalLogRecord>();

        public ExternalLog Info(string message) => Add(ExternalLogLevel.Info, message);

        public ExternalLog WriteInfo(string message) => Info(message);

        public ExternalLog Warning(string message) => Add(ExternalLogLevel.Warning, message);

        public ExternalLog Error(string message) => Add(ExternalLogLevel.Error, message);

        private ExternalLog Add(ExternalLogLevel level, string message)
        {
            Records.Add(new ExternalLogRecord { Date = DateTime.UtcNow, Level = level, Message = message });
            return this;
        }

        /// <summary>One line per record: "date [Level] message".</summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            foreach (var record in Records)
                builder.AppendLine($"{record.Date:yyyy-MM-dd HH:mm:ss} [{record.Level}] {record.Message}");
            return builder.ToString();
        }
    }
}
