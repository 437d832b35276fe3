/*
 * Loads whether security defaults are enabled for one organization item and reports the outcome to
 * the parent. On initialization it asks the injected controller using OrgItemId and writes the
 * answer into the parent-supplied Model. Any exception shows a localized error toast instead.
 * Either way, the component then marks itself loaded and notifies OnLoaded.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components;

public partial class EnableSecurityDefaults
{
    [Parameter, EditorRequired] public required AzureSecuritySettingsUi Model { get; set; }
    [Parameter, EditorRequired] public int OrgItemId { get; set; }
    [Parameter] public EventCallback<bool> OnLoaded { get; set; }
    [Parameter] public bool ReadOnly { get; set; }

    /// <summary>
    /// Set in the finally block, so it becomes true after a failed load as well as a successful
    /// one.
    /// </summary>
    private bool _isLoaded;

    protected override async Task OnInitializedAsync()
    {
        await BindSecurityDefaultsSettings();
        await base.OnInitializedAsync();
    }

    private async Task BindSecurityDefaultsSettings()
    {
        // Stays false unless the controller call returns without throwing, and that value is what
        // the parent receives.
        var loadSucceeded = false;
        try
        {
            Model.EmsSettingsSecurityDefaultsEnabled =
                await AzureSecuritySettingsController.IsSecurityDefaultsEnabled(OrgItemId);
            loadSucceeded = true;
        }
        catch (Exception exception)
        {
            await Js.ToastError(exception, L["ErrorMessage.SecurityDefaultsLoading"]);
        }
        finally
        {
            _isLoaded = true;
            // When the parent bound no handler, the notification is skipped without error.
            if (OnLoaded.HasDelegate)
            {
                // The parent receives true when the load succeeded and false when it failed.
                await OnLoaded.InvokeAsync(loadSucceeded);
            }
        }
    }
    
    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private  IStringLocalizer<EnableSecurityDefaults> L { get; set; }
    [Inject] private IAzureSecuritySettingsController AzureSecuritySettingsController { get; set; }
}
