/*
 * Blazor component that edits which policy ids are assigned to an Intune app, optionally scoped to
 * an org item. On initialisation it loads the ids through ApplicationsController and shows a
 * spinner until loading has ended. It then renders an edit form with a collapsible panel holding
 * an IntuneAppPoliciesList and a submit buttons panel. Model is shared state: the child list
 * receives it and hands back edits through a changed callback, and submit sends it to the
 * controller. After a plain save the ids and the child's statuses are reloaded, while
 * save-and-exit navigates to the parent control's URL.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices;

public class IntuneAppPolicies : ComponentBase
{
    [Inject]
    private IApplicationsController ApplicationsController { get; set; } = default!;
    
    [Inject]
    private CommonJS CommonJs { get; set; } = default!;
    
    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;
    
    [Parameter]
    public int? OrgItemId { get; set; }
    
    [Parameter]
    public int IntuneAppId { get; set; }
    
    [Parameter]
    [EditorRequired]
    public Control ParentControl { get; set; }

    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; } = default!;
    
    /// <summary>
    /// Replaced as a whole by LoadData and by the child's callback rather than changed in place; it
    /// stays an empty list if the first load fails.
    /// </summary>
    private List<int> Model { get; set; } = new List<int>();

    /// <summary>
    /// Starts true so the first render shows only the spinner; it is cleared after LoadData even
    /// when loading failed, because LoadData catches its own errors.
    /// </summary>
    private bool _isLoading = true;
    private bool _isUpdating;
    /// <summary>
    /// Assigned only by the reference capture in BuildFormContent, so it is null until the form has
    /// rendered once.
    /// </summary>
    private SubmitButtonsPanel _buttonsPanel = default!;
    IntuneAppPoliciesList? _policiesList;
    
    protected override async Task OnInitializedAsync()
    {
        await LoadData();
        _isLoading = false;
        await base.OnInitializedAsync();
    }

    private async Task LoadData()
    {
        try
        {
            // On failure the error is shown as a toast and Model keeps its previous value.
            Model = await ApplicationsController.GetPolicyIdsByIntuneAppId(OrgItemId, IntuneAppId);
        }
        catch (Exception error)
        {
            await ErrorHelper.ToastError(CommonJs, error, LocalizationHelper.Localize<IntuneAppPolicies>(this, "Error.LoadPolicies"));
        }
    }
    
    private async Task HandleSubmit()
    {
        _isUpdating = true;
        try
        {
            await BackgroundActions.RunActionAsync(() => ApplicationsController.SaveIntuneAppPolicies(OrgItemId, IntuneAppId, Model),
                LocalizationHelper.Localize<IntuneAppPolicies>(this, "Init.UpdatePolicies"),
                LocalizationHelper.Localize<IntuneAppPolicies>(this, "Success.UpdatePolicies"),
                string.Empty);
            
            // The button that triggered the submit decides between leaving the page and staying to
            // refresh.
            if (_buttonsPanel.IsSaveAndExitSubmit)
            {
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(ParentControl, null, null, OrgItemId), false);
            }
            else
            {
                // Reloads the saved ids from the server, then asks the child list to refresh its
                // statuses; the null check covers a list whose reference was never captured.
                await LoadData();
                if (_policiesList != null)
                {
                    await _policiesList.ReloadStatuses();
                }
            }
        }
        catch (Exception error)
        {
            await ErrorHelper.ToastError(CommonJs, error, LocalizationHelper.Localize<IntuneAppPolicies>(this, "Error.UpdatePolicies"));
        }
        finally
        {
            // Runs on success and failure alike, so the buttons leave their loading state after
            // each submit.
            _isUpdating = false;
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_isLoading)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<PortalEditForm>(1);
        builder.AddComponentParameter(2, "Model", Model);
        builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The EditContext argument is ignored; the form body is the same fragment on every render.
        builder.AddAttribute(4, "ChildContent", (RenderFragment<EditContext>)(_ => BuildFormContent));
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        // Sequence numbers 5–10 here, 11–16 in BuildPoliciesList and 18–23 below are distinct
        // literals, which Blazor's render-tree diffing relies on to match elements between
        // renders.
        builder.OpenComponent<CollapsedPanel>(5);
        builder.AddComponentParameter(6, "ThinLayout", false);
        builder.AddComponentParameter(7, "BodyClass", "panel-body-content");
        builder.AddAttribute(8, "Header", (RenderFragment)(header =>
            header.AddContent(9, LocalizationHelper.Localize<IntuneAppPolicies>(this, "Policies"))));
        builder.AddAttribute(10, "Body", (RenderFragment)BuildPoliciesList);
        builder.CloseComponent();

        builder.OpenComponent<SubmitButtonsPanel>(18);
        builder.AddComponentParameter(19, "ShowSaveButton", true);
        builder.AddComponentParameter(20, "ShowSaveAndExitButton", true);
        // The && stops before reading _buttonsPanel while _isUpdating is false, which avoids using
        // the still-null reference on the first form render.
        builder.AddComponentParameter(21, "IsSaveAndExitLoading", _isUpdating && _buttonsPanel.IsSaveAndExitSubmit);
        builder.AddComponentParameter(22, "IsSaveLoading", _isUpdating && !_buttonsPanel.IsSaveAndExitSubmit);
        builder.AddComponentReferenceCapture(23, panel => _buttonsPanel = (SubmitButtonsPanel)panel);
        builder.CloseComponent();
    }

    private void BuildPoliciesList(RenderTreeBuilder builder)
    {
        builder.OpenComponent<IntuneAppPoliciesList>(11);
        builder.AddComponentParameter(12, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(13, "IntuneAppId", IntuneAppId);
        builder.AddComponentParameter(14, "AssignedPolicyIds", Model);
        // Together with AssignedPolicyIds this forms a two-way binding: each edit in the child
        // replaces Model, which is what HandleSubmit saves.
        builder.AddComponentParameter(15, "AssignedPolicyIdsChanged",
            EventCallback.Factory.Create<List<int>>(this, (List<int> value) => Model = value));
        builder.AddComponentReferenceCapture(16, list => _policiesList = (IntuneAppPoliciesList)list);
        builder.CloseComponent();
    }
}
