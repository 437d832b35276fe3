namespace TalleRex.Core.WebPortal.Dto.ConnectWise
{
    /// <summary>
    /// The daily sentiment scores of one customer.
    /// </summary>
    public sealed class CustomerSentimentSeriesUi
    {
        public string CustomerId { get; set; } = string.Empty;
        public string CustomerName { get; set; } = string.Empty;
        /// <summary>
        /// Score keyed by day string.
        /// </summary>
        public Dictionary<string, double> DailyScores { get; set; } = new();
        /// <summary>
        /// The average of the daily scores; 0 when there are none.
        /// </summary>
        public double OverallAverageScore => DailyScores.Count == 0 ? 0 : DailyScores.Values.Average();
    }
}
