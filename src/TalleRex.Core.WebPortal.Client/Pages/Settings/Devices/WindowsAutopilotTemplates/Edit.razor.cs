/*
 * Backs a page that edits one Windows Autopilot template, chosen by the integer in the route. On
 * start it loads the locale choices, then loads the stored template into Model. Saving sends Model
 * to the update call, shows a toast and returns to the list. Deleting removes the template by id
 * and returns to the list with no toast. Save and delete each have their own busy flag, and
 * choosing self-deploying mode overwrites the same seven fields as on the add page.
 */
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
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
[Route("/settings/windows-autopilot-templates/edit/{windowsAutopilotTemplateId:int}")]
public partial class Edit : WindowsAutopilotTemplateBase
{
    private bool _isInitialising;
    private bool _isLoading;
    /// <summary>
    /// Kept apart from _isLoading so a delete in progress is tracked separately from a save;
    /// cleared in HandleDelete's finally block.
    /// </summary>
    private bool _isDeleteLoading;

    [Inject] private IStringLocalizer<Edit> Loc { get; set; } = null!;
    [Inject] private IconsService I { get; set; } = null!;

    /// <summary>
    /// Bound from the route; the :int constraint means the page matches only URLs whose last
    /// segment parses as an integer.
    /// </summary>
    [Parameter] public int WindowsAutopilotTemplateId { get; set; }

	private TalleRex.Core.WebPortal.Components.FormControls.Select2.Select2Item[]? LocaleItems { get; set; }

    /// <summary>
    /// Empty until the fetched template replaces it, so the form can bind during a render that
    /// comes before OnInitializedAsync finishes.
    /// </summary>
    private TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles.WindowsAutopilotTemplateUi Model { get; set; } = new();

    protected override async Task OnInitializedAsync()
    {
        _isInitialising = true;

        try
        {
            var localeList = await DevicesController.GetWindowsAutopilotTemplateLocaleList();
            LocaleItems = localeList
                .Select(item => new TalleRex.Core.WebPortal.Components.FormControls.Select2.Select2Item
                {
                    Text = item.Name,
                    Value = item.Code
                })
                .ToArray();
            // The fetched template replaces Model as a whole object.
            Model = await DevicesController.GetWindowsAutopilotTemplate(null, WindowsAutopilotTemplateId);
        }
        finally
        {
            // The exception from a failed load still propagates, so the base call below is reached
            // only after both loads succeed.
            _isInitialising = false;
        }

        await base.OnInitializedAsync();
    }

    private async Task HandleSubmit()
    {
        try
        {
            _isLoading = true;

            // On failure the toast and ReturnBack are skipped, and the catch shows the error while
            // the user stays on the form.
            await DevicesController.UpdateWindowsAutopilotTemplate(Model);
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

    private async Task HandleDelete()
    {
        try
        {
            _isDeleteLoading = true;

            // Deletes by the route id rather than by any id held in Model.
            await DevicesController.RemoveWindowsAutopilotTemplate(null, WindowsAutopilotTemplateId);
            // After a successful delete, ReturnBack goes to the templates list.
            ReturnBack();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isDeleteLoading = false;
        }
    }

    /// <summary>
    /// As on the add page, only self-deploying has an effect. Seven fields are forced to fixed
    /// values, and they are not restored if another mode is picked later.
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
        // Goes to the templates list: no page shows a single template but this one.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.WindowsAutopilotTemplates_Index));
    }
}
