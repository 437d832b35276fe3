/*
 * Code-behind for a Blazor password policy editor component. It receives a policy model and a set
 * of flags from its parent that decide which settings are shown. Its one action asks the
 * organization controller to repair password settings while a spinner is displayed, shows a
 * localized success or failure toast, and then tells the parent through a callback.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

public partial class PasswordPolicyEditor : ComponentBase
{
    [Inject] protected IconsService Icons { get; set; } = null!;
    [Inject] protected IOrganizationSharedController Controller { get; set; } = null!;
    [Inject] protected IJSRuntime JS { get; set; } = null!;

    [Parameter] public PasswordPolicyExtendedUi? Model { get; set; }
    /// <summary>
    /// Raised only after a successful repair, so the parent can reload or refresh its policy data.
    /// </summary>
    [Parameter] public EventCallback OnPolicyRepaired { get; set; }
    [Parameter] public bool AlwaysEnabled { get; set; }
    [Parameter] public bool ShowRequireMFA { get; set; }
    [Parameter] public bool ShowEnforcePasswordHistory { get; set; } = true;
    [Parameter] public bool ShowPasswordExpiration { get; set; } = true;
    [Parameter] public bool ShowLockoutSettings { get; set; }
    [Parameter] public bool ShowPasswordChangeNotification { get; set; }
    [Parameter] public bool ShowRepairSettingForOrganizations { get; set; } = true;
    [Parameter] public bool ShowOverrideSmsTwoFormIfUserHasMicrosoftMfa { get; set; } = true;
    [Parameter] public bool ShowInviteExpiredHours { get; set; } = true;
    [Parameter] public bool ShowBreachLookup { get; set; }

    protected async Task RepairPasswordPolicy()
    {
        try
        {
            // The spinner is disposed when the try block ends, including when an exception is
            // thrown, so it closes before the error toast appears.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            await Controller.RepairOrganizationsPasswordSettings();
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<PasswordPolicyEditor>(this, "Message_RepairSuccess"));
            if (OnPolicyRepaired.HasDelegate)
            {
                await OnPolicyRepaired.InvokeAsync();
            }
        }
        catch (Exception exception)
        {
            // Any exception from the spinner, the repair call, the success toast or the parent
            // callback ends up here. If the callback throws, the user sees the failure toast after
            // the success toast.
            await ErrorHelper.ToastError(JS, exception, LocalizationHelper.Localize<PasswordPolicyEditor>(this, "Message_RepairFailed"));
        }
    }
}
