/*
 * Creates or edits an Exchange mailbox plan for an organization item. Whether the query carries a
 * plan id decides which mode is used. In edit mode, initialization loads the existing plan into
 * the shared model that the form editor binds to. A form submit runs the add or update call
 * through the cascaded background action runner. Afterwards it navigates back to the plan list for
 * new plans, or when save-and-exit was used. The render tree is built by hand: a spinner while
 * loading, otherwise a form with the editor and a button panel whose captured reference is read
 * after submit.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.GlobalMailboxPlans;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Spinner = TalleRex.Core.WebPortal.Components.FormControls.Spinner;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.MailboxPlans;

/// <summary>
/// A missing orgItemId or packageId query value binds as 0, and a missing id leaves PlanId null.
/// </summary>
[Route("/organizations/exchange-server/mailbox-plans/edit")]
[Authorize]
[Layout(typeof(MainLayout))]
public class Edit : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Null means create mode and a value means edit mode. This one switch picks the page control,
    /// messages, controller call, redirect rule and whether save-and-exit is shown.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int? PlanId { get; set; }
    
    [CascadingParameter]
    public BackgroundActions BackgroundActions { get; set; }

    [Inject]
    private IMailboxPlansController Controller { get; set; }
    
    [Inject]
    private IInnerJS<Edit> Js { get; set; }
    
    [Inject]
    private NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Starts as an empty plan for create mode and is replaced by the loaded plan in edit mode. The
    /// same instance goes to the form and the editor, so edits land here and are what gets
    /// submitted.
    /// </summary>
    private ExchangeMailboxPlanUi _model = new();
    
    private bool _isLoading;
    private bool _isUpdating;
    /// <summary>
    /// Set by the reference capture when the form renders, and null before that. SubmitPlan reads
    /// it only in edit mode.
    /// </summary>
    private SubmitButtonsPanel? _buttonsPanel;

    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;
        try
        {
            // In create mode nothing is loaded and the empty model is kept.
            if (PlanId.HasValue)
            {
                var plan = await Controller.GetExchangeMailboxPlan(OrgItemId, PlanId.Value);
                _model = plan;
            }
        }
        catch (Exception e)
        {
            // If loading fails, the error is toasted and the form still renders, with the model
            // left as an empty plan.
            await ErrorHelper.ToastError(Js, e);
        }
        // Cleared after both success and failure, so the spinner always gives way to the form.
        _isLoading = false;
        await base.OnInitializedAsync();
    }
    
    private void RedirectBack()
    {
        var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_Mailboxplans, packageId: PackageId, orgItemId: OrgItemId);
        NavigationManager.NavigateTo(url);
    }
    
    private async Task SubmitPlan()
    {
        _isUpdating = true;
        try
        {
            var operationName = PlanId.HasValue
                ? this.Localize("Init.UpdatePlan")
                : this.Localize("Init.CreatePlan");
            
            var errorMessage = PlanId.HasValue
                ? this.Localize("Error.UpdatePlan")
                : this.Localize("Error.CreatePlan");
            
            var successMessage = PlanId.HasValue
                ? this.Localize("Success.UpdatePlan")
                : this.Localize("Success.CreatePlan");
            
            // Both lambdas read the _model field when they run, so the submit sends the model as
            // currently edited.
            Func<Task> action = PlanId.HasValue 
                ? async () => await Controller.UpdateExchangeMailboxPlan(OrgItemId, _model) 
                : async () => await Controller.AddExchangeMailboxPlan(OrgItemId, _model);

            await BackgroundActions.RunActionAsync(action, operationName, successMessage, errorMessage);
            
            // New plans always return to the list. Existing plans return only when save-and-exit
            // was clicked; plain save stays on the page. If the awaited run throws, the catch
            // skips the redirect.
            if (!PlanId.HasValue || _buttonsPanel!.IsSaveAndExitSubmit) RedirectBack();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        // Reset on both paths. It drives the loading state of both save buttons.
        _isUpdating = false;
    }

    /// <summary>
    /// The mode-specific control is passed to the page container, while access is checked against
    /// the plan list control.
    /// </summary>
    private Control GetControl()
    {
        if (PlanId.HasValue)
        {
            return Control.SpaceExchangeServer_EditMailboxPlan;
        }
        return Control.SpaceExchangeServer_AddMailboxplan;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", GetControl());
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(3, "AccessControl", Control.SpaceExchangeServer_Mailboxplans);
        // The page itself needs only Read access on the plan list control; saving is gated
        // separately by Write access on the button panel.
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(pageBuilder =>
        {
            if (_isLoading)
            {
                pageBuilder.OpenComponent<Spinner>(6);
                pageBuilder.CloseComponent();
                return;
            }

            pageBuilder.OpenComponent<EditForm>(7);
            pageBuilder.AddComponentParameter(8, "Model", (object)_model);
            pageBuilder.AddComponentParameter(9, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SubmitPlan));
            pageBuilder.AddAttribute(10, "ChildContent", (RenderFragment<EditContext>)(context => formBuilder =>
            {
                formBuilder.OpenComponent<MailboxPlanEditorContent>(11);
                formBuilder.AddComponentParameter(12, "Model", _model);
                formBuilder.CloseComponent();
                formBuilder.AddMarkupContent(13, "\r\n            ");
                formBuilder.OpenComponent<SubmitButtonsPanel>(14);
                formBuilder.AddComponentParameter(15, "ShowCancelAndExitButton", true);
                // Save-and-exit appears only in edit mode, because in create mode a plain save
                // already redirects.
                formBuilder.AddComponentParameter(16, "ShowSaveAndExitButton", PlanId.HasValue);
                formBuilder.AddComponentParameter(17, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
                formBuilder.AddComponentParameter(18, "ShowSaveButton", true);
                formBuilder.AddComponentParameter(19, "IsSaveLoading", _isUpdating);
                formBuilder.AddComponentParameter(20, "IsSaveAndExitLoading", _isUpdating);
                formBuilder.AddComponentParameter(21, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectBack));
                // Captured after each render so SubmitPlan can ask which save button triggered the
                // submit.
                formBuilder.AddComponentReferenceCapture(22, value => _buttonsPanel = (SubmitButtonsPanel)value);
                formBuilder.CloseComponent();
            }));
            pageBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
