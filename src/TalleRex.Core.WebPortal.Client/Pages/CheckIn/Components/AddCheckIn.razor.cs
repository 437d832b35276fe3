/*
 * Blazor form for adding a check-in for an account. On initialisation it builds localised site
 * dropdown items from the SiteUi enum, creates the model from the Date and EditMode parameters,
 * and asks the controller whether the start date's week is unlocked for the user. Child controls
 * push customer, tickets and date changes into the shared model through the change handlers.
 * CheckIn validates the form, copies any selected lunch reservation times, submits through the
 * controller, publishes a CheckInEvent on the bus and passes the new id to OnCheckInAdded.
 */
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.CheckIn.Components;

public partial class AddCheckIn : ComponentBase
{
    /// <summary>
    /// Null until OnInitializedAsync runs, which is why the customer and ticket handlers check for
    /// null first.
    /// </summary>
    private AddCheckInModel? _addCheckInModel;
    private EditForm? _addCheckInForm;
    private bool _loading;
    /// <summary>
    /// Refreshed on initialisation and on every date change, always for the model's current start
    /// date.
    /// </summary>
    private bool _dateUnlocked;
    /// <summary>
    /// If set when the form is submitted, its start and end times become the model's lunch times.
    /// </summary>
    private LunchReserveUi? _selectedReservation;
    public LunchReservation? LunchReservation = null!;
    private IReadOnlyList<DropdownSelectorItem<SiteUi?>> _siteItems = Array.Empty<DropdownSelectorItem<SiteUi?>>();

    [Inject] protected IJSRuntime Js { get; set; } = null!;
    [Inject] private ComponentBus Bus { get; set; } = null!;
    [Inject] private ISystemSettingsController SystemSettingsController { get; set; } = null!;
    [Inject] private ICheckInController CheckInController { get; set; } = null!;
    [Inject] private IStringLocalizer<SiteUi> SiteLocalizer { get; set; } = null!;


    
    [Parameter] public required PermissionsModel? Permissions { get; set; }
    [Parameter] public EventCallback<int?> OnCheckInAdded { get; set; }
    [Parameter] public DateTimeOffset? Date { get; set; }
    [Parameter] public int? AccountId { get; set; }
    [Parameter] public int? SelectedAccountId { get; set; }
    [Parameter] public string? CancelUrl { get; set; }
    [Parameter] public bool? ShowLunchReservation { get; set; }
    [Parameter] public bool? EditMode { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // One item per enum value, labelled by looking up the value's name in the site localizer.
        _siteItems = Enum.GetValues<SiteUi>()
            .Select(s => new DropdownSelectorItem<SiteUi?>(
                s,
                SiteLocalizer[s.ToString()],
                false,
                null))
            .ToList();
        
        _addCheckInModel = new AddCheckInModel
        {
            StartDate = Date ?? DateTimeOffset.Now,
            EditMode = EditMode ?? false
        };
        
        _dateUnlocked = await CheckInController.CheckIfWeekIsUnlockedForUser(AccountId, _addCheckInModel.StartDate.DateTime);
    }

    private async Task CheckIn()
    {
        try
        {
            _loading = true;
            // If validation fails, nothing is submitted, but the finally block still runs.
            if (_addCheckInForm!.EditContext.Validate())
            {
                if (_selectedReservation != null)
                {
                    _addCheckInModel!.LunchStartDate = _selectedReservation.StartDate;
                    _addCheckInModel.LunchEndDate = _selectedReservation.EndDate;
                }

                // Without a Date parameter, the start time is stamped again at submission,
                // replacing both the load-time value and any date chosen through DateChanged.
                if (!Date.HasValue)
                {
                    _addCheckInModel!.StartDate = DateTimeOffset.Now;
                }
                
                var added = await CheckInController.AddCheckIn(AccountId, _addCheckInModel!);
                await Bus.Publish(new CheckInEvent { });

                if (OnCheckInAdded.HasDelegate)
                {
                    // A null result from AddCheckIn is passed on as a null id.
                    await OnCheckInAdded.InvokeAsync(added?.Id);
                }
            }
        }
        finally
        {
            _loading = false;
            // Tickets are cleared after every attempt, whether it succeeds, fails or does not pass
            // validation.
            _addCheckInModel!.Tickets = Array.Empty<int>();
            
            StateHasChanged();
        }
    }


        private void CustomerChanged(CustomerUi? customer)
    {
        if (_addCheckInModel != null)
        {
            _addCheckInModel.Customer = customer;
        }
    }

    private void TicketsChanged(int[]? tickets)
    {
        if (_addCheckInModel != null)
        {
            _addCheckInModel.Tickets = tickets;
        }
    }
    
    private async Task DateChanged(DateTime? dateTime)
    {
        // Falls back in order: the picked date, then the Date parameter, then now. For example, a
        // cleared picker with Date set yields Date's DateTime.
        _addCheckInModel!.StartDate = new DateTimeOffset(dateTime ?? Date?.DateTime ?? DateTime.Now);
        
        _dateUnlocked = await CheckInController.CheckIfWeekIsUnlockedForUser(AccountId, _addCheckInModel.StartDate.DateTime);
        
        StateHasChanged();
        
        // The lunch reservations reload only after the re-render, and only when a LunchReservation
        // instance is attached.
        if (LunchReservation != null)
        {
            await LunchReservation.Reload();
        }
    }
}
