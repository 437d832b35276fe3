/*
 * Creates or edits one ESP profile for an org item and then deploys it, as a hand-built Blazor
 * page. Initialisation loads up to 1000 of the org item's profiles as templates for a dropdown. It
 * then either fetches the profile named by the "id" query value or builds a blank one. Applying a
 * template copies its settings onto the profile being edited. Submitting validates through the
 * captured form, saves (update or create) and deploys inside a background action. After a create,
 * the new id is written back to TemplateId, so any later save on the same page takes the update
 * path.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Devices;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;
using Button = TalleRex.Core.WebPortal.Components.FormControls.Button.Button;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.EspProfiles;

[Layout(typeof(MainLayout))]
[Route("/organizations/devices/esp-profiles/edit")]
[Authorize]
public class Edit : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int TemplateId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [CascadingParameter]
    public BackgroundActions BackgroundActions { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IIntuneController Controller { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    private IntuneEspProfileUi _profile;
    private List<IntuneEspProfileUi> _templates = new();
    private List<DropdownItem<int>> _templateItems = new();
    private int _selectedTemplateId;
    private EditForm _editForm;
    private SubmitButtonsPanel _buttonsPanel;
    private bool _isLoading = false;
    private bool _isUpdating = false;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        _isLoading = true;
        try
        {
            // Only one page of at most 1000 profiles is requested, so profiles beyond that never
            // appear as templates. A null Data yields an empty list rather than an exception.
            var tr = await Controller.GetEspProfiles(new TableSearchPagedFilter { PageSize = 1000 }, OrgItemId);
            _templates = tr.Data?.ToList() ?? new();
            PopulateTemplateItems();

            // A missing "id" query value binds as 0, so any id of 0 or below means create mode.
            if (TemplateId > 0)
            {
                _profile = await Controller.GetEspProfile(TemplateId);
            }
            else
            {
                _profile = new IntuneEspProfileUi
                {
                    OrgItemId = OrgItemId,
                    DisplayName = string.Empty,
                    InstallProgressTimeoutInMinutes = 60
                };
            }
        }
        catch (System.Exception ex)
        {
            // On failure the error is toasted and _profile can stay null, which keeps the page on
            // the spinner instead of the form.
            await ErrorHelper.ToastError(Js, ex);
        }
        // This runs after the catch, so the page spinner is cleared whether loading succeeded or
        // failed.
        _isLoading = false;
    }

    private void PopulateTemplateItems()
    {
        // Key 0 is the placeholder entry. ApplyTemplate and the Apply button both treat any key
        // below 1 as no selection.
        _templateItems = new List<DropdownItem<int>>
        {
            new(0, LocalizationHelper.Localize<Edit>(this, "SelectTemplate"))
        };
        _templateItems.AddRange(_templates.Select(t => new DropdownItem<int>(t.Id, t.DisplayName ?? string.Empty)));
        // Each rebuild of the list also resets the selection to the placeholder, so a stale key
        // cannot survive.
        _selectedTemplateId = 0;
    }

    private void ApplyTemplate()
    {
        // This returns without changes if there is no profile yet or the placeholder is chosen.
        if (_profile is null || _selectedTemplateId < 1) return;
        var t = _templates.FirstOrDefault(t => t.Id == _selectedTemplateId);
        // If the selected key matches no loaded template, nothing is applied.
        if (t is null) return;

        // Only settings are copied. Id, DisplayName and OrgItemId stay unchanged, so the profile
        // keeps its identity, its name and its org item.
        _profile.ShowInstallationProgress = t.ShowInstallationProgress;
        _profile.BlockDeviceSetupRetryByUser = t.BlockDeviceSetupRetryByUser;
        _profile.AllowDeviceResetOnInstallFailure = t.AllowDeviceResetOnInstallFailure;
        _profile.AllowLogCollectionOnInstallFailure = t.AllowLogCollectionOnInstallFailure;
        _profile.CustomErrorMessage = t.CustomErrorMessage;
        _profile.InstallProgressTimeoutInMinutes = t.InstallProgressTimeoutInMinutes;
        _profile.AllowDeviceUseOnInstallFailure = t.AllowDeviceUseOnInstallFailure;
        _profile.SelectedMobileAppIds = t.SelectedMobileAppIds;
        _profile.AllowNonBlockingAppInstallation = t.AllowNonBlockingAppInstallation;
        _profile.InstallQualityUpdates = t.InstallQualityUpdates;
        _profile.TrackInstallProgressForAutopilotOnly = t.TrackInstallProgressForAutopilotOnly;
        _profile.DisableUserStatusTrackingAfterFirstUser = t.DisableUserStatusTrackingAfterFirstUser;
        _profile.IsDefault = t.IsDefault;
    }

    private async Task HandleSubmit(EditContext context)
    {
        // Both values are filled only after the first render, through reference capture and
        // loading. Before that, submit does nothing.
        if (_editForm is null || _profile is null) return;
        // A failed validation returns before _isUpdating is set, so no button shows a loading
        // state.
        if (!await _editForm.Validate())
        {
            return;
        }

        // While this is true, the render tree marks whichever save button was pressed as loading.
        _isUpdating = true;
        try
        {
            // The message arguments are evaluated at the call, before the lambda runs. For a new
            // profile they therefore pick the create texts, even though the lambda sets TemplateId
            // above 0 afterwards.
            await BackgroundActions.RunActionAsync(
                async () =>
                {
                    // The query's OrgItemId is stamped onto the profile on every save, so a
                    // profile loaded by id is saved and deployed under this page's org item.
                    _profile.OrgItemId = OrgItemId;

                    if (TemplateId > 0)
                    {
                        await Controller.UpdateEspProfile(_profile);
                        await Controller.DeployEspProfile(OrgItemId, TemplateId);
                    }
                    else
                    {
                        // The id returned by the create is kept in TemplateId and on the profile,
                        // so a second Save without leaving the page updates rather than creating a
                        // duplicate.
                        TemplateId = await Controller.CreateEspProfile(_profile);
                        _profile.Id = TemplateId;
                        await Controller.DeployEspProfile(OrgItemId, TemplateId);
                    }
                },
                initMessage: TemplateId > 0
                    ? LocalizationHelper.Localize<Edit>(this, "Init.Edit")
                    : LocalizationHelper.Localize<Edit>(this, "Init.Deploy"),
                successMessage: TemplateId > 0
                    ? LocalizationHelper.Localize<Edit>(this, "Success.Edit")
                    : LocalizationHelper.Localize<Edit>(this, "Success.Deploy"),
                errorMessagePrefix: ""
            );

            // Only Save and Exit navigates away. Plain Save leaves the user on the page with the
            // saved profile.
            if (_buttonsPanel.IsSaveAndExitSubmit)
                RedirectBack();
        }
        catch (System.Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        // The flag is cleared after the catch, so the buttons stop loading even when saving fails.
        _isUpdating = false;
    }

    private void RedirectBack()
    {
        // The list page URL is rebuilt from the PackageId and OrgItemId query values that were
        // passed in, so the user returns to the same list context.
        var url = UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_EspProfiles,
            packageId: PackageId,
            orgItemId: OrgItemId);
        NavigationManager.NavigateTo(url);
    }

    /// <summary>
    /// The sequence numbers are fixed per source position, and Blazor uses them to diff renders.
    /// Keep them constant and unique when adding or moving components.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_EspProfilesEdit);
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(3, "AccessControl", Control.SpaceExchangeServer_EspProfiles);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Create);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(pageBuilder =>
        {
            // The spinner replaces the form until a profile exists, which includes the case where
            // loading failed.
            if (_profile is null)
            {
                pageBuilder.OpenComponent<Spinner>(6);
                pageBuilder.CloseComponent();
                return;
            }

            pageBuilder.OpenComponent<EditForm>(7);
            pageBuilder.AddComponentParameter(8, "Model", (object)_profile);
            pageBuilder.AddComponentParameter(9, "OnValidSubmit",
                EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            pageBuilder.AddAttribute(10, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<Dropdown<int>>(11);
                formBuilder.AddComponentParameter(12, "Class", "mr-1 mb-4");
                formBuilder.AddComponentParameter(13, "Items", (IEnumerable<DropdownItem<int>>)_templateItems);
                formBuilder.AddComponentParameter(14, "SelectedKey", _selectedTemplateId);
                // This manual two-way binding stores the chosen key. The re-render that follows
                // enables the Apply button once the key is 1 or higher.
                formBuilder.AddComponentParameter(15, "SelectedKeyChanged",
                    EventCallback.Factory.Create<int>(this, value => _selectedTemplateId = value));
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(16, "\r\n            ");

                formBuilder.OpenComponent<Button>(17);
                formBuilder.AddComponentParameter(18, "IconClass", "fas fa-check");
                formBuilder.AddComponentParameter(19, "Class", "mb-4");
                formBuilder.AddComponentParameter(20, "Disabled", _selectedTemplateId < 1);
                // ApplyTemplate changes _profile in place. EspProfileEditor receives that same
                // instance, so the copied values appear on the next render.
                formBuilder.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create(this, ApplyTemplate));
                formBuilder.AddAttribute(22, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(23, LocalizationHelper.Localize<Edit>(this, "Button.ApplyTemplate"));
                }));
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(24, "\r\n\r\n            ");

                formBuilder.OpenComponent<EspProfileEditor>(25);
                formBuilder.AddComponentParameter(26, "Profile", _profile);
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(27, "\r\n\r\n            ");

                formBuilder.OpenComponent<SubmitButtonsPanel>(28);
                formBuilder.AddComponentParameter(29, "ShowSaveButton", true);
                formBuilder.AddComponentParameter(30, "ShowCancelAndExitButton", true);
                formBuilder.AddComponentParameter(31, "ShowSaveAndExitButton", true);
                // The two loading flags are split by which button submitted, so only the button
                // that was pressed shows progress.
                formBuilder.AddComponentParameter(32, "IsSaveAndExitLoading", _isUpdating && _buttonsPanel.IsSaveAndExitSubmit);
                formBuilder.AddComponentParameter(33, "IsSaveLoading", _isUpdating && !_buttonsPanel.IsSaveAndExitSubmit);
                formBuilder.AddComponentParameter(34, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectBack));
                // Saving needs Edit rights for an existing profile and Create rights for a new
                // one. The page itself is gated on Create access.
                formBuilder.AddComponentParameter(35, "SaveAccess",
                    (AuthAccessType?)(TemplateId > 0 ? AuthAccessType.Edit : AuthAccessType.Create));
                // The captured panel tells HandleSubmit and the loading flags which save button
                // was used.
                formBuilder.AddComponentReferenceCapture(36, value => _buttonsPanel = (SubmitButtonsPanel)value);
                formBuilder.CloseComponent();
            }));
            // The captured form is what HandleSubmit calls Validate on. Without it, submit returns
            // early.
            pageBuilder.AddComponentReferenceCapture(37, value => _editForm = (EditForm)value);
            pageBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
