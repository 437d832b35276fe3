/*
 * Result of one public suffix sync: success and change flags, the versions before and after, a
 * message, and the list info, which is not null on a new instance.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies
{
    public class PublicSuffixSyncResultUi
    {
        public bool Success { get; set; }

        public bool Changed { get; set; }

        public string? VersionBefore { get; set; }

        public string? VersionAfter { get; set; }

        public string Message { get; set; } = string.Empty;

        public PublicSuffixListInfoUi Info { get; set; } = new();
    }
}
