/*
 * Edits the settings of a scheduled task that copies passwords and notes from one customer to
 * another, with the schedule forced to run once. SetParametersAsync first loads the customer
 * choices, then reads the stored values into the private fields and re-renders. GetParameters
 * writes the fields back under the same keys, and Validate checks them before they are accepted.
 * Which customers appear depends on the current user's role.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class CopyDataBetweenCustomers : ScheduleTaskBase
{
    [Inject]
    private MenuSingleton Menu { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    [Inject]
    private IUsersController UsersController { get; set; }

    private const string SourceCustomerId = "SOURCE_CUSTOMER_ID";
    private const string DestinationCustomerId = "DESTINATION_CUSTOMER_ID";
    private const string CopyPasswords = "COPY_PASSWORDS";
    private const string CopyNotes = "COPY_NOTES";
    private const string RemoveFromSource = "REMOVE_FROM_SOURCE";

    public override string TaskId { get; } = "SCHEDULE_TASK_COPY_DATA_BETWEEN_CUSTOMERS";
    public override bool AllowSetParrametersForNewSchedule { get; } = true;

    private TalleRex.Core.WebPortal.Components.FormControls.Select2.Select2Item[] _customers;
    private int _sourceCustomerId;
    private int _destinationCustomerId;
    /// <summary>
    /// These defaults only last until SetParametersAsync replaces them with the results of
    /// SetBooleanParameter for the stored keys.
    /// </summary>
    private bool _copyPasswords = true;
    private bool _copyNotes = true;
    private bool _removeFromSource;

    public override ScheduleTypeUi? ForcedScheduleType => ScheduleTypeUi.RunOnce;

    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        // The customer list is awaited before the fields are set, so the re-render at the end
        // shows both the choices and the selected ids together.
        await GetCustomers();
        _sourceCustomerId = SetIntegerParameter(SourceCustomerId);
        _destinationCustomerId = SetIntegerParameter(DestinationCustomerId);
        _copyPasswords = SetBooleanParameter(CopyPasswords);
        _copyNotes = SetBooleanParameter(CopyNotes);
        _removeFromSource = SetBooleanParameter(RemoveFromSource);
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var sourceCustomerParameterInfo = GetParameter(_sourceCustomerId, SourceCustomerId);
        var destinationCustomerParameterInfo = GetParameter(_destinationCustomerId, DestinationCustomerId);
        var copyPasswordsParameterInfo = GetParameter(_copyPasswords, CopyPasswords);
        var copyNotesParameterInfo = GetParameter(_copyNotes, CopyNotes);
        var removeFromSourceParameterInfo = GetParameter(_removeFromSource, RemoveFromSource);
        // The array has one entry per field, in the same order as the keys are read in
        // SetParametersAsync.
        return new[] { sourceCustomerParameterInfo, destinationCustomerParameterInfo, copyPasswordsParameterInfo, copyNotesParameterInfo, removeFromSourceParameterInfo };
    }

    public override bool Validate()
    {
        // A value of zero or below means no customer was picked. An untouched int field is 0, so
        // an empty form fails here first.
        if (_sourceCustomerId <= 0 || _destinationCustomerId <= 0)
        {
            JsHelper.ToastError(JS, LocalizationHelper.Localize(this, "Error_CustomersRequired"), timeout: 5000);
            return false;
        }
        // The checks run in order and stop at the first failure, so only one toast is shown per
        // call.
        if (_sourceCustomerId == _destinationCustomerId)
        {
            JsHelper.ToastError(JS, LocalizationHelper.Localize(this, "Error_SameCustomer"), timeout: 5000);
            return false;
        }
        // At least one of passwords or notes must be chosen. Setting only the remove-from-source
        // flag does not count as something to copy.
        if (!_copyPasswords && !_copyNotes)
        {
            JsHelper.ToastError(JS, LocalizationHelper.Localize(this, "Error_NothingSelected"), timeout: 5000);
            return false;
        }
        return true;
    }

    private async Task GetCustomers()
    {
        try
        {
            List<TalleRex.Core.WebPortal.Components.FormControls.Select2.Select2Item> customers = new List<TalleRex.Core.WebPortal.Components.FormControls.Select2.Select2Item>();
            // The user id may be null, and it is passed to GetUserInfo as it is.
            int? userId = (await Menu.Defaults.Value).UserId;
            Dto.Users.UserUi currentUser = await UsersController.GetUserInfo(userId);
            // Only the two admin roles checked here get the full customer list. Every other role
            // falls through to the single-item branch.
            if (currentUser.Role == Dto.Users.UserRoleUi.BrilalinSuperAdmin || currentUser.Role == Dto.Users.UserRoleUi.BrilalinAdmin)
            {
                // Only users whose RoleId is Customer are kept, sorted by user name. Each id
                // becomes the string value of its Select2 item.
                IOrderedEnumerable<Dto.Users.UserTableRow> customerList = from customer in await UsersController.GetCustomersAll(currentUser.UserId) where customer.RoleId == Dto.Users.UserRoleUi.Customer orderby customer.UserName select customer;
                customers.AddRange(customerList.Select(cust => new TalleRex.Core.WebPortal.Components.FormControls.Select2.Select2Item(cust.UserId.ToString(), cust.UserName ?? string.Empty)));
            }
            else
            {
                // A non-admin user can only pick their own account, so the source and destination
                // lists hold this one entry.
                customers.Add(new TalleRex.Core.WebPortal.Components.FormControls.Select2.Select2Item(currentUser.UserId.ToString(), currentUser.UserName ?? string.Empty));
            }
            _customers = customers.ToArray();
        }
        catch (Exception ex)
        {
            // On failure _customers is not assigned, so it keeps its earlier value, which is null
            // on the first load.
            await ErrorHelper.ToastError(JS, ex);
        }
    }
}
