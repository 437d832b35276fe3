using System.Text.Json.Serialization;

namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    /// <summary>
    /// Result of validation before locking a week
    /// </summary>
    public class LockWeekValidationResult
    {
        /// <summary>
        /// Whether the week requires low utilization acknowledgment
        /// </summary>
        public bool RequiresUtilizationAcknowledgment { get; set; }
        
        /// <summary>
        /// Warning message to display to the user
        /// </summary>
        public string? Message { get; set; }
        
        /// <summary>
        /// Minimum utilization rate required
        /// </summary>
        public int MinUtilizationRate { get; set; }
        
        /// <summary>
        /// Current utilization rate for the week
        /// </summary>
        public decimal? CurrentUtilizationRate { get; set; }
    }
}
