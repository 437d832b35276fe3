/*
 * Holds the item arrays for two dropdowns on the general Azure settings page, as one part of a
 * partial class.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSettings;

public partial class AzureSettingsGeneral
{
    /// <summary>
    /// Starts as an empty array, so the alert-setting dropdown always has an array to bind to.
    /// </summary>
    private DropdownSelectorItem<AlertSettingUi>[] _alertSettings = [];

    /// <summary>
    /// GDAP policy items are keyed by string, unlike the alert-setting items, which use the setting
    /// object itself as the key.
    /// </summary>
    private DropdownSelectorItem<string>[] _gdapPolicyItems = [];
}
