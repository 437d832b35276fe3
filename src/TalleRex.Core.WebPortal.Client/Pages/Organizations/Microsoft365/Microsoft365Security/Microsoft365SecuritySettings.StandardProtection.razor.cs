/*
 * Supplies the localized option lists for the anti-spam dropdowns and runs the two steps of the
 * standard protection section: checking whether standard protection is configured, and applying
 * it. Both steps send OrgItemId and Model to Microsoft365SecuritySettingsController and store the
 * outcome in the page's shared flags. Repair configures first and then runs the check again, so
 * the status shown reflects the settings just applied.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Security;

// The page's attributes and injected services, its OrgItemId and its loading and standard protection
// flags are declared once, in Microsoft365SecuritySettings.razor.cs.
public partial class Microsoft365SecuritySettings : ComponentBase
{
    /// <summary>
    /// Each getter builds a new array on every read, so the labels follow the localizer's current
    /// culture. Each label is looked up with a key equal to the enum member's name.
    /// </summary>
    private DropdownItem<Microsoft365SecurityAntiSpamBulkSpamActionUi>[] AntiSpamBulkSpamActionDropdownItems
    {
        get
        {
            return
            [
                new(Microsoft365SecurityAntiSpamBulkSpamActionUi.AddXHeader, LocAntiSpamBulkSpamAction["AddXHeader"]),
                new(Microsoft365SecurityAntiSpamBulkSpamActionUi.Delete, LocAntiSpamBulkSpamAction["Delete"]),
                new(Microsoft365SecurityAntiSpamBulkSpamActionUi.ModifySubject, LocAntiSpamBulkSpamAction["ModifySubject"]),
                new(Microsoft365SecurityAntiSpamBulkSpamActionUi.MoveToJmf, LocAntiSpamBulkSpamAction["MoveToJmf"]),
                new(Microsoft365SecurityAntiSpamBulkSpamActionUi.NoAction, LocAntiSpamBulkSpamAction["NoAction"]),
                new(Microsoft365SecurityAntiSpamBulkSpamActionUi.Quarantine, LocAntiSpamBulkSpamAction["Quarantine"]),
                new(Microsoft365SecurityAntiSpamBulkSpamActionUi.Redirect, LocAntiSpamBulkSpamAction["Redirect"])
            ];
        }
    }

    /// <summary>
    /// Offers only three high-confidence phishing actions, fewer than the bulk spam list.
    /// </summary>
    private DropdownItem<Microsoft365SecurityAntiSpamHighConfidencePhishActionUi>[] AntiSpamHighConfidencePhishActionDropdownItems
    {
        get
        {
            return
            [
                new(Microsoft365SecurityAntiSpamHighConfidencePhishActionUi.MoveToJmf, LocAntiSpamHighConfidencePhishAction["MoveToJmf"]),
                new(Microsoft365SecurityAntiSpamHighConfidencePhishActionUi.Redirect, LocAntiSpamHighConfidencePhishAction["Redirect"]),
                new(Microsoft365SecurityAntiSpamHighConfidencePhishActionUi.Quarantine, LocAntiSpamHighConfidencePhishAction["Quarantine"])
            ];
        }
    }

    private DropdownItem<Microsoft365SecurityAntiSpamTestModeActionUi>[] AntiSpamTestModeActionDropdownItems
    {
        get
        {
            // These labels come from their own localizer, so keys such as AddXHeader resolve
            // separately from the bulk spam list's entries.
            return
            [
                new(Microsoft365SecurityAntiSpamTestModeActionUi.None, LocAntiSpamTestModeAction["None"]),
                new(Microsoft365SecurityAntiSpamTestModeActionUi.AddXHeader, LocAntiSpamTestModeAction["AddXHeader"]),
                new(Microsoft365SecurityAntiSpamTestModeActionUi.BccMessage, LocAntiSpamTestModeAction["BccMessage"])
            ];
        }
    }

    private DropdownItem<Microsoft365SecurityAntiSpamFilteringOptionUi>[] AntiSpamFilteringOptionDropdownItems
    {
        get
        {
            return
            [
                new(Microsoft365SecurityAntiSpamFilteringOptionUi.Off, LocAntiSpamFilteringOption["Off"]),
                new(Microsoft365SecurityAntiSpamFilteringOptionUi.On, LocAntiSpamFilteringOption["On"]),
                new(Microsoft365SecurityAntiSpamFilteringOptionUi.Test, LocAntiSpamFilteringOption["Test"])
            ];
        }
    }

    private async Task BindStandardProtectionSettings()
    {
        try
        {
            // The configured flag is replaced by the controller's answer for this organization and
            // Model. Details are revealed only after that check succeeds.
            _standardProtectionSettingsIsConfigured = await Microsoft365SecuritySettingsController.StandardProtectionSettingsIsConfigured(OrgItemId, Model);
            _standardProtectionSettingsShowDetails = true;
        }
        catch (Exception exc)
        {
            // On failure both flags keep their previous values. The exception is shown as a toast
            // and not rethrown, so callers carry on as if the call had returned.
            await ErrorHelper.ToastError(JS, exc, Loc["ErrorMessage.StandardProtectionSettingsLoading"], 5000);
        }
    }

    private async Task StandardProtectionSettingsRepair()
    {
        try
        {
            // Set before the configure call so the loading state covers both configuring and the
            // status reload.
            _isLoading = true;
            await Microsoft365SecuritySettingsController.StandardProtectionSettingsConfigure(OrgItemId, Model);
            // The bind method catches its own errors, so if the status reload fails its error
            // toast appears and the success toast below still follows.
            await BindStandardProtectionSettings();

            await JsHelper.ToastSuccess(JS, Loc["SuccessMessage.StandardProtectionSettingsRepair"], null, 5000);
        }
        catch (Exception exc)
        {
            await ErrorHelper.ToastError(JS, exc, Loc["ErrorMessage.StandardProtectionSettingsRepair"], 5000);
        }
        finally
        {
            // Cleared in finally so a failed configure call does not leave the page stuck in the
            // loading state.
            _isLoading = false;
        }
    }
}
