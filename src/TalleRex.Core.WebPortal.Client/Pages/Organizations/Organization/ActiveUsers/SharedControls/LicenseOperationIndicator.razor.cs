/*
 * Shows an info alert with a spinner while license processing tasks exist for an organization
 * item, and polls until they finish. A new positive OrgItemId triggers RefreshAsync, which calls
 * CheckActiveOperations to query the controller for scheduled and running license tasks. That
 * check updates the shared _hasActiveOperation flag, rerenders, and starts or stops a five-second
 * timer. The timer callback raises OnOperationStatusChanged when the flag flips and restarts the
 * timer only while an operation remains active and the component is not disposed.
 */
using System;
using System.Threading.Tasks;
using System.Timers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using Timer = System.Timers.Timer;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class LicenseOperationIndicator : ComponentBase, IDisposable
{
    [Inject] private IStringLocalizer<LicenseOperationIndicator> L { get; set; } = default!;
    [Inject] private IUserOffice365LicensesController UserOffice365LicensesController { get; set; } = default!;

    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public EventCallback<bool> OnOperationStatusChanged { get; set; }

    private bool _hasActiveOperation;
    private Timer? _timerObj;
    private bool _disposed;
    /// <summary>
    /// Starts at 0, so the first positive OrgItemId always counts as new, while receiving the same
    /// id again does not requery.
    /// </summary>
    private int _previousOrgItemId;

    /// <summary>
    /// Renders nothing while no operation is active; the fixed sequence numbers 0 to 9 let Blazor
    /// diff the alert across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (_hasActiveOperation)
        {
            __builder.OpenComponent<Alert>(0);
            __builder.AddComponentParameter(1, "Style", AlertStyle.Info);
            __builder.AddComponentParameter(2, "Class", "mb-3 license-operation-indicator");
            __builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(4, "div");
                content.AddAttribute(5, "class", "d-flex align-items-center");
                content.OpenComponent<Spinner>(6);
                content.AddComponentParameter(7, "Class", "mr-2");
                content.CloseComponent();
                content.OpenElement(8, "span");
                content.AddContent(9, L["LicenseOperationInProgress"].Value);
                content.CloseElement();
                content.CloseElement();
            }));
            __builder.CloseComponent();
        }
    }

    protected override async Task OnInitializedAsync()
    {
        // Created stopped; on first initialization the flag is still false, so starting is
        // normally left to CheckActiveOperations.
        _timerObj = new Timer(5000);
        // Elapsed fires off the render thread, which is why UI updates below go through
        // InvokeAsync.
        _timerObj.Elapsed += async (sender, eventArgs) => { await OnTimerCallback(); };

        if (_hasActiveOperation)
        {
            _timerObj.Start();
        }

        await base.OnInitializedAsync();
    }

    protected override async Task OnParametersSetAsync()
    {
        if (OrgItemId > 0 && OrgItemId != _previousOrgItemId)
        {
            _previousOrgItemId = OrgItemId;
            await RefreshAsync();
        }

        await base.OnParametersSetAsync();
    }

    private async Task OnTimerCallback()
    {
        if (_disposed) return;

        // Stopping before the check keeps a slow query from overlapping the next tick.
        _timerObj?.Stop();

        try
        {
            var previousStatus = _hasActiveOperation;
            await CheckActiveOperations();

            // Example: true before and false after rerenders, notifies the parent with false, and
            // leaves the timer stopped because the finally block needs an active operation.
            if (previousStatus != _hasActiveOperation)
            {
                await InvokeAsync(StateHasChanged);

                if (OnOperationStatusChanged.HasDelegate)
                {
                    await OnOperationStatusChanged.InvokeAsync(_hasActiveOperation);
                }
            }
        }
        finally
        {
            if (_hasActiveOperation && !_disposed)
            {
                _timerObj?.Start();
            }
        }
    }

    private async Task CheckActiveOperations()
    {
        if (OrgItemId <= 0) return;

        try
        {
            var scheduleTasks = await UserOffice365LicensesController.CheckExistenceActiveScheduleTaskForProcessLicenses(OrgItemId, ".*");
            var activeTasks = await UserOffice365LicensesController.CheckExistenceActiveTaskForProcessLicenses(OrgItemId, ".*");
            // Either a scheduled or a running task counts as an active operation.
            var statusChanged = scheduleTasks || activeTasks;
            
            if (statusChanged != _hasActiveOperation)
            {
                _hasActiveOperation = statusChanged;
                await InvokeAsync(StateHasChanged);
            }
            
            // Timer state follows the flag here, so a single RefreshAsync call can start polling.
            if (!_hasActiveOperation)
            {
                _timerObj?.Stop();
            }
            else if (_timerObj?.Enabled != true)
            {
                _timerObj?.Start();
            }
        }
        catch (Exception ex)
        {
            // Errors are only logged, leaving the flag and timer as they were.
            Console.WriteLine($"Error checking license operations: {ex.Message}");
        }
    }

    public async Task RefreshAsync()
    {
        var previousStatus = _hasActiveOperation;
        await CheckActiveOperations();

        // The parent is told only when the flag actually flipped; rerendering was already done
        // inside CheckActiveOperations.
        if (previousStatus != _hasActiveOperation && OnOperationStatusChanged.HasDelegate)
        {
            await OnOperationStatusChanged.InvokeAsync(_hasActiveOperation);
        }
    }

    public void Dispose()
    {
        // Set first so a callback already in progress returns early or skips restarting the timer.
        _disposed = true;
        _timerObj?.Stop();
        _timerObj?.Dispose();
        _timerObj = null;
    }
}
