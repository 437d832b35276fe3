/*
 * Blazor component that frames a signature edit page around caller-supplied form fields.
 * BuildRenderTree nests a page container, a tab strip and an edit form, and it shows a spinner
 * instead of the tabs and form while Model is null. A valid submit is passed to the parent's
 * OnValidSubmit callback. The delete and cancel buttons call the signature controller or navigate
 * back to the page built from RedirectControl. The _isUpdating flag is shared between HandleSubmit
 * and the render code, which turns it into the save button's loading state.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement;

public class Edit<TEditorModel> : ComponentBase
{
	/// <summary>
	/// Set by HandleSubmit for the length of a submit and read at render time as the save button's
	/// IsSaveLoading value.
	/// </summary>
	private bool _isUpdating=false;
	/// <summary>
	/// Passed to the page container as ShowSpinner. It is true only while the base initialization
	/// call is awaited.
	/// </summary>
	private bool _isLoading = false;
	
	[Inject] public Core.WebPortal.Controllers.Organizations.Organization.IOrganizationSignatureController SignatureController { get; set; } = null!;
	
	[Inject] private Microsoft.JSInterop.IJSRuntime JS { get; set; } = null!;
	
	[Inject] protected NavigationManager NavigationManager { get; set; } = null!;

	[Parameter] public int PackageId { get; set; }

	[Parameter] public int OrgItemId { get; set; }

	[Parameter] public int UserId { get; set; }

	[Parameter] public int? SignatureId { get; set; }

	[Parameter] public TEditorModel Model { get; set; } = default!;

	[Parameter] public RenderFragment ChildContent { get; set; } = null!;

	[Parameter] public Control EditControl { get; set; }

	[Parameter] public Control UsersControl { get; set; }

	[Parameter] public Control? RedirectControl { get; set; }

	[Parameter] public EditTabs CurrentTab { get; set; }

	[Parameter] public EventCallback<Microsoft.AspNetCore.Components.Forms.EditContext> OnValidSubmit { get; set; }

	[Parameter] public string PageTitle { get; set; } = null!;

	[Parameter] public string? SignatureName { get; set; }

	/// <summary>
	/// Handed to the page container as a delegate. A SignatureName that is not blank replaces the
	/// supplied title, so an empty or whitespace name falls back to the title.
	/// </summary>
	private string GetTitle(string title)
    {
        if (!string.IsNullOrWhiteSpace(SignatureName))
        {
            return SignatureName;
        }
        return title;
    }

    protected override async Task OnInitializedAsync()
    {
        _isLoading = true;
        await base.OnInitializedAsync();
        _isLoading = false;

    }

    /// <summary>
    /// Handles the form submission.
    /// </summary>
    private async Task HandleSubmit(Microsoft.AspNetCore.Components.Forms.EditContext editContext)
    {
        // Raised before the spinner opens so the save button shows loading for the whole submit.
        _isUpdating = true;
        await using var spinner = await JsHelper.ShowSpinner(JS);

        // With no parent callback bound, the spinner still opens and closes, but nothing is saved.
        if (OnValidSubmit.HasDelegate)
        {
            try
            {
                await this.OnValidSubmit.InvokeAsync(editContext);
            }
            catch (Exception ex)
            {
                // Errors from the parent's save are shown as a toast and not rethrown, so the flag
                // reset below still runs.
                await ErrorHelper.ToastError(this.JS, ex);
            }
        }
        _isUpdating = false;
    }

    private void RedirectBack()
    {
        // The user id is included here, while tab URLs pass null for it. No extra query parameters
        // are added.
        var redirect = UrlInfo.BuildUrl(this.RedirectControl, this.UserId, this.PackageId, this.OrgItemId, null);
        NavigationManager.NavigateTo(redirect, false, false);
    }
    
    private Control GetControl(EditTabs currentTab)
    {
        // Only the Users tab maps to UsersControl. Every other tab, including any added to the
        // enum later, uses EditControl.
        return currentTab switch
        {
            EditTabs.Users => this.UsersControl,
            _ => this.EditControl
        };
    }

    private string GetTabPage(EditTabs tab)
    {
        var control = this.GetControl(tab);
        
        // The id is formatted with the invariant culture, so 42 becomes "42" in any locale. A new
        // signature with a null id passes a null value.
        var parameters = new QueryParams
        {
            { QueryParam.Id, this.SignatureId?.ToString(CultureInfo.InvariantCulture) },
        };
        return UrlInfo.BuildUrl(control, null, this.PackageId, this.OrgItemId, parameters);
    }

    private TalleRex.Core.WebPortal.Components.NavTabs.NavTabItem[] GetNavigationTabs()
    {
        // Users is left out of the strip. When CurrentTab is Users, no item is marked active.
        return Enum.GetValues<EditTabs>()
            .Where(x => x != EditTabs.Users).Select(x =>
                new TalleRex.Core.WebPortal.Components.NavTabs.NavTabItem
                {
                    Text = LocalizationHelper.Localize<EditTabs>(x),
                    IsActive = x == CurrentTab,
                    Url = this.GetTabPage(x)
                }).ToArray();
    }

    private async Task DeleteSignatureAsync()
    {
        // Deleting a signature that was never saved does nothing, not even a prompt.
        if (this.SignatureId == null)
        {
            return;
        }
        // If the user declines the browser confirm, the method returns before the spinner or the
        // server call.
        if (!await JsHelper.Confirm(this.JS, LocalizationHelper.Localize<Edit<TEditorModel>>(this, "DeleteSignatureConfirm")))
        {
            return;
        }
        await using var spinner = await JsHelper.ShowSpinner(this.JS);
        // SignatureId is checked at the start of the method, so Value is set here. The delete
        // button is hidden only on the Users tab, so any other tab can reach this method with a
        // null id, which returns without a confirm.
        await this.SignatureController.RemoveEmailSignatureById(this.SignatureId!.Value, OrgItemId);
        // Reached only if the controller call does not throw. A thrown error skips the toast and
        // the redirect.
        await JsHelper.ToastSuccess(this.JS, LocalizationHelper.Localize<Edit<TEditorModel>>(this, "Success.DeleteSignature"));
        // The spinner declared with await using is disposed when the method ends, which is after
        // this navigation is requested.
        this.RedirectBack();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.FormGroups.PageContainerExt>(0);
        // The same control drives both the page and its access check, so the Users tab checks
        // UsersControl rights.
        builder.AddComponentParameter(1, "Control", GetControl(CurrentTab));
        builder.AddComponentParameter(2, "GetTitle", new Func<string, string>(GetTitle));
        builder.AddComponentParameter(3, "ShowSpinner", _isLoading);
        builder.AddComponentParameter(4, "AccessControl", GetControl(CurrentTab));
        // The page needs Read access, while the save button below asks for Write through
        // SaveAccess.
        builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
        {
            // Without a model, only a labelled spinner renders, and the tabs, form and buttons are
            // left out.
            if (Model == null)
            {
                content.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Spinner>(7);
                content.AddComponentParameter(8, "DisplayLabel", true);
                content.CloseComponent();
                return;
            }

            content.OpenComponent<TalleRex.Core.WebPortal.Components.NavTabs.NavTabs>(9);
            content.AddComponentParameter(10, "Items", GetNavigationTabs());
            content.AddComponentParameter(11, "Class", "mb-3");
            content.CloseComponent();
            content.AddMarkupContent(12, "\r\n        ");
            content.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(13);
            content.AddComponentParameter(14, "Model", (object?)Model);
            // The form calls HandleSubmit only on a valid submit, and HandleSubmit then forwards
            // the EditContext to the parent.
            content.AddComponentParameter(15, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            content.AddAttribute(16, "ChildContent", (RenderFragment<EditContext>)(context => form =>
            {
                // The caller's fields render inside the form, before the button panel, so they
                // take part in its validation.
                form.AddContent(17, ChildContent);
                form.AddMarkupContent(18, "\r\n            ");
                form.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.SubmitButtonsPanel>(19);
                form.AddComponentParameter(20, "ShowSaveButton", true);
                form.AddComponentParameter(21, "ShowCancelAndExitButton", true);
                form.AddComponentParameter(22, "IsSaveLoading", _isUpdating);
                // This keeps delete off the Users tab. On other tabs a null id is handled inside
                // DeleteSignatureAsync.
                form.AddComponentParameter(23, "ShowDeleteButton", CurrentTab != EditTabs.Users);
                form.AddComponentParameter(24, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectBack));
                form.AddComponentParameter(25, "OnDeleteClick", EventCallback.Factory.Create(this, DeleteSignatureAsync));
                form.AddComponentParameter(26, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
                form.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
