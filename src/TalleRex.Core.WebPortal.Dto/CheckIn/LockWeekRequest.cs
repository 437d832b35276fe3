using System.Text.Json.Serialization;

namespace TalleRex.Core.WebPortal.Dto.CheckIn
{
    /// <summary>
    /// Request model for locking/unlocking a work week
    /// </summary>
    public class LockWeekRequest
    {
        /// <summary>
        /// The Monday date of the week to lock
        /// </summary>
        public DateTime WeekDate { get; set; }
        
        /// <summary>
        /// Whether the user has acknowledged the low utilization warning
        /// </summary>
        public bool AcknowledgeLowUtilization { get; set; } = false;
    }
}
