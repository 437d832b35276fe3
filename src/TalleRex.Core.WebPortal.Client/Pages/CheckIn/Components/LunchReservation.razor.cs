/*
 * Shows and changes the lunch reservation for one account on one day. Reload fetches the current
 * reservation (when the change button is in use and none was passed in), the lunch already
 * recorded for the day, and the slots that can be reserved. When a lunch is recorded and a
 * reservation is selected, only its time range is rendered; otherwise a slot dropdown and a change
 * button appear, gated by the permission model. The button deletes the reservation when no slot is
 * selected, or adds the chosen slot with a confirm-and-force retry when the server reports an
 * overlap. On success it notifies listeners and reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.CheckIn.Components;

public class LunchReservation : ComponentBase
{
    [Inject] private IJSRuntime Js { get; set; }

    [Inject] private ILunchController LunchController { get; set; }

    [Inject] private ComponentBus Bus { get; set; }

    [Parameter] public int? AccountId { get; set; }

    [Parameter] public DateTimeOffset? DefaultDate { get; set; }

    [Parameter] public LunchReserveUi SelectedReservation { get; set; }

    [Parameter] public EventCallback<LunchReserveUi> SelectedReservationChanged { get; set; }

    [Parameter] public EventCallback ReservationChanged { get; set; }

    /// <summary>
    /// When true, Reload fetches the existing reservation and the change button can be shown.
    /// </summary>
    [Parameter] public bool WithChangeButton { get; set; } = true;

    /// <summary>
    /// Must be set by the parent, because CanChangeReservation reads it without a null check.
    /// </summary>
    [Parameter] public required PermissionsModel Permissions { get; set; }

    private bool _isLoading;

    /// <summary>
    /// Lunch already recorded for the day; while it is set, the change button is disabled.
    /// </summary>
    private TimeEntryPointUi _dayLunch;

    private List<LunchReserveUi> _allLunches;

    /// <summary>
    /// Allowed when the user may add and has an organisation user, or may add for all.
    /// </summary>
    private bool CanChangeReservation =>
        Permissions is { CanAdd: true, HasOrgUser: true } || Permissions.CanAddAll;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await Reload();
    }

    public async Task Reload()
    {
        // Writes the default back into the parameter, so later calls, including the delete in
        // ChangeReservation, use the same date.
        DefaultDate ??= DateTimeOffset.Now;

        // Only fills an empty selection: after an add, the chosen slot is kept, and after a delete
        // the reservation is fetched again.
        if (WithChangeButton && SelectedReservation == null)
        {
            SelectedReservation = await LunchController.GetLunchReserveByDate(AccountId, DefaultDate.Value);
        }

        // The requests run one after another. Reload itself does not call StateHasChanged, so the
        // results appear on the caller's next render.
        _dayLunch = await LunchController.GetLunchByDate(AccountId, DefaultDate.Value);
        _allLunches = await LunchController.GetAvailableLunchReserves(AccountId, DefaultDate.Value);
    }

    private async Task OnLunchSelected(LunchReserveUi selected)
    {
        if (SelectedReservationChanged.HasDelegate)
        {
            await SelectedReservationChanged.InvokeAsync(SelectedReservation);
        }
    }

    private IReadOnlyList<DropdownSelectorItem<LunchReserveUi>> GetLunchItems()
    {
        // ToDropDownItems receives the current selection, and its items are copied into dropdown
        // items keeping the key, label and disabled flag.
        return _allLunches.ToDropDownItems(SelectedReservation)
            .Select(d => new DropdownSelectorItem<LunchReserveUi>(d.Key, d.Label, d.Disabled))
            .ToList();
    }

    private async Task HandleChangeReservationSuccessResult()
    {
        await JsHelper.ToastSuccess(Js,
            LocalizationHelper.Localize<LunchReservation>(this, "SavedSuccessfully"));
        // Other components subscribed to CheckInEvent can refresh after the change.
        await Bus.Publish(new CheckInEvent());

        if (ReservationChanged.HasDelegate)
        {
            await ReservationChanged.InvokeAsync();
        }

        await Reload();
    }

    private async Task ChangeReservation()
    {
        try
        {
            _isLoading = true;

            // No selected slot means the reservation for DefaultDate is removed; otherwise a
            // reservation is added at the slot's start.
            if (SelectedReservation == null)
            {
                await LunchController.DeleteLunchReserves(AccountId, DefaultDate.Value);
            }
            else
            {
                await LunchController.AddLunchReserve(AccountId, SelectedReservation.StartDate);
            }

            await HandleChangeReservationSuccessResult();
        }
        catch (Exception e)
        {
            // The overlap case is recognised only by this text in the exception message, and the
            // user can then force the add. Any other error is toasted.
            if (e.Message.Contains("This time selection overlaps an existing record in ConnectWise"))
            {
                var confirm = await JsHelper.Confirm(Js,
                    LocalizationHelper.Localize<LunchReservation>(this, "LunchOverlapMessage"));

                if (confirm)
                {
                    try
                    {
                        await LunchController.AddLunchReserveForced(AccountId, SelectedReservation.StartDate, true);
                        await HandleChangeReservationSuccessResult();
                    }
                    catch (Exception ex)
                    {
                        await JsHelper.ToastError(Js, ex.Message);
                    }
                }
            }
            else
            {
                await JsHelper.ToastError(Js, e.Message);
            }
        }
        finally
        {
            // Runs after success, error and the confirm path alike, so the button's loading state
            // always ends.
            _isLoading = false;
            StateHasChanged();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // With a reservation selected and a lunch recorded, only the read-only time range is shown
        // and no controls are rendered.
        if (SelectedReservation != null && _dayLunch != null)
        {
            builder.OpenElement(0, "span");
            builder.AddContent(1, DateTimeExtensions.ToShortTimeString(SelectedReservation.StartDate));
            builder.AddContent(2, " - ");
            builder.AddContent(3, DateTimeExtensions.ToShortTimeString(SelectedReservation.EndDate));
            builder.CloseElement();
            return;
        }

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex gap-2 align-items-center flex-wrap");

        builder.OpenComponent<DropdownSelector<LunchReserveUi>>(6);
        builder.AddComponentParameter(7, "OnItemSelected",
            EventCallback.Factory.Create<LunchReserveUi>(this, new Func<LunchReserveUi, Task>(OnLunchSelected)));
        builder.AddComponentParameter(8, "Items", GetLunchItems());
        builder.AddComponentParameter(9, "Class", "lunch-dropdown styled-as-input");
        builder.AddComponentParameter(10, "HideCheckmarks", true);
        builder.AddComponentParameter(11, "Disabled", !CanChangeReservation);
        builder.AddComponentParameter(12, "SelectedValue", SelectedReservation);
        builder.AddComponentParameter(13, "SelectedValueChanged",
            EventCallback.Factory.Create<LunchReserveUi>(this, new Action<LunchReserveUi>(value =>
            {
                SelectedReservation = value;
            })));
        builder.CloseComponent();

        builder.OpenComponent<Button>(14);
        builder.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(ChangeReservation)));
        builder.AddComponentParameter(16, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(17, "IsLoading", _isLoading);
        builder.AddComponentParameter(18, "Disabled", _dayLunch != null);
        // Hidden when the component is used without the button or the user lacks permission.
        builder.AddComponentParameter(19, "Visible", WithChangeButton && CanChangeReservation);
        // Tooltip explaining the disabled state, formatted with the recorded lunch time converted
        // to local time.
        builder.AddComponentParameter(20, "title",
            _dayLunch != null
                ? string.Format(LocalizationHelper.Localize<LunchReservation>(this, "YouHadLunch"), _dayLunch.Date.ToLocalTime())
                : "");
        builder.AddAttribute(21, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(22, LocalizationHelper.Localize<LunchReservation>(this, "ChangeReservation"));
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }
}
