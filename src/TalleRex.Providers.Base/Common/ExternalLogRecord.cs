namespace TalleRex.Providers.Base.Common
{
    public class ExternalLogRecord
    {
        public DateTime Date { get; set; }

        public ExternalLogLevel Level { get; set; }

        public string Message { get; set; }
    }
}
