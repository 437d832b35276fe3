/*
 * Blazor page that adds or edits an Azure Log Analytics workspace monitor for an organization
 * item, using add mode when no positive id is in the query. Loading first fetches the item's Azure
 * subscriptions, then the workspaces of each subscription, and turns them into dropdown entries
 * keyed by workspace CustomerId. The model is then either created fresh or fetched, and its
 * WorkspaceId is matched against the loaded workspaces. Choosing a workspace updates the model and
 * the data collection rule section. Submitting validates, saves, shows a toast, then returns to
 * the list or reopens the saved monitor's edit URL.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.LogAnalytics;

[Layout(typeof(MainLayout))]
[Route("/organizations/azure/log-analytics/edit")]
[Route("/organizations/azure/log-analytics/add")]
[Authorize]
public partial class Edit : ComponentBase
{
    [Inject]
    public IJSRuntime Js { get; set; } = null!;

    [Inject]
    public IDevicesController DevicesController { get; set; } = null!;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private IMicrosoftOnlineSharedController MicrosoftOnlineSharedController { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int? Id { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    private bool _isLoading = true;
    /// <summary>
    /// Add mode when the query has no id or a non-positive one, e.g. id=0 or no id at all gives
    /// add, id=5 gives edit.
    /// </summary>
    private bool IsNewMonitor => !Id.HasValue || Id.Value <= 0;
    private AuthAccessType PageAccess => IsNewMonitor ? AuthAccessType.Add : AuthAccessType.Edit;
    private AuthAccessType SaveAccess => PageAccess;

    private AzureLogAnalyticsWorkspaceUi? _model;
    private DropdownSelectorItem<string>[] _azureWorkspaces = Array.Empty<DropdownSelectorItem<string>>();
    private AzureWorkspaceSimplifyUi[] _workspaces = Array.Empty<AzureWorkspaceSimplifyUi>();
    private bool _isSubmitting;
    private bool _saveAndExit;
    private string? _loadingError;
    /// <summary>
    /// Dereferenced with ! in HandleSubmit, so it must be bound before a submit runs.
    /// </summary>
    private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm? _editForm;
    /// <summary>
    /// Dereferenced with ! in OnWorkspaceChanged, so it must be bound before a workspace change
    /// arrives.
    /// </summary>
    private DataCollectionRuleSection? _dataCollectionRuleSection;
    private AzureWorkspaceSimplifyUi? _selectedWorkspace;
    /// <summary>
    /// This id, not the model's own value, is what HandleSubmit writes into the model just before
    /// saving.
    /// </summary>
    private string? _selectedWorkspaceId;

    protected override async Task OnInitializedAsync()
    {
        await LoadEditorAsync();
        await base.OnInitializedAsync();
    }

    private async Task LoadEditorAsync()
    {
        // Every field is reset first so that RetryLoading starts clean and no data from a failed
        // attempt is shown.
        _isLoading = true;
        _loadingError = null;
        _model = null;
        _selectedWorkspace = null;
        _selectedWorkspaceId = null;
        _azureWorkspaces = Array.Empty<DropdownSelectorItem<string>>();
        _workspaces = Array.Empty<AzureWorkspaceSimplifyUi>();

        try
        {
            var subscriptions = await MicrosoftOnlineSharedController.GetAzureSubscriptions(OrgItemId);
            _workspaces = await GetAzureWorkspaces(subscriptions);
            // Dropdown values are CustomerId, which is also the id stored as WorkspaceId; null ids
            // or names become empty strings.
            _azureWorkspaces = _workspaces
                .Select(workspace => new DropdownSelectorItem<string>(
                    workspace.CustomerId ?? string.Empty,
                    workspace.Name ?? string.Empty))
                .ToArray();

            // A new model starts with UseExistingPrimaryKey off; an existing one is fetched by
            // OrgItemId and Id.
            _model = IsNewMonitor
                ? new AzureLogAnalyticsWorkspaceUi
                {
                    UseExistingPrimaryKey = false
                }
                : await DevicesController.GetAzureLogAnalyticsWorkspace(OrgItemId, Id!.Value);

            _selectedWorkspace = Array.Find(_workspaces, workspace => workspace.CustomerId == _model.WorkspaceId);
            _selectedWorkspaceId = _selectedWorkspace?.CustomerId;
            _model.WorkspaceId = _selectedWorkspaceId;
        }
        catch (Exception ex)
        {
            // Any failure sets the error message and shows a toast; if it happens before the model
            // is assigned, _model stays null.
            _loadingError = this.Localize("LoadingError");
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Runs on success and failure alike, so the page always leaves the loading state.
            _isLoading = false;
        }
    }

    private Task RetryLoading()
    {
        return LoadEditorAsync();
    }

    private async Task<AzureWorkspaceSimplifyUi[]> GetAzureWorkspaces(AzureSubscriptionUi[] subscriptions)
    {
        var workspaces = new List<AzureWorkspaceSimplifyUi>();

        foreach (var subscription in subscriptions)
        {
            // Subscriptions without an id are skipped, since workspaces are looked up by that id.
            if (string.IsNullOrEmpty(subscription.SubscriptionId))
                continue;

            var subscriptionWorkspaces =
                await MicrosoftOnlineSharedController.GetAzureWorkspacesBySubscriptionSimplify(OrgItemId,
                    subscription.SubscriptionId);

            foreach (var workspace in subscriptionWorkspaces)
            {
                // Each returned workspace is tagged with its parent subscription's id and display
                // name.
                workspace.SubscriptionId = subscription.SubscriptionId;
                workspace.SubscriptionName = subscription.DisplayName;
            }

            if (subscriptionWorkspaces.Any())
            {
                workspaces.AddRange(subscriptionWorkspaces);
            }
        }

        return workspaces.ToArray();
    }

    /// <summary>
    /// The argument is ignored; the title depends only on add or edit mode.
    /// </summary>
    private string GetPageTitle(string _)
    {
        return this.Localize(IsNewMonitor ? "AddPageTitle" : "EditPageTitle");
    }

    private string GetEditorDescription()
    {
        return this.Localize(IsNewMonitor ? "CreateDescription" : "EditDescription");
    }

    private static Task IgnoreImplicitSubmit(EditContext _)
    {
        // Completes without saving; saving happens only in HandleSubmit.
        return Task.CompletedTask;
    }

    private async Task HandleSubmit(bool saveAndExit)
    {
        // A second call while a save is running, or before the model has loaded, does nothing.
        if (_model is null || _isSubmitting)
            return;

        // Mode is captured up front so the success toast matches the mode the save began in.
        var isNewMonitor = IsNewMonitor;
        _saveAndExit = saveAndExit;
        _isSubmitting = true;

        try
        {
            var isValid = await _editForm!.Validate();
            // On failed validation the early return still passes through finally, which clears
            // _isSubmitting.
            if (!isValid)
                return;

            _model.WorkspaceId = _selectedWorkspaceId;
            var id = await DevicesController.SaveAzureLogAnalyticsWorkspace(OrgItemId, _model);

            await JsHelper.ToastSuccess(Js,
                this.Localize(isNewMonitor ? "AddMonitorSuccess" : "UpdateMonitorSuccess"));

            if (saveAndExit)
            {
                GoBack();
            }
            else
            {
                // Without exiting, the page reopens at the edit URL with the id returned by the
                // save, e.g. an added monitor saved as 42 reopens with id=42 in edit mode.
                NavigationManagerHelper.RedirectTo(NavigationManager,
                    UrlInfo.BuildUrl(Control.SpaceExchangeServer_LogAnalyticsWorkspacesEdit,
                        orgItemId: OrgItemId,
                        packageId: PackageId,
                        queryParams: new()
                        {
                            { QueryParam.Id, id.ToString() }
                        }));
            }
        }
        catch (Exception ex)
        {
            // Save errors are shown as a toast and the page keeps the entered data.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isSubmitting = false;
        }
    }

    private void GoBack()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_LogAnalyticsWorkspaces,
            packageId: PackageId,
            orgItemId: OrgItemId));
    }

    private async Task OnWorkspaceChanged(string workspaceId)
    {
        _selectedWorkspaceId = workspaceId;
        _selectedWorkspace =
            Array.Find(_workspaces, workspace => workspace.CustomerId == workspaceId);

        if (_model is not null)
        {
            // The comparison ignores case, so choosing "abc" when the model holds "ABC" keeps the
            // key; a different workspace clears the primary key and turns off its reuse.
            if (!string.Equals(_model.WorkspaceId, workspaceId, StringComparison.OrdinalIgnoreCase))
            {
                _model.UseExistingPrimaryKey = false;
                _model.PrimaryKey = null;
            }

            _model.WorkspaceId = workspaceId;
        }

        // The section receives null when the chosen id matches no loaded workspace.
        await _dataCollectionRuleSection!.Update(_selectedWorkspace);
    }
}
