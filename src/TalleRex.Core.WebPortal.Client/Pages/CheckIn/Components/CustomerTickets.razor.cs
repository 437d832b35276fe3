/*
 * Lets a user pick a customer and then any number of that customer's tickets, reporting both
 * choices to the parent through callbacks. On start it loads all customers and picks the first
 * customer from SelectedUserId or, for administrators, a name match. That choice goes through the
 * same CustomerChanged handler the customer dropdown uses. Picking a customer clears the parent's
 * ticket list, reports the customer and starts a ticket fetch that is not awaited; a version
 * counter lets only the latest fetch update the list and loading flag. The render tree shows the
 * customer dropdown, then either a spinner or the ticket dropdown.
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
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.CheckIn.Components;

public class CustomerTickets : ComponentBase
{
    [Inject] private IJSRuntime Js { get; set; }

    [Inject] private ICheckInController CheckInController { get; set; }

    [Inject] private IUsersController UserController { get; set; }

    [Inject] private AuthStateProvider AuthStateProvider { get; set; }

    [Parameter] public int? SelectedUserId { get; set; }

    [Parameter] public EventCallback<CustomerUi> OnCustomerChanged { get; set; }

    [Parameter] public EventCallback<int[]> OnTicketsChanged { get; set; }

    private bool _isTicketsLoading;

    /// <summary>
    /// Each ticket fetch increments this counter. A fetch writes its result only while its captured
    /// number is still the latest, so a slow reply for an earlier customer cannot overwrite a later
    /// one.
    /// </summary>
    private int _ticketsLoadVersion;

    private List<CustomerUi> _allCustomers;

    /// <summary>
    /// Rebuilt on each read: the label is "Company - User" when a company name exists, otherwise
    /// the user name or empty, and items are sorted by label. It is null until customers are
    /// loaded, so the dropdown gets null items then.
    /// </summary>
    private DropdownSelectorItem<int>[] _customers =>
        _allCustomers?.Select(x =>
                new DropdownSelectorItem<int>(x.Id,
                    $"{(!string.IsNullOrEmpty(x.CompanyName) ? $"{x.CompanyName} - {x.UserName}" : x.UserName ?? string.Empty)}"))
            .OrderBy(x => x.Label)
            .ToArray();

    private CustomerUi _customer;

    private TicketUi[] _alltickets;

    /// <summary>
    /// Tickets whose Id does not parse as an invariant-culture integer are dropped, and the rest
    /// are keyed by the parsed number and sorted numerically. For example, Id "1042" with no
    /// summary becomes key 1042 with label "1042 - ".
    /// </summary>
    protected DropdownSelectorItem<int>[] _tickets =>
        _alltickets?.Select(x =>
            {
                if (!int.TryParse(x.Id, System.Globalization.CultureInfo.InvariantCulture, out int completeId))
                    return null; // Skip non-numeric IDs
                
                return new DropdownSelectorItem<int>(completeId, $"{x.Id} - {x.Summary ?? string.Empty}");
            })
            .OfType<DropdownSelectorItem<int>>() // Filter out nulls
            .OrderBy(x => x.Key)
            .ToArray();


    /// <summary>
    /// Customer id bound to the customer dropdown; 0 means nothing is selected.
    /// </summary>
    private int _selectedValue;

    protected override async Task OnInitializedAsync()
    {
        // Skips the fetch when this instance already holds the list.
        if (_allCustomers == null)
        {
            _allCustomers = await CheckInController.GetAllCustomers();
        }

        _alltickets = null;

        // -1 means no preselection; CustomerChanged treats any value of 0 or less as a clear.
        var selectedCustomer = SelectedUserId ?? -1;

        // The role comes from the preselected user when one is given, otherwise from the signed-in
        // user.
        var role = (SelectedUserId != null)
            ? (await UserController.GetUserInfo(SelectedUserId.Value)).Role
            : (await AuthStateProvider.GetCurrentUser()).Role;

        // Admins get the first customer whose user or company name contains "sytera" in any
        // case, replacing any passed-in selection. If none matches, the passed-in selection is
        // kept.
        if (role is UserRoleUi.Administrator)
        {
            var syteraCustomer = _allCustomers.FirstOrDefault(x =>
                x.UserName?.ToLower().Contains("sytera") == true ||
                x.CompanyName?.ToLower().Contains("sytera") == true);

            if (syteraCustomer != null)
            {
                selectedCustomer = syteraCustomer.Id;
            }
        }

        // Runs the same handler as a dropdown change, so the parent callbacks and the ticket load
        // also happen on startup.
        await CustomerChanged(selectedCustomer);

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// async void, so callers cannot await it: it returns at its first await, finishes later and
    /// handles its own exceptions. The first StateHasChanged shows the spinner before the request.
    /// The finally block always re-renders, but only the latest load clears the flag, so the
    /// spinner stays while a newer load is running.
    /// </summary>
    private async void LoadRelatedTickets(int customerId)
    {
        var loadVersion = ++_ticketsLoadVersion;
        try
        {
            _isTicketsLoading = true;
            StateHasChanged();

            var tickets = await CheckInController.GetTickets(customerId);
            if (loadVersion == _ticketsLoadVersion)
                _alltickets = tickets;
        }
        catch (Exception e)
        {
            // On failure the error is toasted and, if this load is still current, the list is
            // cleared so tickets from a previous customer do not remain.
            await ErrorHelper.ToastError(Js, e);
            if (loadVersion == _ticketsLoadVersion)
                _alltickets = null;
        }
        finally
        {
            if (loadVersion == _ticketsLoadVersion)
                _isTicketsLoading = false;
            StateHasChanged();
        }
    }

    private async Task CustomerChanged(int value)
    {
        // Zero or negative (a cleared dropdown or no preselection) resets all selection state and
        // tells the parent there is no customer and no tickets.
        if (value <= 0)
        {
            _selectedValue = 0;
            _customer = null;
            _alltickets = null;
            await OnCustomerChanged.InvokeAsync(null);
            await OnTicketsChanged.InvokeAsync([]);
            return;
        }

        _selectedValue = value;
        // An id that is not in the loaded list leaves _customer null while _selectedValue stays
        // set, and no callback runs.
        _customer = _allCustomers?.FirstOrDefault(x => x.Id == value);

        if (_customer != null)
        {
            // Tickets are cleared before the new customer is reported, because the rebuilt ticket
            // dropdown starts with no selection.
            await OnTicketsChanged.InvokeAsync([]);
            await OnCustomerChanged.InvokeAsync(_customer);
            // Not awaited; the fetch continues after this handler returns.
            LoadRelatedTickets(value);
        }
    }

    private async Task TicketsChanged(IReadOnlyList<int> tickets)
    {
        await OnTicketsChanged.InvokeAsync(tickets.ToArray());
    }

    /// <summary>
    /// Sequence numbers are fixed literals so Blazor can diff the tree between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<CustomerTickets>(this, "Customer"));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropdownSelector<int>>(3);
            content.AddComponentParameter(4, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)_customers);
            content.AddComponentParameter(5, "SelectedValue", _selectedValue);
            content.AddComponentParameter(6, "SelectedValueChanged",
                EventCallback.Factory.Create<int>(this, new Func<int, Task>(CustomerChanged)));
            content.AddComponentParameter(7, "AllowClear", true);
            content.AddComponentParameter(8, "ShowSearch", true);
            content.AddComponentParameter(9, "Class", "styled-as-input");
            content.CloseComponent();
        }));
        builder.CloseComponent();

        // While tickets load, the spinner replaces the ticket dropdown and rendering stops here.
        if (_isTicketsLoading)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "form-group");
            builder.OpenComponent<Spinner>(12);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        if (_customer != null)
        {
            builder.OpenComponent<EditorWithLabel>(13);
            builder.AddComponentParameter(14, "Label", LocalizationHelper.Localize<CustomerTickets>(this, "Tickets"));
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<DropdownSelector<int>>(16);
                content.AddComponentParameter(17, "Multiple", true);
                content.AddComponentParameter(18, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)_tickets);
                content.AddComponentParameter(19, "SelectedValuesChanged",
                    EventCallback.Factory.Create<IReadOnlyList<int>>(this, new Func<IReadOnlyList<int>, Task>(TicketsChanged)));
                content.AddComponentParameter(20, "AllowClear", true);
                content.AddComponentParameter(21, "ShowSearch", true);
                content.AddComponentParameter(22, "Class", "styled-as-input");
                // Keying by customer id makes Blazor discard and recreate the ticket dropdown when
                // the customer changes, which drops the earlier ticket selection.
                content.SetKey(_customer.Id);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
