namespace TalleRex.Providers.Base.Common
{
    /// <summary>
    /// A log that a provider call returns to its caller: the records are kept in the order written,
    /// and each write returns the log itself so writes can be chained.
    /// </summary>
    public class ExternalLog
    {
        public List<ExternalLogRecord> Records { get; set; } = new List<ExternalLogRecord>();

        public ExternalLog Info(string message)
        {
            return Add(ExternalLogLevel.Info, message);
        }

        public ExternalLog Warning(string message)
        {
            return Add(ExternalLogLevel.Warning, message);
        }

        public ExternalLog Error(string message)
        {
            return Add(ExternalLogLevel.Error, message);
        }

        private ExternalLog Add(ExternalLogLevel level, string message)
        {
            Records.Add(new ExternalLogRecord { Date = DateTime.Now, Level = level, Message = message });
            return this;
        }

        /// <summary>
        /// The records as text, one per line.
        /// </summary>
        public override string ToString()
        {
            return string.Join(Environment.NewLine, Records);
        }
    }
}
