namespace TalleRex.Providers.Base.Common
{
    /// <summary>
    /// One line of an <see cref="ExternalLog"/>.
    /// </summary>
    public class ExternalLogRecord
    {
        public DateTime Date { get; set; }
        public ExternalLogLevel Level { get; set; }
        public string Message { get; set; }

        public override string ToString()
        {
            return $"{Date:yyyy-MM-dd HH:mm:ss} [{Level}] {Message}";
        }
    }
}
