/*
 * Registrar policy holding optional GoDaddy production and test settings, a top-level-domain array
 * that starts empty, and a TLD list string with no initializer, so it is null until set.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class DomainRegistrarPolicyUi : PolicyUiBase
{
    public GoDaddySettingsUi? GoDaddyProductionSettings { get; set; }
    public GoDaddySettingsUi? GoDaddyTestSettings { get; set; }
    public PolicyTopLevelDomainUi[] TopLevelDomains { get; set; } = [];
    public string TldList { get; set; }
}

public class GoDaddySettingsUi
{
    [LocRequired]
    public string? ApiUrl { get; set; }

    [WriteOnlySecret]
    public string? ApiKey { get; set; }
    /// <summary>
    /// Key and secret each have their own keep-existing flag, both defaulting to true, so the two
    /// secrets are tracked separately.
    /// </summary>
    public bool UseExistingApiKey { get; set; } = true;

    [WriteOnlySecret]
    public string? ApiSecret { get; set; }
    public bool UseExistingApiSecret { get; set; } = true;

    public DomainRegistrarEnvUi? Environment { get; set; }
    public string[] NameServers { get; set; } = [];
}
