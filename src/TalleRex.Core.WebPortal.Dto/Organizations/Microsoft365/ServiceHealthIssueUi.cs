/*
 * Describes one service health issue: its classification, impact text and optional timestamps.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365
{
    public class ServiceHealthIssueUi
    {
        public ServiceHealthClassificationType ClassificationType { get; set; }
        /// <summary>
        /// Starts as an empty string, so readers get text rather than null.
        /// </summary>
        public string ImpactDescription { get; set; } = string.Empty;
        public DateTimeOffset? StartDateTime { get; set; }
        public DateTimeOffset? LastModifiedDateTime { get; set; }
    }
}
