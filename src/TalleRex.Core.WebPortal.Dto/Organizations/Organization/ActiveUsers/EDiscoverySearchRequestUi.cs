/*
 * Describes an eDiscovery search over selected archives, with a report recipient and optional
 * date, keyword and address filters.
 */
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers
{
    public class EDiscoverySearchRequestUi
    {
        /// <summary>
        /// Defaults to an empty string, which [Required] rejects by default, so a request that
        /// omits the address fails validation.
        /// </summary>
        [Required]
        [EmailAddress]
        public string SendReportTo { get; set; } = string.Empty;

        public DateTime? DateFrom { get; set; }

        public DateTime? DateTo { get; set; }

        public string? KeywordRulesRaw { get; set; }

        public string? FromAddresses { get; set; }

        public string? ToCcAddresses { get; set; }

        public int[] ArchiveIds { get; set; } = [];
    }
}
