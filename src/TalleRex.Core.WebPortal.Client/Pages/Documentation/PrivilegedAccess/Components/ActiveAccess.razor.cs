/*
 * Card for one active privileged-access assignment: it shows the assignment's name, counts down
 * the time left once per second, and offers a button to cancel the access. The parent passes one
 * of three item types; OnParametersSetAsync turns it into a remaining-seconds count and starts the
 * countdown, shows "N/A", or marks the card expired. A one-second timer, created in OnInitialized
 * and marshalled onto the renderer through InvokeAsync, formats and decrements the count. When the
 * count drops below zero the timer stops and OnRequestExpired fires. Cancelling asks for
 * confirmation, calls the removal that matches the item type, and raises the immediate or the
 * delayed success callback depending on the returned status.
 */
#nullable enable
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using NodaTime;
using System;
using System.Threading.Tasks;
using System.Timers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.PrivilegedAccess.Components;

public class ActiveAccess : ComponentBase, IDisposable
{
    #region Private members

    /// <summary>
    /// Remaining seconds. Each timer tick lowers it by one, and a negative value means expired.
    /// </summary>
    private int _countSec;
    /// <summary>
    /// Nullable because Dispose and the parameter handling use it through ?.; it is created in
    /// OnInitialized.
    /// </summary>
    private System.Timers.Timer? _timer;
    /// <summary>
    /// Besides showing the cancel button, a false value also adds the expired style to the time
    /// cell.
    /// </summary>
    private bool _visibleButton;
    /// <summary>
    /// Set only after a delayed removal and never cleared, so the button stays hidden even if a
    /// later parameter set makes _visibleButton true again.
    /// </summary>
    private bool _canceled;
    /// <summary>
    /// Text in the time cell. When the count is positive, this text changes only on the first tick,
    /// so for up to one second it keeps its previous value (empty on first render).
    /// </summary>
    private string _timeModify = string.Empty;

    [Inject]
    private IPrivilegedAccessController PrivilegedAccessController { get; set; } = null!;


    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private IClock Clock { get; set; } = null!;

    #endregion

    #region Public members

    [Parameter]
    public PamUserDataGroup? PamUserDataItem { get; set; }

    [Parameter]
    public PamRequestEntraGroupUi? PamRequestEntraGroup { get; set; }

    [Parameter]
    public PamRequestEntraRoleUi? PamRequestEntraRole { get; set; }

    [Parameter]
    public EventCallback OnSuccessCancelRequest { get; set; }

    [Parameter]
    public EventCallback OnSuccessCancelAfter5MinutesRequest { get; set; }

    [Parameter]
    public EventCallback<Exception> OnErrorCancelRequest { get; set; }

    [Parameter]
    public EventCallback OnRequestExpired { get; set; }

    #endregion

    #region Lifecycle apps

    protected override void OnInitialized()
    {
        // Elapsed repeats every 1000 ms until Stop. It fires on a pool thread, so InvokeAsync
        // moves the callback onto the component's dispatcher.
        _timer = new System.Timers.Timer(1000);
        _timer.Elapsed += (_, _) => InvokeAsync(OnTimerCallbackAsync);
        base.OnInitialized();
    }

