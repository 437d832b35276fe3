using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;

/// <summary>
/// The global exchange online security policy
/// </summary>
public class GlobalExchangeOnlineSecurityPolicyUi : PolicyUiBase
{
    /// <summary>
    /// Gets or sets the safe links do not rewrite urls.
    /// </summary>
    /// <value>The safe links do not rewrite urls.</value>
    public List<Microsoft365SecuritySafeLinksUrlsUi> SafeLinksDoNotRewriteUrls { get; set; } = [];
    /// <summary>
    /// Gets or sets the anti malware policy.
    /// </summary>
    /// <value>The anti malware policy.</value>
    public Microsoft365SecurityAntiMalwarePolicyUi AntiMalwarePolicy { get; set; } = new();
    /// <summary>
    /// Gets or sets the anti phish policy.
    /// </summary>
    /// <value>The anti phish policy.</value>
    public Microsoft365SecurityAntiPhishPolicyUi AntiPhishPolicy { get; set; } = new();
    /// <summary>
    /// Gets or sets the anti spam policy.
    /// </summary>
    /// <value>The anti spam policy.</value>
    public Microsoft365SecurityAntiSpamPolicyUi AntiSpamPolicy { get; set; } = new();
}
