/*
 * Backs a page that creates a Windows Autopilot template. On start it loads the locale choices,
 * then asks for a copy of the template given by the copyFromId query value. The form is filled
 * from that copy, or from fixed defaults when the copy comes back null. The form edits Model in
 * place, and choosing self-deploying mode overwrites seven of its fields. Submitting sends Model
 * to the add call, shows a success toast and returns to the template list.
 */
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.AutopilotProfiles.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Devices.WindowsAutopilotTemplates;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/windows-autopilot-templates/add")]
public partial class Add : WindowsAutopilotTemplateBase
{
    /// <summary>
    /// True only while OnInitializedAsync loads the locales and the copy; the finally block clears
    /// it even when a load throws.
    /// </summary>
    private bool _isInitialising;
    /// <summary>
    /// Set while HandleSubmit waits on the add call, and cleared in its finally block whether the
    /// call succeeds or fails.
    /// </summary>
    private bool _isLoading;

    [Inject] private IStringLocalizer<Add> Loc { get; set; } = null!;
    [Inject] private IconsService I { get; set; } = null!;

    /// <summary>
    /// Read from the copyFromId query string; when the query lacks it, the int keeps its default of
    /// 0, and that 0 is still passed to the copy call.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "copyFromId")] public int CopyFromId { get; set; }

	/// <summary>
	/// Null until OnInitializedAsync fills it; each entry shows a locale's Name and submits its
	/// Code.
	/// </summary>
	private TalleRex.Core.WebPortal.Components.FormControls.Select2.Select2Item[]? LocaleItems { get; set; }

    /// <summary>
    /// Starts as an empty object so the form has something to bind to during a render that Blazor
    /// can run before OnInitializedAsync finishes.
    /// </summary>
    private TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateUi Model { get; set; } = new();

    protected override async Task OnInitializedAsync()
    {
        _isInitialising = true;

        try
        {
            // The locales load first, so a failure here skips the copy and leaves Model as the
            // empty starting object.
            var localeList = await DevicesController.GetWindowsAutopilotTemplateLocaleList();
            LocaleItems = localeList
                .Select(item => new TalleRex.Core.WebPortal.Components.FormControls.Select2.Select2Item
                {
                    Text = item.Name,
                    Value = item.Code
                })
                .ToArray();
            // Only a non-null result is used as the form's starting data.
            var copiedData = await DevicesController.CopyWindowsAutopilotTemplate(null, CopyFromId);

            // A null copy falls back to a blank name, description and device-name template with
            // fixed choices. The seven fields that OnDeploymentModeSelected forces for
            // self-deploying get the same values here, so these defaults already agree with that
            // mode's rule.
            Model = copiedData ?? new()
            {
                Name = string.Empty,
                Description = string.Empty,
                Type = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateTypeUi.CloudAssigned,
                DeploymentMode = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateDeploymentModeUi.UserDriven,
                AzureAdJoinType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateAzureAdJoinTypeUi.MicrosoftEntraJoined,
                HybridAzureADJoinSkipConnectivityCheck = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateYesNoTypeUi.Yes,
                ShowMicrosoftSoftwareLicenseTerms = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateShowHideTypeUi.Hide,
                ShowPrivacySettings = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateShowHideTypeUi.Hide,
                HideChangeAccountOptions = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateShowHideTypeUi.Hide,
                UserAccountType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateUserAccountTypeUi.Standard,
                PreprovisioningAllowed = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateYesNoTypeUi.Yes,
                Locale = "os-default",
                KeyboardSelectionPageSkipped = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateYesNoTypeUi.No,
                ApplyDeviceNameTemplate = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateYesNoTypeUi.No,
                DeviceNameTemplate = string.Empty,
                ConvertAllTargetedDevicesToAutopilot = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateYesNoTypeUi.Yes,
                IsDefaultForNewDeviceSettings = false
            };
        }
        finally
        {
            // The exception from a failed load still leaves this method, so
            // base.OnInitializedAsync below runs only after both loads succeed.
            _isInitialising = false;
        }

        await base.OnInitializedAsync();
    }

    private async Task HandleSubmit()
    {
        try
        {
            _isLoading = true;

            // If the add call throws, the toast and ReturnBack are skipped and the catch shows the
            // error, leaving the user on the form with Model as it was.
            await DevicesController.AddWindowsAutopilotTemplate(Model);
            await JsHelper.ToastSuccess(Js, Loc["SuccessMessage"]);
            ReturnBack();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Only the self-deploying choice changes anything. It forces the join type, connectivity
    /// check, license terms, privacy settings, account options, account type and preprovisioning to
    /// fixed values. Picking another mode afterwards keeps those forced values and does not restore
    /// the earlier ones.
    /// </summary>
    private void OnDeploymentModeSelected(TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownItem<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateDeploymentModeUi> selectedType)
    {
        if (selectedType.Key == TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateDeploymentModeUi.SelfDeploying)
        {
            Model.AzureAdJoinType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateAzureAdJoinTypeUi.MicrosoftEntraJoined;
            Model.HybridAzureADJoinSkipConnectivityCheck = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateYesNoTypeUi.Yes;
            Model.ShowMicrosoftSoftwareLicenseTerms = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateShowHideTypeUi.Hide;
            Model.ShowPrivacySettings = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateShowHideTypeUi.Hide;
            Model.HideChangeAccountOptions = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateShowHideTypeUi.Hide;
            Model.UserAccountType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateUserAccountTypeUi.Standard;
            Model.PreprovisioningAllowed = TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateYesNoTypeUi.Yes;
        }
    }

    private void ReturnBack()
    {
        // Builds the list page URL from the index control key and navigates there; it is reached
        // only after a successful add.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.WindowsAutopilotTemplates_Index));
    }
}