    protected override async Task OnParametersSetAsync()
    {
        try
        {
            if (PamUserDataItem != null)
            {
                // TimeToLeave is used directly as seconds.
                _countSec = PamUserDataItem.TimeToLeave;
            }

            // Моментально обновим данные о времени окончания назначения
            if (PamRequestEntraGroup != null)
            {
                // The result is whole seconds until EndDateTime, cut toward zero: an end 90.7 s
                // ahead gives 90, an end in the past gives a negative value, and no end date gives
                // 0.
                _countSec = PamRequestEntraGroup.EndDateTime.HasValue ? (int)(PamRequestEntraGroup.EndDateTime.Value.Subtract(Clock.GetCurrentInstant().ToDateTimeOffset()).TotalSeconds) : 0;
            }

            // This is checked after the group, so if both are set the role's end time wins.
            if (PamRequestEntraRole != null)
            {
                _countSec = PamRequestEntraRole.EndDateTime.HasValue ? (int)(PamRequestEntraRole.EndDateTime.Value.Subtract(Clock.GetCurrentInstant().ToDateTimeOffset()).TotalSeconds) : 0;
            }

            // Three cases follow: positive starts the countdown, zero (including no end date)
            // shows "N/A" and keeps the button, and negative shows Expired and hides the button.
            if (_countSec > 0)
            {
                RestartTimer();
                _visibleButton = true;
            }
            else if(_countSec == 0)
            {
                _timer?.Stop();
                _timeModify = "N/A";
                _visibleButton = true;
            }
            else
            {
                _timeModify = LocalizationHelper.Localize<ActiveAccess>(this, "Expired");
                _visibleButton = false;
            }

            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            // Errors are shown as a toast instead of breaking rendering.
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task OnTimerCallbackAsync()
    {
        // Expiry starts only below zero. Starting from 2, the ticks show 2, 1 and 0 seconds, and
        // the fourth tick shows Expired.
        if (_countSec < 0)
        {
            _timeModify = LocalizationHelper.Localize<ActiveAccess>(this, "Expired");
            _visibleButton = false;
            // The expired state is rendered before the timer stops and before the parent is told.
            StateHasChanged();
            _timer?.Stop();

            if (OnRequestExpired.HasDelegate)
                await OnRequestExpired.InvokeAsync();
        }
        else
        {
            InvokeAsync(() =>
            {
                var duration = TimeSpan.FromSeconds(_countSec);
                // (int)TotalHours lets the hours go past 24: 90061 s shows as 25 h, 1 min, 1 s.
                _timeModify = LocalizationHelper.LocalizeFormat<ActiveAccess>(this, "TimeLeftFormat", (int)duration.TotalHours, duration.Minutes, duration.Seconds);
                StateHasChanged();
                // The decrement comes after formatting, so each tick shows the value it had before
                // the decrement.
                _countSec--;
            });
        }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Перезапуск таймера
    /// </summary>
    public void RestartTimer()
    {
        // Stop followed by Start restarts the one-second interval from zero.
        _timer?.Stop();
        _timer?.Start();
    }

    /// <summary>
    /// Stopping and disposing the timer prevents ticks from calling into a removed component.
    /// </summary>
    public void Dispose()
    {
        _timer?.Stop();
        _timer?.Dispose();
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Обработка нажатия кнопки "Отменить активный доступ"
    /// </summary>
    private async Task CancelActiveClick()
    {
        // Если пользователь не подтвердил удаление
        if (!await JsHelper.ConfirmYesNo(Js, LocalizationHelper.Localize<ActiveAccess>(this, "CancelAssignment"), "brilalin-cross", true))
            return;

        // With await using, the spinner is closed when the method exits, including after an
        // exception.
        await using var spinner = await JsHelper.ShowSpinner(Js, LocalizationHelper.Localize<ActiveAccess>(this, "CancelAssignmentRun"), false);

        try
        {
            // Удаление процесса выполняем в зависимости от типа
            var status = EntraAccessAssignmentRemovingTypeUi.Immediately;

            // The three checks are independent: if more than one item is set, each removal runs
            // and the last returned status decides.
            if (PamUserDataItem != null) await PrivilegedAccessController.RemoveUserPermissionsByGroupId(PamUserDataItem.GroupId);

            if (PamRequestEntraGroup != null) status = await PrivilegedAccessController.RemoveUserEntraGroupAssignment(PamRequestEntraGroup.GroupId, PamRequestEntraGroup.PamRequestId);

            if (PamRequestEntraRole != null) status = await PrivilegedAccessController.RemoveUserEntraRoleAssignment(PamRequestEntraRole.RoleId, PamRequestEntraRole.PamRequestId);

            if (status == EntraAccessAssignmentRemovingTypeUi.Immediately)
            {
                if (OnSuccessCancelRequest.HasDelegate) await OnSuccessCancelRequest.InvokeAsync();
            }
            else
            {
                // Событие если удаление через 5 минут
                if (OnSuccessCancelAfter5MinutesRequest.HasDelegate) await OnSuccessCancelAfter5MinutesRequest.InvokeAsync();

                // Only the delayed path hides the button here; after an immediate removal the
                // parent is expected to react through the callback.
                _visibleButton = false;
                _canceled = true;
            }
        }
        catch (Exception ex)
        {
            // On failure the button state is left unchanged, so the user can try again.
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "article");
        builder.AddAttribute(1, "class", "pam-card");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "pam-card-main");

        builder.OpenElement(4, "span");
        builder.AddAttribute(5, "class", "pam-card-icon pam-card-icon--active");
        builder.AddAttribute(6, "aria-hidden", "true");
        builder.OpenElement(7, "i");
        builder.AddAttribute(8, "class", IconsHelper.Class(IconUi.ShieldCheck));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(10, "dl");
        builder.AddAttribute(11, "class", "pam-card-fields");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "pam-card-field--wide");
        builder.OpenElement(14, "dt");
        builder.AddContent(15, LocalizationHelper.Localize<ActiveAccess>(this, "DisplayName"));
        builder.CloseElement();
        builder.OpenElement(17, "dd");
        // All three names are written, separated by spaces; null items add no text.
        builder.AddContent(18, PamUserDataItem?.DisplayName);
        builder.AddMarkupContent(19, " ");
        builder.AddContent(20, PamRequestEntraGroup?.DisplayNameHistory);
        builder.AddMarkupContent(21, " ");
        builder.AddContent(22, PamRequestEntraRole?.DisplayNameHistory);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(24, "div");
        builder.OpenElement(25, "dt");
        builder.AddContent(26, LocalizationHelper.Localize<ActiveAccess>(this, "TimeToLeave"));
        builder.CloseElement();
        builder.OpenElement(28, "dd");
        // A null class value leaves the attribute out.
        builder.AddAttribute(29, "class", _visibleButton ? null : "pam-card-expired");
        builder.AddContent(30, _timeModify);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        if (_visibleButton && !_canceled)
        {
            builder.OpenElement(31, "div");
            builder.AddAttribute(32, "class", "pam-card-actions");
            builder.OpenComponent<Button>(33);
            builder.AddComponentParameter(34, "Style", ButtonStyle.Danger);
            builder.AddComponentParameter(35, "Access", (AuthAccessType?)AuthAccessType.Read);
            // The factory uses this as the receiver, so the card re-renders after
            // CancelActiveClick completes.
            builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, CancelActiveClick));
            builder.AddComponentParameter(37, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.AddContent(38, LocalizationHelper.Localize<ActiveAccess>(this, "CancelRequest"));
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    #endregion
}
