/*
 * Creates or edits an Intune compliance template, with the template picked by the "id" query
 * value. On initialization it loads the profile from the controller when the id is positive, and
 * otherwise builds an empty Windows profile. The render tree wraps everything in a page container
 * that requires write access. It shows a spinner until a profile exists, then an edit form with an
 * export button, a name input, the compliance editor and the submit buttons. Submitting asks the
 * editor to prepare the profile, validates the form, saves through the background actions and
 * keeps the returned id, and returns to the template list when save-and-exit was clicked.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Devices.IntuneCompliance;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.IntuneCompliance;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/intune-compliance-templates/edit")]
public class Edit : ComponentBase
{
    #region Fields

    /// <summary>
    /// Profile bound to the form; it stays null when loading throws, so the page keeps showing the
    /// spinner.
    /// </summary>
    private IntuneComplianceProfileUi? _profile;

    private EditForm? _editForm;

    /// <summary>
    /// Captured only after the form content first renders, so reads of it during rendering must be
    /// guarded.
    /// </summary>
    private SubmitButtonsPanel? _buttonsPanel;

    private bool _isLoading;

    private bool _isUpdating;

    /// <summary>
    /// Captured editor reference, used both to prepare the profile on submit and to build the
    /// export data.
    /// </summary>
    private IntuneComplianceEditor? _complianceEditor;

    #endregion

    #region Properties & parameters

    /// <summary>
    /// Gets or sets the template id.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int TemplateId { get; set; }

    /// <summary>
    /// Gets or sets the notifications.
    /// </summary>
    [CascadingParameter]
    public BackgroundActions? BackgroundActions { get; set; }

    /// <summary>
    /// Gets or sts the navigation manager.
    /// </summary>
    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    /// <summary>
    /// Gets or sets the controller.
    /// </summary>
    [Inject]
    private IIntuneController Controller { get; set; } = default!;

    /// <summary>
    /// Gets or sets the js.
    /// </summary>
    [Inject]
    private IJSRuntime Js { get; set; } = default!;

    /// <summary>
    /// Gets or sets the common js.
    /// </summary>
    [Inject]
    private CommonJS CommonJs { get; set; } = default!;

    #endregion

    #region Methods

    /// <inheritdoc/>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Set before the first await so that the render Blazor performs while loading shows the
        // container spinner.
        this._isLoading = true;

        try
        {
            // An id of zero or below means a new template, so nothing is fetched.
            if (this.TemplateId > 0)
            {
                this._profile = await this.Controller.GetIntuneComplianceProfile(this.TemplateId);
            }
            else
            {
                this._profile = new IntuneComplianceProfileUi
                {
                    Name = string.Empty,
                    Platform = IntuneSettingsPlatformTypeUi.Windows,
                    Settings = [],
                };
            }
        }
        catch (Exception ex)
        {
            // The exception is swallowed after the toast, so the loading flag below is still
            // cleared.
            await ErrorHelper.ToastError(this.Js, ex);
        }

        this._isLoading = false;
    }

    /// <inheritdoc/>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers 0 to 39 are unique constants across all the render methods, which
        // Blazor needs to diff the tree correctly.
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.IntuneComplianceTemplates);
        builder.AddComponentParameter(2, "ShowSpinner", this._isLoading);
        builder.AddComponentParameter(3, "AccessControl", Control.IntuneComplianceTemplates);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)this.RenderPageContent);
        builder.CloseComponent();
    }

    private void RenderPageContent(RenderTreeBuilder builder)
    {
        // Until a profile exists there is nothing to bind the form to, so only a spinner is
        // rendered.
        if (this._profile == null)
        {
            builder.OpenComponent<Spinner>(6);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<EditForm>(7);
        builder.AddComponentParameter(8, "Model", this._profile);
        builder.AddComponentParameter(9, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, this.HandleSubmit));
        // The edit context is ignored; the fragment always renders the same form content.
        builder.AddComponentParameter(10, "ChildContent", (RenderFragment<EditContext>)(context => this.RenderFormContent));
        builder.AddComponentReferenceCapture(39, value => this._editForm = (EditForm)value);
        builder.CloseComponent();
    }

    private void RenderFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Button>(11);
        builder.AddComponentParameter(12, "Class", "mb-3");
        builder.AddComponentParameter(13, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, this.ExportTemplate));
        builder.AddComponentParameter(15, "IsLoading", this._isLoading);
        builder.AddComponentParameter(16, "ChildContent", (RenderFragment)(content => content.AddContent(17, this.Localize("Button.ExportTemplate"))));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(19);
        // The For expression points the label and its validation messages at the profile's Name
        // property.
        builder.AddComponentParameter(20, "For", (Expression<Func<string>>)(() => this._profile!.Name));
        builder.AddComponentParameter(21, "ChildContent", (RenderFragment)this.RenderNameInput);
        builder.CloseComponent();

        builder.OpenComponent<IntuneComplianceEditor>(26);
        // The same profile instance is handed to the editor, so the editor works on the object
        // this page later saves.
        builder.AddComponentParameter(27, "Profile", this._profile);
        builder.AddComponentReferenceCapture(28, value => this._complianceEditor = (IntuneComplianceEditor)value);
        builder.CloseComponent();

        builder.OpenComponent<SubmitButtonsPanel>(30);
        builder.AddComponentParameter(31, "ShowSaveButton", true);
        builder.AddComponentParameter(32, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(33, "ShowSaveAndExitButton", true);
        // The && short-circuits while not updating, so the panel reference is not dereferenced on
        // the first render, when it is still null.
        builder.AddComponentParameter(34, "IsSaveAndExitLoading", this._isUpdating && this._buttonsPanel!.IsSaveAndExitSubmit);
        builder.AddComponentParameter(35, "IsSaveLoading", this._isUpdating && !this._buttonsPanel!.IsSaveAndExitSubmit);
        builder.AddComponentParameter(36, "OnCancelAndExitClick", EventCallback.Factory.Create(this, this.RedirectBack));
        builder.AddComponentParameter(37, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentReferenceCapture(38, value => this._buttonsPanel = (SubmitButtonsPanel)value);
        builder.CloseComponent();
    }

    private void RenderNameInput(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TextInput<string>>(22);
        builder.AddComponentParameter(23, "Value", this._profile!.Name);
        // Writes straight into the profile, so the form model and the name input stay in sync
        // without a separate field.
        builder.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) =>
        {
            this._profile!.Name = value;
        }));
        builder.CloseComponent();
    }

    private async Task HandleSubmit(EditContext context)
    {
        // Submit can only proceed once the form reference is captured and a profile is loaded.
        if (this._editForm == null || this._profile == null)
        {
            return;
        }

        try
        {
            // The editor's prepared result replaces the profile before validation, so validation
            // and the save both use it.
            this._profile = await this._complianceEditor!.PrepareProfile() as IntuneComplianceProfileUi;

            // Returning here happens before the updating flag is set, so no button shows a loading
            // state.
            if (!await this._editForm.Validate())
            {
                return;
            }

            // Set before the save so the next render marks the button that was clicked as loading.
            this._isUpdating = true;

            // The messages are evaluated before the action runs. With TemplateId 0 the "Add" texts
            // are used, even though the save then assigns a new id.
            await this.BackgroundActions!.RunActionAsync(
                action: async () =>
                {
                    // Keeping the returned id makes a later save on the same page count as an
                    // edit: after a first save of a new template, TemplateId becomes positive.
                    this.TemplateId = await this.Controller.SetIntuneComplianceProfile(this._profile ?? new());

                    if (this._profile != null)
                    {
                        this._profile.Id = this.TemplateId;
                    }
                },
                initMessage: this.TemplateId > 0 ? this.Localize("Init.Edit") : this.Localize("Init.Add"),
                successMessage: this.TemplateId > 0 ? this.Localize("Success.Edit") : this.Localize("Success.Add"),
                errorMessagePrefix: string.Empty);

            // The panel records which button submitted the form; only save-and-exit leaves the
            // page.
            if (this._buttonsPanel!.IsSaveAndExitSubmit)
            {
                this.RedirectBack();
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(this.Js, ex);
        }

        // Reached after both a successful save and a caught error, so the buttons always leave the
        // loading state.
        this._isUpdating = false;
    }

    private void RedirectBack()
    {
        // Going back always leads to the templates list, whether or not anything was saved.
        var backUrl = UrlInfo.BuildUrl(Control.IntuneComplianceTemplates);

        this.NavigationManager.NavigateTo(backUrl);
    }

    private async Task ExportTemplate()
    {
        try
        {
            // The export data comes from the editor rather than from the controller.
            var exportInfo = await this._complianceEditor!.GetIntineComplianceExportInfo();
            var exportJson = JsonConvert.SerializeObject(exportInfo);

            // The file is offered only when the serialized text has at least one character.
            if (exportJson.Any())
            {
                // The download always uses the same fixed file name.
                await this.CommonJs.SaveAs("exported.json", exportJson);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(this.Js, ex);
        }
    }

    #endregion
}
