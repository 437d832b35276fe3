/*
 * Lets the user create an email signature for an organization item identified by the packageId,
 * orgItemId and userId query values. Initialization builds an empty signature model tied to
 * OrgItemId, and the form edits it through SignatureContent. A valid submit sends the model to the
 * signature controller through the cascaded BackgroundActions, then navigates to the page given by
 * RedirectControl, and Cancel goes to that same page without saving. The page is shown with View
 * access, while the save button requires Edit access.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;

public class AddSignature() : ComponentBase
{
    /// <summary>
    /// These query values are read from the URL and are also used to rebuild the return URL in
    /// RedirectBack.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    public Control Control { get; set; }

    [Parameter]
    public Control RedirectControl { get; set; }

    /// <summary>
    /// Supplied by an ancestor component. The submit path uses it without a null check, so the page
    /// depends on that ancestor being present.
    /// </summary>
    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; }

    [Inject]
    public IOrganizationSignatureController SignatureController { get; set; }

    [Inject]
    protected NavigationManager NavigationManager { get; set; }

    [Inject]
    IJSRuntime Js { get; set; }

    private bool _isLoading;
    private bool _isUpdating;
    /// <summary>
    /// Created once in OnInitializedAsync and changed in place by the form, so the object submitted
    /// is the one the user edited.
    /// </summary>
    private EmailSignatureUi _model;

    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;

        _model = new EmailSignatureUi { OrgItemID = OrgItemId };

        await base.OnInitializedAsync();
        _isLoading = false;
    }

    /// <summary>
    /// Runs the add through BackgroundActions with localized start, success and error messages.
    /// Navigation happens only if that call returns without throwing; an exception is shown as a
    /// toast and the user stays on the form. _isUpdating drives the save button's busy state and is
    /// cleared on both paths.
    /// </summary>
    private async Task SubmitSignatureAsync()
    {
        _isUpdating = true;

        try
        {
            await BackgroundActions.RunActionAsync(
                async () => await SignatureController.AddEmailSignature(_model ?? new EmailSignatureUi { OrgItemID = OrgItemId }),
                LocalizationHelper.Localize<AddSignature>(this, "Init.AddSignature"),
                LocalizationHelper.Localize<AddSignature>(this, "Success.AddSignature"),
                LocalizationHelper.Localize<AddSignature>(this, "Error.AddSignature"));

            RedirectBack();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }

        _isUpdating = false;
    }

    /// <summary>
    /// Builds the return URL from RedirectControl and the same user, package and item ids the page
    /// was opened with.
    /// </summary>
    private void RedirectBack()
    {
        var detailsUrl =
            UrlInfo.BuildUrl(
                RedirectControl,
                UserId,
                PackageId,
                OrgItemId);
        NavigationManager.NavigateTo(detailsUrl);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control);
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(3, "AccessControl", Control);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// While loading, only a labelled spinner is shown. The form is rendered once the model exists.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder content)
    {
        if (_isLoading)
        {
            content.OpenComponent<Spinner>(6);
            content.AddComponentParameter(7, "DisplayLabel", true);
            content.CloseComponent();
            return;
        }

        content.OpenComponent<EditForm>(8);
        content.AddComponentParameter(9, "Model", _model);
        content.AddComponentParameter(10, "OnValidSubmit",
            EventCallback.Factory.Create<EditContext>(this, new Func<Task>(SubmitSignatureAsync)));
        // The form's EditContext is ignored, and the fields are built from _model directly.
        content.AddAttribute(11, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
        content.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder form)
    {
        form.OpenComponent<SignatureContent>(12);
        form.AddComponentParameter(13, "Model", _model);
        form.AddComponentParameter(14, "PackageId", PackageId);
        form.AddComponentParameter(15, "OrgItemId", OrgItemId);
        form.CloseComponent();

        form.AddMarkupContent(16, "\r\n            ");

        form.OpenComponent<SubmitButtonsPanel>(17);
        form.AddComponentParameter(18, "ShowSaveButton", true);
        form.AddComponentParameter(19, "ShowCancelAndExitButton", true);
        form.AddComponentParameter(20, "IsSaveLoading", _isUpdating);
        form.AddComponentParameter(21, "SaveAccess", (AuthAccessType?)AuthAccessType.Edit);
        // Cancel navigates back without submitting the model.
        form.AddComponentParameter(22, "OnCancelAndExitClick", EventCallback.Factory.Create(this, new Action(RedirectBack)));
        form.CloseComponent();
    }
}
