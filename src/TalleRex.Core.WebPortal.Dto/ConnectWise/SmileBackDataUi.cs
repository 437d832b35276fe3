/*
 * Plain data holder for a score over a date range, a response rate and review counts; ErrorMessage
 * is its only nullable member.
 */
namespace TalleRex.Core.WebPortal.Dto.ConnectWise
{
    public sealed class SmileBackDataUi
    {
        public double Score { get; set; }

        /// <summary>
        /// When unassigned, these DateTimeOffset values stay at MinValue, not null.
        /// </summary>
        public DateTimeOffset ScoreStartDate { get; set; }
        
        public DateTimeOffset ScoreEndDate { get; set; }

        public double ResponseRate { get; set; }
        
        public int RatedReviewsCount { get; set; }
        
        public int TotalReviewsCount { get; set; }

        public string? ErrorMessage { get; set; }
    }
}
