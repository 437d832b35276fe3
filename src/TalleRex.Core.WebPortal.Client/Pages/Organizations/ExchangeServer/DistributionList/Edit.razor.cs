/*
 * Provides the shared shell for the distribution list edit pages, generic over the form's model
 * type. While the parent is loading it shows a spinner. When loading failed or no model exists, it
 * shows an error alert with a return button. Otherwise it shows a tab strip and a form that wraps
 * the parent's child content plus a panel of save buttons. Submitting runs the parent's populate
 * callback, then optional extra validation through the captured form, then the parent's save
 * callback, and finally a return to the listing when save-and-exit was used.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Globalization;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DistributionList;

[Authorize]
public class Edit<TEditorModel> : ComponentBase
{
    [Inject] private IJSRuntime JS { get; set; } = default!;
    [Inject] protected NavigationManager NavigationManager { get; set; } = default!;

    [Parameter] public int PackageId { get; set; }
    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int? DistributionListId { get; set; }

    [Parameter] public TEditorModel? Model { get; set; }
    [Parameter] public bool IsLoading { get; set; }
    [Parameter] public bool LoadFailed { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter] public EditTabs CurrentTab { get; set; }
    [Parameter] public EventCallback<EditContext> OnValidSubmit { get; set; }
    [Parameter] public EventCallback OnPopulateModel { get; set; }

    [Parameter]
    public bool ValidationRequired { get; set; }

    [Parameter] public string? PageTitle { get; set; }

    /// <summary>
    /// Shows both save buttons as loading while a submit is in progress.
    /// </summary>
    private bool _isUpdating;
    /// <summary>
    /// Both this and the form below are captured while the form renders; HandleSubmit dereferences
    /// them without null checks, relying on the form having rendered before it can be submitted.
    /// </summary>
    private SubmitButtonsPanel? _buttonsPanel;
    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm? _editForm;

    private async Task HandleSubmit(EditContext editContext)
    {
        _isUpdating = true;
        // The spinner handle may be null and is disposed only when present.
        var spinner = await JsHelper.ShowSpinner(JS);
        try
        {
            // Lets the page copy its inputs into Model before validation reads it.
            if (OnPopulateModel.HasDelegate)
            {
                await OnPopulateModel.InvokeAsync();
            }

            // Extra validation is opt-in; a failed result returns early, skipping the save
            // callback and the redirect, while finally still resets the loading flag and disposes
            // the spinner.
            if (ValidationRequired)
            {
                var validation = await _editForm!.Validate();
                if (!validation)
                {
                    return;
                }
            }

            if (OnValidSubmit.HasDelegate)
            {
                await OnValidSubmit.InvokeAsync(editContext);
            }

            // Save-and-exit leaves only after the save callback completes without throwing; a
            // plain Save stays on the page.
            if (_buttonsPanel!.IsSaveAndExitSubmit)
            {
                RedirectBack();
            }
        }
        finally
        {
            _isUpdating = false;
            if (spinner is not null)
            {
                await spinner.DisposeAsync();
            }
        }
    }

    private void RedirectBack()
    {
        // Returns to the distribution list listing for the same package and organization.
        var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_Dlists, packageId: PackageId, orgItemId: OrgItemId);
        NavigationManager.NavigateTo(url);
    }

    private static Control GetControl(EditTabs currentTab)
    {
        // Any tab without its own case, None included, maps to the permissions page.
        switch (currentTab)
        {
            case EditTabs.General:
                return Control.SpaceExchangeServer_DlistSettings;
            case EditTabs.EmailAddresses:
                return Control.SpaceExchangeServer_DlistAddresses;
            case EditTabs.MailFlow:
                return Control.SpaceExchangeServer_DlistMailflow;
            case EditTabs.MemberOf:
                return Control.SpaceExchangeServer_DlistMemberof;
            default:
                return Control.SpaceExchangeServer_DlistPermissions;
        }
    }

    private string GetTabPage(EditTabs tab)
    {
        var control = GetControl(tab);
        // The list id goes in the Id query parameter, formatted with the invariant culture so the
        // text does not depend on the user's locale; a null id gives a null value.
        return UrlInfo.BuildUrl(control, packageId: PackageId, orgItemId: OrgItemId, queryParams: new QueryParams
        {
            {
                QueryParam.Id, DistributionListId?.ToString(CultureInfo.InvariantCulture)
            }
        });
    }

    private NavTabItem[] GetNavigationTabs()
    {
        // One tab per EditTabs value except None, in the order Enum.GetValues returns; the tab
        // equal to CurrentTab is marked active.
        var tabs = Enum.GetValues<EditTabs>().Where(x => x != EditTabs.None)
            .Select(x => new NavTabItem
            {
                Text = x.Localize(),
                IsActive = x == CurrentTab,
                Url = GetTabPage(x)
            }).ToArray();
        return tabs;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        // The container's control follows the current tab, so this one shell serves every tab
        // page.
        builder.AddComponentParameter(1, "Control", GetControl(CurrentTab));
        builder.AddComponentParameter(2, "Class", "distribution-list-settings-page");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
    }

    private void BuildPageContent(RenderTreeBuilder builder)
    {
        // Loading takes precedence: neither the error nor the form is built while IsLoading is
        // true.
        if (IsLoading)
        {
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "distribution-list-settings-loading");
            builder.OpenComponent<Spinner>(7);
            builder.AddComponentParameter(8, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        // A null Model is handled as a load failure, so the form never receives a null model.
        if (LoadFailed || Model is null)
        {
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "distribution-list-settings-error");
            builder.OpenComponent<Alert>(12);
            builder.AddComponentParameter(13, "Style", AlertStyle.Danger);
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(15, LocalizationHelper.Localize(this, "LoadError"));
            }));
            builder.CloseComponent();
            builder.OpenComponent<Button>(17);
            builder.AddComponentParameter(18, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(19, "IconClass", "fas fa-arrow-left");
            builder.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create(this, RedirectBack));
            builder.AddAttribute(21, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(22, LocalizationHelper.Localize(this, "Return"));
            }));
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        builder.OpenComponent<NavTabs>(23);
        builder.AddComponentParameter(24, "Items", GetNavigationTabs());
        builder.AddComponentParameter(25, "Class", "mb-3");
        builder.CloseComponent();

        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(27);
        builder.AddComponentParameter(28, "Model", Model);
        // Submission from the form goes through HandleSubmit rather than straight to the parent's
        // OnValidSubmit.
        builder.AddComponentParameter(29, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The parent's fields render first, followed by the button panel, all inside the form's
        // EditContext.
        builder.AddAttribute(30, "ChildContent", (RenderFragment<EditContext>)(context => formContent =>
        {
            formContent.AddContent(31, ChildContent);
            formContent.OpenComponent<SubmitButtonsPanel>(33);
            formContent.AddComponentParameter(34, "ShowCancelAndExitButton", false);
            formContent.AddComponentParameter(35, "ShowSaveAndExitButton", true);
            formContent.AddComponentParameter(36, "ShowSaveButton", true);
            formContent.AddComponentParameter(37, "IsSaveLoading", _isUpdating);
            formContent.AddComponentParameter(38, "IsSaveAndExitLoading", _isUpdating);
            // Passes Write as the access level attached to the save buttons.
            formContent.AddComponentParameter(39, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
            formContent.AddComponentReferenceCapture(40, component => { _buttonsPanel = (SubmitButtonsPanel)component; });
            formContent.CloseComponent();
        }));
        // Captured so HandleSubmit can call Validate when ValidationRequired is set.
        builder.AddComponentReferenceCapture(41, component => { _editForm = (TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm)component; });
        builder.CloseComponent();
    }
}
