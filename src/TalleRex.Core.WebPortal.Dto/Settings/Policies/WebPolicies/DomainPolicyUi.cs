/*
 * Settings for domain lookups: a WHOIS API with a write-only key, direct WHOIS queries, external
 * DNS resolvers, the age limit for newly registered domains, and public suffix list syncing.
 */
using System.Security.Cryptography;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies
{
    public class DomainPolicyUi : PolicyUiBase
    {
        public bool WhoisApiEnabled { get; set; }

        [WriteOnlySecret]
        public string WhoisApiKey { get; set; } = string.Empty;

        public bool UseExistingWhoisApiKey { get; set; } = true;

        public int RefreshFrequencyDays { get; set; }

        public bool CreateNewWebsite { get; set; } = true;

        public bool CreateInstantAlias { get; set; } = true;

        public int WidgetSettingsDomainsExpiringThreshold { get; set; }

        /// <summary>
        /// 43 is the standard WHOIS TCP port.
        /// </summary>
        public int WhoisQueryPort { get; set; } = 43;

        public int WhoisQueryTimeoutMs { get; set; } = 600;

        public int WhoisQueryRetries { get; set; } = 10;

        /// <summary>
        /// 10,000 ms is 10 seconds, compared with 600 ms for WhoisQueryTimeoutMs.
        /// </summary>
        public int WhoisDirectTcpTimeoutMs { get; set; } = 10_000;

        /// <summary>
        /// A semicolon-separated list of IPv4 addresses; the default holds three.
        /// </summary>
        public string ExternalDnsResolvers { get; set; } = "8.8.8.8;8.8.4.4;1.1.1.1";

        public int ExternalDnsTimeoutMs { get; set; } = 3_000;

        public int ExternalDnsRetries { get; set; } = 1;

        public int NewlyRegisteredDomainDays { get; set; } = 30;

        public bool PublicSuffixAutoSync { get; set; }

        /// <summary>
        /// The public suffix list divides its rules into an ICANN section and a private section;
        /// this flag starts true.
        /// </summary>
        public bool PublicSuffixIncludePrivate { get; set; } = true;

        public string PublicSuffixLocalAdditions { get; set; } = string.Empty;
    }
}
