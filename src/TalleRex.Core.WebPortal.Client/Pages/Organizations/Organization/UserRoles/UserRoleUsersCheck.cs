using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Base.Access;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Shared.Helpers;

using Microsoft.JSInterop;
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles;

// The reusable role check. With a null request it verifies every assigned (non-deleted) user of the
// role; with a set of account ids it verifies exactly those. The work is driven a batch at a time and
// Stop is honoured between batches. It owns that lifecycle and reports the outcome back to the host.
public class UserRoleUsersCheck : ComponentBase, IDisposable
{
    private enum CheckPhase { Idle, Running, Failed, Done }
    private CheckPhase _phase;

    // The ids queued by the last start — null when every user was checked (Retry checks all users again).
    private IReadOnlyCollection<int> _requestedIds;

    // The outcome of the last run, shown in the summary panel.
    // Null while never run, after a hard failure, or while one is in flight.
    private UserRolesBulkCheckOutcome _outcome;

    // Between-batch stop. Set by the Stop button, or because the component is being torn down.
    private bool _stopRequested;

    // IDisposable may run while the driver loop is still on the wire; skip any UI work after that.
    private bool _disposed;

    // Live progress of the running check — users verified so far out of the total to verify.
    private int _done;
    private int _total;

    // One panel per phase; the idle panel only when the host allows it.
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Each branch uses its own fixed sequence numbers, and the renderer diffs on them. Keep
        // them unique and constant when editing the markup.
        if (_phase == CheckPhase.Running)
        {
            __builder.OpenComponent<Alert>(0);
            __builder.AddComponentParameter(1, "Style", (object)(AlertStyle)((object)(AlertStyle.Success)));
            __builder.AddComponentParameter(2, "Class", (object)(string)Class);
            __builder.AddAttribute(3, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(4, "div");
                __builder2.AddAttribute(5, "class", "d-flex flex-wrap align-items-center justify-content-between");
                __builder2.OpenComponent<Spinner>(6);
                __builder2.AddComponentParameter(7, "CustomLabel", (object)(string)ProgressText);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(8, "\r\n            ");
                __builder2.OpenComponent<Button>(9);
                __builder2.AddComponentParameter(10, "Style", (object)(ButtonStyle)((object)(ButtonStyle.Outline_Danger)));
                __builder2.AddComponentParameter(11, "Size", (object)(ButtonSize)((object)(ButtonSize.Sm)));
                __builder2.AddComponentParameter(12, "OnClick", (object)Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, RequestStop));
                // Bound to the stop flag, so the button stays disabled once a stop has been
                // requested within this run.
                __builder2.AddComponentParameter(13, "Disabled", (object)(bool)_stopRequested);
                __builder2.AddAttribute(14, "ChildContent", (RenderFragment)((__builder3) => {
                    __builder3.AddContent(15, ((Microsoft.Extensions.Localization.IStringLocalizer)L)["Stop"]);
                }));
                __builder2.CloseComponent();
                __builder2.CloseElement();
                __builder2.AddMarkupContent(16, "\r\n        ");
                __builder2.OpenElement(17, "div");
                __builder2.AddAttribute(18, "class", "small text-muted mt-1");
                __builder2.AddContent(19, ((Microsoft.Extensions.Localization.IStringLocalizer)L)["KeepOpen"]);
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();
        }
        else if (_phase == CheckPhase.Failed)
        {
            __builder.OpenComponent<Alert>(20);
            __builder.AddComponentParameter(21, "Style", (object)(AlertStyle)((object)(AlertStyle.Danger)));
            __builder.AddComponentParameter(22, "Class", (object)(string)Class);
            __builder.AddAttribute(23, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(24, "div");
                __builder2.AddAttribute(25, "class", "d-flex flex-wrap align-items-center justify-content-between");
                __builder2.OpenElement(26, "span");
                __builder2.AddContent(27, ((Microsoft.Extensions.Localization.IStringLocalizer)L)["Failed"]);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(28, "\r\n            ");
                __builder2.OpenComponent<Button>(29);
                __builder2.AddComponentParameter(30, "Style", (object)(ButtonStyle)((object)(ButtonStyle.Outline_Danger)));
                __builder2.AddComponentParameter(31, "Size", (object)(ButtonSize)((object)(ButtonSize.Sm)));
                // Retry repeats the last request. With null stored, the assigned users are fetched
                // again, so users added or deleted since the failure are picked up.
                __builder2.AddComponentParameter(32, "OnClick", (object)Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => StartAsync(_requestedIds)));
                __builder2.AddAttribute(33, "ChildContent", (RenderFragment)((__builder3) => {
                    __builder3.AddContent(34, ((Microsoft.Extensions.Localization.IStringLocalizer)L)["Retry"]);
                }));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();
        }
        else if (_phase == CheckPhase.Done && _outcome is not null)
        {
            __builder.OpenComponent<Alert>(35);
            // A complete run reads as success. Any failed or unprocessed users turn the card into
            // a warning.
            __builder.AddComponentParameter(36, "Style", (object)(_outcome.IsComplete ? AlertStyle.Success : AlertStyle.Warning));
            __builder.AddComponentParameter(37, "Closable", (object)(bool)(true));
            __builder.AddComponentParameter(38, "Class", (object)(string)Class);
            __builder.AddAttribute(39, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(40, "strong");
                __builder2.AddContent(41, SummaryTitle);
                __builder2.CloseElement();

                // With no users requested, the breakdown is left out and the title alone says no
                // users were covered.
                if (_outcome.Requested > 0)
                {
                    __builder2.OpenElement(42, "div");
                    __builder2.AddAttribute(43, "class", "mt-1");
                    __builder2.AddContent(44, LocalizationHelper.LocalizeFormat<UserRoleUsersCheck>(this, "Summary_Detail", _outcome.Drifted, _outcome.Unverified, _outcome.UpToDate));
                    __builder2.CloseElement();
                }

                // Failed and unprocessed users get their own lines after the numbers.
                if (_outcome.Failed > 0)
                {
                    __builder2.OpenElement(45, "div");
                    __builder2.AddAttribute(46, "class", "mt-1");
                    __builder2.AddContent(47, LocalizationHelper.LocalizeFormat<UserRoleUsersCheck>(this, "Summary_Failed", _outcome.Failed));
                    __builder2.CloseElement();
                }

                if (_outcome.NotProcessed > 0)
                {
                    __builder2.OpenElement(48, "div");
                    __builder2.AddAttribute(49, "class", "mt-1");
                    __builder2.AddContent(50, LocalizationHelper.LocalizeFormat<UserRoleUsersCheck>(this, "Summary_NotProcessed", _outcome.NotProcessed));
                    __builder2.CloseElement();
                }
            }));
            __builder.CloseComponent();
        }
        else if (ShowIdle)
        {
            __builder.OpenComponent<Alert>(51);
            __builder.AddComponentParameter(52, "Style", (object)(AlertStyle)((object)(AlertStyle.Info)));
            __builder.AddComponentParameter(53, "Closable", (object)(bool)(Dismissible));
            __builder.AddComponentParameter(54, "Class", (object)(string)Class);
            __builder.AddAttribute(55, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenElement(56, "div");
                __builder2.AddAttribute(57, "class", "d-flex flex-wrap align-items-center justify-content-between");
                __builder2.OpenElement(58, "span");
                __builder2.AddAttribute(59, "class", "mr-3");
                __builder2.AddContent(60, IdleText);
                __builder2.CloseElement();
                __builder2.AddMarkupContent(61, "\r\n            ");
                __builder2.OpenComponent<Button>(62);
                __builder2.AddComponentParameter(63, "Style", (object)(ButtonStyle)((object)(ButtonStyle.Primary)));
                __builder2.AddComponentParameter(64, "Size", (object)(ButtonSize)((object)(ButtonSize.Sm)));
                // The idle Check button always checks every assigned user, never a set of ids.
                __builder2.AddComponentParameter(65, "OnClick", (object)Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => StartAsync(null)));
                __builder2.AddAttribute(66, "ChildContent", (RenderFragment)((__builder3) => {
                    __builder3.AddContent(67, ButtonText);
                }));
                __builder2.CloseComponent();
                __builder2.CloseElement();
            }));
            __builder.CloseComponent();
        }
    }

    // --- Services -------------------------------------------------------------------------

    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private IStringLocalizer<UserRoleUsersCheck> L { get; set; }
    [Inject] private IUserRolesController UserRolesController { get; set; }

    // --- Parameters set by the host -------------------------------------------------------

    // The organization item and the role whose users are checked.
    [Parameter, EditorRequired] public int OrgItemId { get; set; }
    [Parameter] public int UserRoleId { get; set; }

    // What to show when idle: the status line and the Check button's label. ShowIdle set to false
    // hides the idle panel.
    [Parameter] public bool ShowIdle { get; set; } = true;
    [Parameter] public string IdleText { get; set; }
    [Parameter] public string ButtonText { get; set; }

    // Outer class for the panel.
    [Parameter] public string Class { get; set; }

    // Whether the idle panel can be dismissed.
    [Parameter] public bool Dismissible { get; set; } = true;

    // Fires once when a run finishes with an outcome; a run that failed with an error shows the
    // Retry panel instead.
    [Parameter] public EventCallback<UserRolesBulkCheckOutcome> OnFinished { get; set; }

    // Fires when a run starts (true) and when it ends (false).
    [Parameter] public EventCallback<bool> OnRunningChanged { get; set; }

    /// <summary>
    /// True from the first line of StartAsync until the runner returns, including the time spent
    /// fetching users.
    /// </summary>
    public bool IsRunning => _phase == CheckPhase.Running;

    // The check's own progress line: how far along it is. Until the total is known, a loading text.
    private string ProgressText => _total <= 0
        ? ((Microsoft.Extensions.Localization.IStringLocalizer)L)["Progress_Loading"].Value
        : LocalizationHelper.LocalizeFormat<UserRoleUsersCheck>(this, "Progress", _done, _total);

    // The summary card's headline: the coverage reached — checked out of requested. A check that covered
    // no users still reads as such, never as the "0 of 0" it would otherwise spell out.
    private string SummaryTitle =>
        _outcome is { Requested: not 0 }
            ? LocalizationHelper.LocalizeFormat<UserRoleUsersCheck>(this, "Summary_Title", _outcome.Checked, _outcome.Requested)
            : ((Microsoft.Extensions.Localization.IStringLocalizer)L)["Summary_NoUsers"].Value;

    // --- Start, drive, finish -------------------------------------------------------------

    public async Task StartAsync(IReadOnlyCollection<int> accountIds = null)
    {
        // A second start while a run is in flight is ignored, so two runners never share the
        // progress fields or the stop flag. The method is public, so a host call can get here even
        // though the panels hide the start buttons while running.
        if (_phase == CheckPhase.Running) return;

        _phase = CheckPhase.Running;
        _requestedIds = accountIds;
        // Clearing the outcome means a failure in this run cannot leave the previous summary
        // behind, because the Done panel requires a non-null outcome.
        _outcome = null;        // the last run is superseded
        _stopRequested = false;
        _done = 0;
        // An explicit id set gives the total at once. A null request leaves 0, and ProgressText
        // shows the loading text until line 244 or the runner sets a total.
        _total = accountIds?.Count ?? 0; // null: not known until the users have been fetched
        // Render the spinner before awaiting the host, so the Running panel shows even if the
        // host's handler is slow.
        StateHasChanged();
        await OnRunningChanged.InvokeAsync(true);

        UserRolesBulkCheckOutcome outcome = null;
        Exception failure = null;

        try
        {
            // Null means every assigned, non-deleted user (the Check button) — resolved here so the
            // coverage measure counts them; an explicit set is verified as-is.
            var ids = accountIds ?? (await UserRolesController.GetUserRoleAssignedUsers(OrgItemId, UserRoleId))
                .Where(u => !u.IsDeleted)
                .Select(u => u.AccountId)
                .ToArray();

            // Setting the total before the runner starts gives the progress line a real
            // denominator. With zero ids it stays 0, so the loading text remains until the run
            // ends.
            _total = ids.Count;

            outcome = await UserRolesBulkCheckRunner.RunAsync(
                ids,
                batch => UserRolesController.CheckComplianceBulk(OrgItemId, batch),
                OnProgressAsync,
                () => _stopRequested);
        }
        catch (Exception exception)
        {
            failure = exception;
        }

        // Assigned in both cases, so after a hard failure the summary field is null rather than
        // holding a stale value.
        _outcome = outcome;
        // The outcome is null only when something threw: the user fetch, the runner itself, or a
        // batch call the runner let escape. That case leads to the Retry panel; any non-null
        // outcome, partial or not, leads to the summary.
        _phase = outcome is null ? CheckPhase.Failed : CheckPhase.Done;

        // No UI work if the host left the page mid-run.
        if (_disposed) return;

        // One render: back to the panel, then tell the host the run is over.
        StateHasChanged();
        await OnRunningChanged.InvokeAsync(false);

        // Returning here keeps the documented rule that OnFinished fires only with an outcome.
        // After a hard failure the host hears only OnRunningChanged(false).
        if (failure is not null)
        {
            await ErrorHelper.ToastError(Js, failure, ((Microsoft.Extensions.Localization.IStringLocalizer)L)["Failed"], 5000);
            return;
        }
        else
        {
            // A failed batch does not end the run. The outcome still comes back with its counts,
            // and the first error is shown once as a toast while the card shows the rest.
            if (outcome.FirstError is not null)
            {
                await ErrorHelper.ToastError(Js, outcome.FirstError, ((Microsoft.Extensions.Localization.IStringLocalizer)L)["Error_BatchFailed"], 5000);
            }

            // Say what the run got through — the same numbers the summary card settles into, so the
            // notification and the card never disagree.
            if (outcome.IsComplete)
            {
                await JsHelper.ToastSuccess(Js, LocalizationHelper.LocalizeFormat<UserRoleUsersCheck>(this, "Toast_Done", outcome.Checked, outcome.Drifted, outcome.Unverified), null, 5000);
            }
            else
            {
                // The third number is everything not verified. For example, Requested 50 with
                // Checked 40, Failed 4 and NotProcessed 6 reads as "40 of 50, 10 with problems".
                await JsHelper.ToastWarning(Js, LocalizationHelper.LocalizeFormat<UserRoleUsersCheck>(this, "Toast_Problems", outcome.Checked, outcome.Requested, outcome.Failed + outcome.NotProcessed), null, 5000);
            }
        }

        await OnFinished.InvokeAsync(outcome);
    }

    // Runner progress: record it and re-render, unless the component is disposed.
    private Task OnProgressAsync(int done, int total)
    {
        _done = done;
        // The runner's total replaces the one set at start, so the progress line follows whatever
        // count the runner reports.
        _total = total;

        if (!_disposed)
        {
            StateHasChanged();
        }

        return Task.CompletedTask;
    }

    // The Stop button: ask the runner to stop at the next batch boundary. No phase change here — the
    // phase flips only once the runner has returned.
    private Task RequestStop()
    {
        _stopRequested = true;
        // Re-rendering disables the Stop button through _stopRequested, so it reads as pressed.
        // The run keeps going until the current batch returns.
        StateHasChanged();

        return Task.CompletedTask;
    }

    // Teardown: ask the runner to stop at the next batch boundary and skip any UI work after that.
    public void Dispose()
    {
        // Checked after the runner returns and on every progress report. StateHasChanged must not
        // be called on a disposed component.
        _disposed = true;
        // Teardown reuses the stop flag, so the runner ends at its next batch boundary rather than
        // working on for a page that is gone.
        _stopRequested = true;
    }
}
