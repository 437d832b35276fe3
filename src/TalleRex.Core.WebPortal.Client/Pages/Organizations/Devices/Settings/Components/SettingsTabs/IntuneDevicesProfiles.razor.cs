/*
 * Blazor component logic that fetches an organization item's Intune device profiles once, when the
 * component initializes, and lets the user either download a profile's content as a JSON file or
 * import it. Importing sends the profile's UTF-8 bytes to the devices controller with the selected
 * platform and hands the parsed settings to the parent through ImportClicked. Errors are caught
 * and shown as toasts instead of propagating.
 */
using System.Text;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;

public partial class IntuneDevicesProfiles
{
    [Inject] private IDevicesController DevicesController { get; set; } = null!;
    [Inject] private IJSRuntime Js {   get; set; } = null!;
    [Inject] private CommonJS CommonJs { get; set; } = null!;

    [Parameter, EditorRequired] public IntuneSettingsPlatformTypeUi Platform { get; set; }
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public EventCallback<ImportedIntuneSettingsUi> ImportClicked { get; set; }

    private IntuneDevicesProfileUi[] _profiles = []; 
    private bool _isLoading;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        
        try
        {
            _isLoading = true;
            
            // OrgItemId is read only here, so a later change to the parameter does not reload the
            // list.
            _profiles = await DevicesController.GetIntuneDevicesProfiles(OrgItemId);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        // Reset after the catch so the flag also clears when loading fails.
        _isLoading = false;
    }

    private async Task ExportProfile(IntuneDevicesProfileUi profile)
    {
        try
        {
            // Null content becomes an empty array, so nothing is saved for it.
            var arr = Encoding.UTF8.GetBytes(profile.Content ?? string.Empty);
            if(arr.Any())
            {
                // For OrgItemId 7 and profile name Base this saves IntuneProfile_7_Base.json.
                await CommonJs.SaveAs($"IntuneProfile_{OrgItemId}_{profile.Name}.json", arr);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private bool _isProfileLoading = false;

    private async Task ImportProfile(IntuneDevicesProfileUi profile)
    {
        try
        {
            _isProfileLoading = true;
            await JsHelper.ToastInfo(Js, LocalizationHelper.Localize<IntuneDevicesProfiles>(this, "Init.Import"));

            var arr = Encoding.UTF8.GetBytes(profile.Content ?? string.Empty);
            // Empty content skips the controller and the callback, but the success toast below
            // still shows.
            if(arr.Any())
            {
                var res = await DevicesController.LoadIntuneCatalogSettingsFromFile(arr, Platform);
                await ImportClicked.InvokeAsync(res);
            }

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<IntuneDevicesProfiles>(this, "Init.Success"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        // Cleared after the catch so a failed import also resets the flag.
        _isProfileLoading = false;
    }
}
