// ReSharper disable InconsistentNaming

using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.AutopilotProfiles;

[Authorize]
[Layout(typeof(Client.Shared.MainLayout))]
[Route("/organizations/devices/windows-autopilot-profiles/edit")]
public partial class Edit
{
    [Inject]
    private IStringLocalizer<Edit> Loc { get; set; } = null!;

    [Inject]
    private Services.IconsService I { get; set; } = null!;

    /// <summary>
    /// True only while OnInitializedAsync loads the locale list and the profile; the finally block
    /// clears it even when a load throws.
    /// </summary>
    private bool _isInitialising = false;

    /// <summary>
    /// Set for the length of HandleSubmit and cleared in its finally block, so it resets whether
    /// the update succeeds or fails.
    /// </summary>
    private bool _isLoading = false;

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Together with OrgItemId, this selects the profile to load; PackageId is used only when
    /// building the return URL.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    private WindowsAutopilotTemplateUi Model { get; set; } = new();

    private DropdownSelectorItem<string>[] LocaleItems { get; set; } = null!;

    /// <summary>
    /// Read in HandleSubmit after a successful update to decide whether to leave the page, so it
    /// must be assigned before a submit runs.
    /// </summary>
    private SubmitButtonsPanel _buttonsPanel = null!;

    protected override async Task OnInitializedAsync()
    {
        _isInitialising = true;

        try
        {
            // Get locales.
            var localeListItems = await DevicesController.GetWindowsAutopilotTemplateLocaleList();

            // Each locale becomes a dropdown item whose value is its Code and whose display text
            // is its Name.
            LocaleItems = localeListItems.Select(item => new DropdownSelectorItem<string>
                                                         (
                                                                 item.Code, item.Name
                                                         ))
                                         .ToArray();

            // Get profile details.
            var getResult = await DevicesController.GetWindowsAutopilotTemplate(OrgItemId, Id);

            // On a missing profile the page warns, navigates away and returns early, leaving Model
            // as the empty instance and skipping base.OnInitializedAsync; the finally block still
            // clears the flag.
            if (getResult is null)
            {
                await JsHelper.ToastWarning(Js, Loc["NotFoundMessage"]);

                ReturnBack();

                return;
            }

            Model = getResult;
        }
        finally
        {
            _isInitialising = false;
        }

        await base.OnInitializedAsync();
    }

    private async Task HandleSubmit()
    {
        try
        {
            _isLoading = true;

            // The item id from the query string overwrites whatever the loaded model carried, so
            // the update always targets the organisation item in the URL.
            Model.ItemId = OrgItemId;

            await DevicesController.UpdateWindowsAutopilotTemplate(Model);

            await JsHelper.ToastSuccess(Js, Loc["SuccessMessage"]);

            // Only the save-and-exit button navigates away; a plain save keeps the user on the
            // page with the edited model.
            if (_buttonsPanel.IsSaveAndExitSubmit)
            {
                ReturnBack();
            }
        }
        catch (Exception exc)
        {
            // A failure in the update or in the success toast becomes an error toast, with no
            // navigation, so the user's edits stay in the form.
            await ErrorHelper.ToastError(Js, exc);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Only the self-deploying mode changes anything: it forces these join, visibility,
    /// account-type and pre-provisioning fields to fixed values, while any other mode leaves them
    /// as they are.
    /// </summary>
    private void OnDeploymentModeSelected(DropdownItem<WindowsAutopilotTemplateDeploymentModeUi> selectedType)
    {
        switch (selectedType.Key)
        {
            case WindowsAutopilotTemplateDeploymentModeUi.SelfDeploying:

                Model.AzureAdJoinType                   = WindowsAutopilotTemplateAzureAdJoinTypeUi.MicrosoftEntraJoined;
                Model.HybridAzureADJoinSkipConnectivityCheck= WindowsAutopilotTemplateYesNoTypeUi.No;
                Model.ShowMicrosoftSoftwareLicenseTerms = WindowsAutopilotTemplateShowHideTypeUi.Hide;
                Model.ShowPrivacySettings               = WindowsAutopilotTemplateShowHideTypeUi.Hide;
                Model.HideChangeAccountOptions          = WindowsAutopilotTemplateShowHideTypeUi.Hide;
                Model.UserAccountType                   = WindowsAutopilotTemplateUserAccountTypeUi.Standard;
                Model.PreprovisioningAllowed            = WindowsAutopilotTemplateYesNoTypeUi.No;

                break;
        }
    }

    private void ReturnBack()
    {
        // The return URL is built from the profiles-list control, a null second argument,
        // PackageId and OrgItemId.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_WindowsAutopilotProfiles, null, PackageId, OrgItemId));
    }
}
