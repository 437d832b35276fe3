/*
 * Three data holders with no logic: daily sentiment counts, a per-member count, and a widget
 * payload whose collections all start empty rather than null.
 */
namespace TalleRex.Core.WebPortal.Dto.ConnectWise
{
    public sealed class DailySentimentCountUi
    {
        /// <summary>
        /// Date is text, not a DateTime, so ordering or parsing depends on the format the producer
        /// writes.
        /// </summary>
        public string Date { get; set; } = string.Empty;
        public int PositiveCount { get; set; }
        public int NeutralCount { get; set; }
        public int NegativeCount { get; set; }
    }

    public sealed class MemberCountMetricUi
    {
        public string MemberIdentifier { get; set; } = string.Empty;
        public string MemberName { get; set; } = string.Empty;
        /// <summary>
        /// UserId is optional; a member with no linked user keeps null.
        /// </summary>
        public int? UserId { get; set; }
        public int Count { get; set; }
    }

    public sealed class SentimentWidgetDataUi
    {
        /// <summary>
        /// The keys use the default Dictionary comparer, which is ordinal and case-sensitive, so
        /// "a" and "A" are separate keys.
        /// </summary>
        public Dictionary<string, double> DailyAverageScores { get; set; } = new();
        public double PositiveScore { get; set; }
        public double NegativeScore { get; set; }
        public double NeutralScore { get; set; }
        public List<CustomerSentimentSeriesUi> TopCustomers { get; set; } = new();
        public List<CustomerSentimentSeriesUi> LowestCustomers { get; set; } = new();
        public List<ResourceSentimentSeriesUi> NegativePerResource { get; set; } = new();
        public List<DailySentimentCountUi> DailySentimentCounts { get; set; } = new();
        public List<TopContributorSentimentUi> TopPositiveContributors { get; set; } = new();
        public List<TopContributorSentimentUi> TopNegativeContributors { get; set; } = new();
    }
}
