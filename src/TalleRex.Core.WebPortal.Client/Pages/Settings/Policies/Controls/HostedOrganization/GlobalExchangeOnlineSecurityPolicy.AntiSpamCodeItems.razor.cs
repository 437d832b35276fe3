/*
 * Builds two fixed lists of dropdown items, one for anti-spam language codes and one for region
 * codes, from the anti-malware policy defaults. Both lists are static, so they are built once and
 * shared by every instance of the policy control.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.HostedOrganization;

using System.Linq;
using Microsoft.AspNetCore.Components;
using global::TalleRex.Core.WebPortal.Client.Services;
using global::TalleRex.Core.WebPortal.Components.FormControls.Select2;
using global::TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using global::TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;

public partial class GlobalExchangeOnlineSecurityPolicy : ControlBase<GlobalExchangeOnlineSecurityPolicyUi>
{
    /// <summary>
    /// Value and Text are both the raw code, so the dropdown shows exactly the stored value, such
    /// as a code passing through unchanged.
    /// </summary>
    private static readonly Select2Item[] _antiSpamLanguageCodeItems =
        Microsoft365SecurityAntiMalwarePolicyDefaults.LanguageCodes
            .Select(c => new Select2Item { Value = c, Text = c })
            .ToArray();

    /// <summary>
    /// Same mapping as the language list; order follows the default region code sequence.
    /// </summary>
    private static readonly Select2Item[] _antiSpamRegionCodeItems =
        Microsoft365SecurityAntiMalwarePolicyDefaults.RegionCodes
            .Select(c => new Select2Item { Value = c, Text = c })
            .ToArray();

    [Inject]
    private IconsService I { get; set; } = null!;
}
