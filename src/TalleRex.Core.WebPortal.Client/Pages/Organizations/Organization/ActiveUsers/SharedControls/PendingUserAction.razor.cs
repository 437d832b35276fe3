/*
 * Shows a user's display name with a status indicator for a pending account operation, and polls
 * the server every five seconds until that operation ends. OnInitializedAsync fetches the
 * archiving options once and, only for deleting or creating statuses, hooks the timer and starts
 * it. Each tick stops the timer, asks the controller whether the work is done, fires
 * OnDeletingFinished when it is, re-renders, and restarts the timer unless the callback was fired.
 * Dispose ends polling by disposing the timer and clearing the field, which turns later timer
 * calls into no-ops.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls.ProgressBar;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser;
using TalleRex.Core.WebPortal.Client.Helpers;
using ProgressBarComponent = TalleRex.Core.WebPortal.Components.FormControls.ProgressBar.ProgressBar;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
public class PendingUserAction : ComponentBase,IDisposable
{
    /// <summary>
    /// Interval is 5,000 ms; the tick handler stops and restarts it, so a slow controller call
    /// never overlaps the next tick.
    /// </summary>
    private System.Timers.Timer _timerObj = new System.Timers.Timer(5_000);

    [Inject] private IActiveUsersIndexController ActiveUsersIndexController { get; set; }
    [Inject] private IStringLocalizer<PendingUserAction> L { get; set; }

    [Parameter] public ExchangeAccountStatusUi UserStatus { get; set; }
    [Parameter] public string DisplayName { get; set; }
    [Parameter] public int AccountId { get; set; }
    [Parameter] public int ItemId { get; set; }
    [Parameter] public EventCallback OnDeletingFinished { get; set; }

    /// <summary>
    /// Latest archiving progress from the controller; null until the first fetch returns, or
    /// whenever the controller reports none.
    /// </summary>
    private OrgUserArchivingOptions _deletePendingOptions;
    /// <summary>
    /// Only ever set to true, never reset, so a later null means the operation finished rather than
    /// never started; e.g. fetches non-null, non-null, null end polling on the third, while null,
    /// null keeps polling.
    /// </summary>
    private bool _deletingPendingOptionsWasNotNull;
    /// <summary>
    /// The mailbox archiving and removing statuses are not included here, so they get a spinner but
    /// never start the polling timer.
    /// </summary>
    private bool IsUserArchivingOrDeleting => UserStatus == ExchangeAccountStatusUi.PendingDeletingUser ||
                                              UserStatus == ExchangeAccountStatusUi.PendingDeletingMailbox ||
                                              UserStatus == ExchangeAccountStatusUi.PendingDeletingUserAndMailbox;
    private bool IsUserCreating => UserStatus == ExchangeAccountStatusUi.PendingCreatingUser;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pending-user-action");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "pending-user-action__display-name");
        builder.AddContent(4, DisplayName);
        builder.CloseElement();

        // Example: 3 of 10 shows the progress bar; 10 of 10, or a maximum of 0, falls through, and
        // only PendingDeletingUser then shows a spinner, so the other deleting statuses render
        // just the name.
        if (IsUserArchivingOrDeleting)
        {
            if (_deletePendingOptions != null &&
                _deletePendingOptions.IndicatorCurrent < _deletePendingOptions.IndicatorMaximum &&
                _deletePendingOptions.IndicatorMaximum > 0)
            {
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "pending-user-action__progress");
                builder.OpenElement(7, "span");
                builder.AddContent(8, L["UserArchivingInProgress"].Value);
                builder.CloseElement();
                builder.OpenComponent<ProgressBarComponent>(9);
                builder.AddComponentParameter(10, "ProgressBarType", ProgressBarType.Info);
                builder.AddComponentParameter(11, "ValueMin", 0L);
                builder.AddComponentParameter(12, "ProgressBarVisible", true);
                // ValueMin is passed as 0L, so the int indicator values are cast to long to match
                // the parameter type.
                builder.AddComponentParameter(13, "ValueMax", (long)_deletePendingOptions.IndicatorMaximum);
                builder.AddComponentParameter(14, "ValueNow", (long)_deletePendingOptions.IndicatorCurrent);
                builder.CloseComponent();
                builder.CloseElement();
            }
            else if (UserStatus == ExchangeAccountStatusUi.PendingDeletingUser)
            {
                AddPendingStatus(builder, 20, "UserDeletingInProgress");
            }
        }
        else if (UserStatus == ExchangeAccountStatusUi.PendingCreatingUser)
        {
            AddPendingStatus(builder, 30, "UserCreatingInProgress");
        }
        else if (UserStatus == ExchangeAccountStatusUi.PendingArchivingMailbox)
        {
            AddPendingStatus(builder, 40, "MailboxArchivingInProgress");
        }
        else if (UserStatus == ExchangeAccountStatusUi.PendingRemovingMailbox)
        {
            AddPendingStatus(builder, 50, "MailboxDeletingInProgress");
        }

        builder.CloseElement();
    }

    /// <summary>
    /// The region gives each status its own outer sequence (20, 30, 40, 50), so the inner numbers
    /// 0–6 can repeat without clashing in the render diff.
    /// </summary>
    private void AddPendingStatus(RenderTreeBuilder builder, int sequence, string textKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "pending-user-action__status");
        builder.OpenElement(2, "i");
        builder.AddAttribute(3, "class", IconsHelper.Class(IconUi.Spinner) + " fa-spin");
        builder.AddAttribute(4, "aria-hidden", "true");
        builder.CloseElement();
        builder.OpenElement(5, "span");
        builder.AddContent(6, L[textKey].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    protected override async Task OnInitializedAsync()
    {
        // Fetched for every status, so a user already being archived can show the progress bar on
        // its first render.
        _deletePendingOptions = await ActiveUsersIndexController.GetUserArchivingOptions(AccountId);
        _deletingPendingOptionsWasNotNull |= _deletePendingOptions != null;

        // Status is checked only here, so a UserStatus that changes after initialization neither
        // starts nor stops polling.
        if (IsUserArchivingOrDeleting || IsUserCreating)
        {
            if (_timerObj != null)
            {
                // The timer raises Elapsed on a thread-pool thread, so this async handler marshals
                // the callback onto the renderer's context.
                _timerObj.Elapsed += async (sender, eventArgs) =>
                {
                    try
                    {
                        await InvokeAsync(() => OnTimerCallback());
                    }
                    catch (Exception)
                    {
                        // A failed tick is retried on the next one, since the timer was restarted.
                    }
                };
                _timerObj.Start();
            }
        }

        await base.OnInitializedAsync();
    }

    private async Task OnTimerCallback()
    {
        // Null-conditional because Dispose may already have cleared the field while a tick was
        // queued.
        _timerObj?.Stop();
        var startAgain = true;
        try
        {
            if (IsUserCreating)
            {
                if (await ActiveUsersIndexController.IsUserCreationCompleted(ItemId, AccountId))
                {
                    if (OnDeletingFinished.HasDelegate)
                    {
                        await OnDeletingFinished.InvokeAsync();
                        // Polling stops only when a handler exists; without one the timer keeps
                        // running after completion.
                        startAgain = false;
                    }
                }
            }
            else if (IsUserArchivingOrDeleting)
            {
                _deletePendingOptions = await ActiveUsersIndexController.GetUserArchivingOptions(AccountId);
                _deletingPendingOptionsWasNotNull |= _deletePendingOptions != null;

                if (_deletePendingOptions == null && _deletingPendingOptionsWasNotNull)
                {
                    if (OnDeletingFinished.HasDelegate)
                    {
                        await OnDeletingFinished.InvokeAsync();
                        startAgain = false;
                    }
                }
            }

            // Re-renders so new progress values, or a finished state, reach the UI.
            StateHasChanged();
        }
        finally
        {
            // Runs even when a controller call throws, so one failed check does not end polling.
            if (startAgain)
                _timerObj?.Start();
        }
    }

    public void Dispose()
    {
        _timerObj?.Dispose();
        // Clearing the field makes the null-conditional calls in a pending tick do nothing instead
        // of touching a disposed timer.
        _timerObj = null;
    }
}
