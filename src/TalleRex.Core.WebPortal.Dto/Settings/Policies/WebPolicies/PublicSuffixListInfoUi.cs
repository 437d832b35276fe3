/*
 * Reports the state of a public suffix list: its source, version and commit, the counts of ICANN,
 * private and local rules, when and by whom it was synced, and whether it is the embedded seed or
 * can be synced.
 */
using System.Security.Cryptography;
using System;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies
{
    public class PublicSuffixListInfoUi
    {
        public string SourceUrl { get; set; } = string.Empty;

        public string? Version { get; set; }

        public string? Commit { get; set; }

        public int IcannRuleCount { get; set; }

        public int PrivateRuleCount { get; set; }

        public int LocalRuleCount { get; set; }

        public DateTime? SyncedUtc { get; set; }

        public string? SyncedBy { get; set; }

        public bool IsEmbeddedSeed { get; set; }

        public bool CanSync { get; set; }
    }
}
