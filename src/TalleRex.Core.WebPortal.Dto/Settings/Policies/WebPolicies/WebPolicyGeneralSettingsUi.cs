/*
 * General site switches for write permissions, directory browsing, parent paths, error output,
 * dedicated application pools, authentication, compression, CPU throttling, Let's Encrypt contact
 * and zone templates, all false by default.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies
{
    public class WebPolicyGeneralSettingsUi
    {
        public bool WritePermissionsEnabled { get; set; }

        public bool DirectoryBrowsingEnabled { get; set; }

        public bool ParentPathsEnabled { get; set; }

        public bool SendErrorsToBrowserEnabled { get; set; }

        public bool DedicatedApplicationPoolEnabled { get; set; }

        public bool AnonymousAccessEnabled { get; set; }

        public bool AuthWindowsIntegratedEnabled { get; set; }

        public bool AuthBasicEnabled { get; set; }

        public bool CompressionStaticEnabled { get; set; }

        public bool CompressionDynamicEnabled { get; set; }

        public bool CpuThrottlingEnabled { get; set; }

        public bool LetsEncryptUseSpaceOwnerEmail { get; set; }

        /// <summary>
        /// Nullable, unlike the bool switches, so an unset custom email reads as null.
        /// </summary>
        public string? LetsEncryptCustomEmail { get; set; }

        public bool IncludeZoneTemplateByDefault { get; set; }
    }
}
