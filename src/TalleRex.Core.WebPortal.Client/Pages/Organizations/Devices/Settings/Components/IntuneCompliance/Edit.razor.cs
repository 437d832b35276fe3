/*
 * Routed Blazor page that creates or edits an agentless Intune compliance profile for the
 * organization item given by the "id" and "orgItemId" query values. On init it loads all
 * compliance profiles as template sources. It then either fetches the existing profile or builds a
 * blank Windows/Corporate one, and fills a template dropdown with the templates matching the
 * profile's platform. The render tree is built by hand: a page container wraps an edit form
 * holding the export and apply-template controls, an ownership dropdown, the
 * IntuneComplianceEditor child and a submit panel. The handlers rely on the editor, form and panel
 * references captured while rendering.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.IntuneCompliance;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Newtonsoft.Json;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.IntuneCompliance;

/// <summary>
/// Only authorized users reach this page, rendered inside MainLayout at the compliance-profiles
/// edit route.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/devices/compliance-profiles/edit")]
public class Edit : ComponentBase
{
    /// <summary>
    /// A value of zero or less means a new profile is being created. After a successful save it is
    /// overwritten with the id the controller returns, so later saves update that record and the
    /// ownership dropdown becomes locked.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int ProfileId { get; set; }

    /// <summary>
    /// Copied into the blank profile, reapplied on every submit and used to build the
    /// back-navigation URL.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [CascadingParameter] public BackgroundActions BackgroundActions { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private IIntuneController Controller { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private CommonJS CommonJs { get; set; }

    /// <summary>
    /// Stays null while loading or if loading throws, and RenderPageContent shows a spinner instead
    /// of the form for as long as it is null.
    /// </summary>
    private IntuneComplianceAgentlessProfileUi? _profile;
    private EditForm? _editForm;
    private SubmitButtonsPanel? _buttonsPanel;

    private bool _isLoading;
    private bool _isUpdating;

    private IntuneComplianceEditor? _complianceEditor;

    /// <summary>
    /// Holds every fetched profile; only those whose platform matches the current profile are
    /// turned into dropdown items.
    /// </summary>
    private IntuneComplianceProfileUi[] _templates = [];
    private List<DropdownItem<int>> _complianceTemplates = [];
    /// <summary>
    /// Key 0 is the placeholder item, meaning no template is chosen.
    /// </summary>
    private int _selectedTemplate;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        _isLoading = true;

        try
        {
            // A single page of size int.MaxValue with empty ordering, filtering and platform
            // criteria requests the whole list at once; only the Data array is kept.
            _templates = (await Controller.GetIntuneComplianceProfiles(new IntuneCompliantsPagedFilter()
            {
                OrderBy = string.Empty,
                FilterColumn = string.Empty,
                FilterValue = string.Empty,
                PageIndex = 0,
                PageSize = int.MaxValue,

                Platforms = []
            })).Data;

            if (ProfileId > 0)
                _profile = await Controller.GetIntuneComplianceAgentlessProfile(ProfileId);
            else
            {
                // A new profile starts with no settings, an empty name, the Windows platform and
                // Corporate ownership, bound to the query's org item.
                _profile = new()
                {
                    Name = string.Empty,
                    Platform = IntuneSettingsPlatformTypeUi.Windows,
                    Ownership = IntuneDeviceOwnershipTypeUi.Corporate,
                    Settings = [],
                    OrgItemId = OrgItemId
                };
            }

            // Runs after _profile is assigned, because the template filter compares against its
            // platform.
            PopulateTemplates();

        }
        catch (Exception ex)
        {
            // Errors are shown as a toast, and _isLoading is still cleared below so the container
            // spinner stops.
            await ErrorHelper.ToastError(Js, ex);
        }

        _isLoading = false;
    }

    /// <summary>
    /// Example: for a Windows profile and templates {5: "A", Windows} and {7: "B", another
    /// platform}, the items become [(0, placeholder text), (5, "A")]. A null template name is shown
    /// as an empty label.
    /// </summary>
    private void PopulateTemplates()
    {
        _complianceTemplates =
        [
            new(0, LocalizationHelper.Localize<Edit>(this, "SelectTemplate"))
        ];

        _complianceTemplates.AddRange(_templates.Where(t => t.Platform == _profile?.Platform).Select(t =>
            new DropdownItem<int>(t.Id, t.Name ?? string.Empty)));

        // Returning the selection to the placeholder also disables the Apply button.
        _selectedTemplate = 0;
    }

    private async Task HandleSubmit(EditContext context)
    {
        // Both are set only after the first render and a completed load.
        if (_editForm == null || _profile == null) return;

        try
        {
            // The editor builds the profile to save, and it replaces the form model. The as-cast
            // yields null for any other profile type, and the method then returns without saving.
            _profile = await _complianceEditor!.PrepareProfile() as IntuneComplianceAgentlessProfileUi;
            if (_profile == null)
                return;

            // Reapplied so the saved profile always carries this page's org item, whatever the
            // editor produced.
            _profile.OrgItemId = OrgItemId;

            // Validation runs again because the model object was just replaced by the editor's
            // result.
            if (!await _editForm.Validate())
                return;

            _isUpdating = true;
            await BackgroundActions.RunActionAsync(async () =>
            {
                // The returned id is stored on both the page and the profile, so a later plain
                // Save edits the same record instead of adding another.
                ProfileId = await Controller.SetIntuneComplianceAgentlessProfile(_profile ?? new());

                if (_profile != null)
                    _profile.Id = ProfileId;
            }, ProfileId > 0 ? LocalizationHelper.Localize<Edit>(this, "Init.Edit") : LocalizationHelper.Localize<Edit>(this, "Init.Add"), ProfileId > 0 ? LocalizationHelper.Localize<Edit>(this, "Success.Edit") : LocalizationHelper.Localize<Edit>(this, "Success.Add"), "");

            // The panel records which button submitted the form; only Save and Exit leaves the
            // page.
            if (_buttonsPanel!.IsSaveAndExitSubmit)
                RedirectBack();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        // Also reached after a caught error, so the save buttons stop showing loading. The early
        // returns above happen before _isUpdating is set.
        _isUpdating = false;
    }

    void RedirectBack()
    {
        // Goes to the compliance profile list scoped to the same org item.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_AgentlessComplianceProfiles,
            orgItemId: OrgItemId));
    }

    private async Task ApplyTemplate()
    {
        // The placeholder key 0 matches a template only if some template's Id is 0.
        var selectedTemplate = _templates.FirstOrDefault(t => t.Id == _selectedTemplate);
        if (selectedTemplate != null && _complianceEditor != null)
        {
            await _complianceEditor.LoadTemplate(selectedTemplate);
            await JsHelper.ToastInfo(Js, LocalizationHelper.LocalizeFormat<Edit>(this, "Info.Template",
                selectedTemplate.Name));
        }
    }

    /// <summary>
    /// Invoked by the editor's PlatformChanged callback. It rebuilds the template list for the new
    /// platform and resets the selection, since templates for the old platform no longer apply.
    /// </summary>
    private void OnPlatformChanged()
    {
        PopulateTemplates();
        StateHasChanged();
    }

    private async Task ExportTemplate()
    {
        try
        {
            // The editor's export info is serialized with Newtonsoft.Json and offered for download
            // as "exported.json"; Any() skips the download when the serialized text is empty.
            var id = JsonConvert.SerializeObject(await _complianceEditor!.GetIntineComplianceExportInfo());
            if (id.Any())
                await CommonJs.SaveAs("exported.json", id);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Sequence numbers are fixed per call site so Blazor's diffing can match frames between
    /// renders; each must stay unique and unchanged.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_AgentlessComplianceProfilesEdit);
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(3, "AccessControl", Control.SpaceExchangeServer_AgentlessComplianceProfilesEdit);
        // The container receives Write as the access level for this page's control.
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Write);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderPageContent);
        builder.CloseComponent();
    }

    private void RenderPageContent(RenderTreeBuilder builder)
    {
        if (_profile == null)
        {
            builder.OpenComponent<Spinner>(6);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditForm>(7);
        builder.AddComponentParameter(8, "Model", _profile);
        // HandleSubmit runs only when the form's own validation passes.
        builder.AddComponentParameter(9, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The EditContext argument is ignored; the form content reads page fields directly.
        builder.AddAttribute(10, "ChildContent", (RenderFragment<EditContext>)(_ => RenderFormContent));
        builder.AddComponentReferenceCapture(56, value => _editForm = (EditForm)value);
        builder.CloseComponent();
    }

    private void RenderFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(11);
        builder.AddComponentParameter(12, "Class", "mb-4");
        builder.AddComponentParameter(13, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, ExportTemplate));
        // The export button shows a loading state only while the initial load is running.
        builder.AddComponentParameter(15, "IsLoading", _isLoading);
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(content =>
            content.AddContent(17, LocalizationHelper.Localize<Edit>(this, "Button.ExportTemplate"))));
        builder.CloseComponent();
        builder.AddMarkupContent(18, "\r\n            ");

        builder.OpenComponent<Dropdown<int>>(19);
        builder.AddComponentParameter(20, "Class", "mr-1 mb-4");
        builder.AddComponentParameter(21, "Items", (IEnumerable<DropdownItem<int>>)_complianceTemplates);
        builder.AddComponentParameter(22, "SelectedKey", _selectedTemplate);
        builder.AddComponentParameter(23, "SelectedKeyChanged",
            EventCallback.Factory.Create<int>(this, value => _selectedTemplate = value));
        builder.CloseComponent();
        builder.AddMarkupContent(24, "\r\n            ");

        builder.OpenComponent<Button>(25);
        builder.AddComponentParameter(26, "IconClass", "fas fa-check");
        builder.AddComponentParameter(27, "Class", "mb-4");
        // Applying is possible only once a real template (key 1 or higher) is selected.
        builder.AddComponentParameter(28, "Disabled", _selectedTemplate < 1);
        builder.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create(this, ApplyTemplate));
        builder.AddAttribute(30, "ChildContent", (RenderFragment)(content =>
            content.AddContent(31, LocalizationHelper.Localize<Edit>(this, "Button.ApplyTemplate"))));
        builder.CloseComponent();
        builder.AddMarkupContent(32, "\r\n            ");

        builder.OpenComponent<EditorWithLabelFor<IntuneDeviceOwnershipTypeUi?>>(33);
        // The expression ties the label and validation messages to the profile's Ownership
        // property.
        builder.AddComponentParameter(34, "For", (Expression<Func<IntuneDeviceOwnershipTypeUi?>>)(() => _profile!.Ownership));
        builder.AddComponentParameter(35, "ChildContent", (RenderFragment)RenderOwnership);
        builder.CloseComponent();
        builder.AddMarkupContent(41, "\r\n            ");

        builder.OpenComponent<IntuneComplianceEditor>(42);
        // The editor receives the same profile instance the form uses as its model.
        builder.AddComponentParameter(43, "Profile", (IntuneComplianceProfileBaseUi?)_profile);
        builder.AddComponentParameter(44, "PlatformChanged", EventCallback.Factory.Create(this, OnPlatformChanged));
        builder.AddComponentReferenceCapture(45, value => _complianceEditor = (IntuneComplianceEditor)value);
        builder.CloseComponent();
        builder.AddMarkupContent(46, "\r\n            ");

        builder.OpenComponent<SubmitButtonsPanel>(47);
        builder.AddComponentParameter(48, "ShowSaveButton", true);
        builder.AddComponentParameter(49, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(50, "ShowSaveAndExitButton", true);
        // The && short-circuit keeps _buttonsPanel from being dereferenced on the first render,
        // before its reference is captured, because _isUpdating is false then.
        builder.AddComponentParameter(51, "IsSaveAndExitLoading", _isUpdating && _buttonsPanel!.IsSaveAndExitSubmit);
        builder.AddComponentParameter(52, "IsSaveLoading", _isUpdating && !_buttonsPanel!.IsSaveAndExitSubmit);
        builder.AddComponentParameter(53, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectBack));
        builder.AddComponentParameter(54, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentReferenceCapture(55, value => _buttonsPanel = (SubmitButtonsPanel)value);
        builder.CloseComponent();
    }

    private void RenderOwnership(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DropdownEnum<IntuneDeviceOwnershipTypeUi>>(36);
        // Ownership is editable only while creating; once the profile has an id the dropdown is
        // disabled.
        builder.AddComponentParameter(37, "Disabled", ProfileId > 0);
        builder.AddComponentParameter(38, "Class", "d-block");
        builder.AddComponentParameter(39, "Value", _profile!.Ownership);
        builder.AddComponentParameter(40, "ValueChanged",
            EventCallback.Factory.Create<IntuneDeviceOwnershipTypeUi?>(this, value => _profile!.Ownership = value));
        builder.CloseComponent();
    }
}
