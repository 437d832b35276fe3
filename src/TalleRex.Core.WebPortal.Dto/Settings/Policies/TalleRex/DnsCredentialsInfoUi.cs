/*
 * Holds one DNS provider's credentials; strings start empty and UseExistingApiToken starts true,
 * so a new instance pairs an empty token with that flag set.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class DnsCredentialsInfoUi
{
    public bool IsEnabled { get; set; }
    public string ProviderDisplayName { get; set; } = string.Empty;

    [WriteOnlySecret]
    public string ApiToken { get; set; } = string.Empty;
    public bool UseExistingApiToken { get; set; } = true;
    public string AccountId { get; set; } = string.Empty;
}
