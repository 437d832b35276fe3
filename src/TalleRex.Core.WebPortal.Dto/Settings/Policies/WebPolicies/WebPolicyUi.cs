/*
 * Gathers the whole web policy under one overridable root: general switches, defaults, parking
 * page, publishing profile, extensions, site folders, headers, rewrite rules, WordPress and file
 * manager settings, and name and password policies. Every nested object, list and array is created
 * on construction, so none of them is null on a new instance.
 */
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies
{
    public class WebPolicyUi : PolicyUiBase
    {
        public WebPolicyGeneralSettingsUi GeneralSettings { get; set; } = new();

        public WebPolicyDefaultSettingsUi Defaults { get; set; } = new();

        public WebPolicyParkingPageUi ParkingPage { get; set; } = new();

        public WebPublishingProfileUi WebPublishingProfile { get; set; } = new();

        /// <summary>
        /// One of three separate PasswordPolicyExtendedUi instances here, with
        /// RemoteManagementPasswordPolicy and SecWebFoldersUserPasswordPolicy; changing one leaves
        /// the other two unchanged.
        /// </summary>
        public PasswordPolicyExtendedUi WebPublishingPasswordPolicy { get; set; } = new();

        public PasswordPolicyExtendedUi RemoteManagementPasswordPolicy { get; set; } = new();

        public WebPolicyExtensionsUi Extensions { get; set; } = new();

        public UsernamePolicyUi AnonymousAccountNamePolicy { get; set; } = new();

        public UsernamePolicyUi VirtualDirectoriesNamePolicy { get; set; } = new();

        public UsernamePolicyUi SecWebFoldersUserNamePolicy { get; set; } = new();

        public PasswordPolicyExtendedUi SecWebFoldersUserPasswordPolicy { get; set; } = new();

        public UsernamePolicyUi SecWebFoldersGroupNamePolicy { get; set; } = new();

        public WebPolicySiteFoldersUi WebSiteFolders { get; set; } = new();

        public List<HttpHeaderUi> CustomHeaders { get; set; } = [];

        /// <summary>
        /// CommonHeadersUi derives from PolicyUiBase, so it carries its own Source and
        /// OverrideEnabled, nested inside this policy's.
        /// </summary>
        public CommonHeadersUi CommonHeaders { get; set; } = new();

        public UrlRewriteRuleUi[] UrlRewriteRules { get; set; } = [];

        public WebPolicyWordpressSettingsUi WordpressSettings { get; set; } = new();

        public FileManagerSettingsUi FileManagerSettings { get; set; } = new();
    }
}
