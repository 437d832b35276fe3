/*
 * Edits the WordPress report task through a dropdown that picks one customer or all customers,
 * plus a text field for the address to notify. SetParametersAsync stores the incoming parameters,
 * loads the user list, reads USER_ID and EMAIL_ADDRESS_TO_NOTIFY into fields, and then re-renders.
 * GetParameters returns both values under the same keys. The dropdown contents depend on the
 * signed-in user's role, which is fetched through the menu defaults and the users controller.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class WordpressReport : ScheduleTaskBase
{
    public override string TaskId { get; } = "SCHEDULE_TASK_WORDPRESS_REPORT";
    public override bool AllowSetParrametersForNewSchedule { get; } = true;

    [Inject]
    private MenuSingleton Menu { get; set; } = null!;

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    [Inject]
    private IUsersController UsersController { get; set; } = null!;

    /// <summary>
    /// Holds the dropdown items; this is null until GetUsers succeeds and is left unchanged if
    /// GetUsers throws.
    /// </summary>
    private DropdownItem<int>[]? _users;

    /// <summary>
    /// Holds the selected user id, where 0 is the value of the AllCustomers entry that GetUsers
    /// always puts first.
    /// </summary>
    private int _userId;

    private const string UserId = "USER_ID";
    private const string EmailAddressToNotify = "EMAIL_ADDRESS_TO_NOTIFY";

    private string? _emailAddressToNotify;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<EditorWithLabel>(0);
        __builder.AddComponentParameter(1, "Label", (object?) LocalizationHelper.Localize(this, "UserId"));
        __builder.AddComponentParameter(2, "LabelClass", "form-label d-block");
        __builder.AddAttribute(3, "ChildContent", (RenderFragment) (__builder2 =>
        {
            __builder2.OpenComponent<DropdownSelector<int>>(4);
            __builder2.AddComponentParameter(5, "Class", "styled-as-input");
            __builder2.AddComponentParameter(6, "Items", ((IEnumerable<DropdownItem<int>>?) _users).ToDropdownSelectorItems());
            __builder2.AddComponentParameter(7, "SelectedValue", _userId);
            __builder2.AddComponentParameter(8, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _userId = __value, _userId)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(9, "\r\n\r\n");
        __builder.OpenComponent<EditorWithLabel>(10);
        __builder.AddComponentParameter(11, "Label", (object?) LocalizationHelper.Localize(this, "EmailAddressToNotify"));
        __builder.AddAttribute(12, "ChildContent", (RenderFragment) (__builder2 =>
        {
            __builder2.OpenComponent<TextInput<string>>(13);
            __builder2.AddComponentParameter(14, "Value", _emailAddressToNotify);
            __builder2.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => _emailAddressToNotify = __value, _emailAddressToNotify)));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    public override async Task SetParametersAsync(Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[]? parameters)
    {
        // Calls the synchronous base SetParameters first and then awaits the user list, so the
        // dropdown already has its items when the saved id is applied.
        base.SetParameters(parameters);

        await GetUsers();

        // This is read after GetUsers, so the next render shows the saved id against a loaded
        // list.
        _userId = SetIntegerParameter(UserId);
        _emailAddressToNotify = SetStringParameter(EmailAddressToNotify);

        StateHasChanged();
    }

    public override Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[]? GetParameters()
    {
        var userId = GetParameter(_userId, UserId);
        var emailAddressToNotify = GetParameter(_emailAddressToNotify, EmailAddressToNotify);

        // Entries are returned in the order user id, then notify address.
        return [userId, emailAddressToNotify];
    }

    /// <summary>
    /// Builds the dropdown list, starting with the AllCustomers entry (value 0). An Administrator
    /// or SubAdmin then gets every customer, and any other role gets only their own account. For
    /// example, an administrator whose customers are named Zed and Amy gets the list 0
    /// AllCustomers, Amy, Zed.
    /// </summary>
    private async Task GetUsers()
    {
        try
        {
            var users = new List<DropdownItem<int>>
            {
                new(0, LocalizationHelper.Localize(this, "AllCustomers"))
            };

            // The menu defaults are awaited to obtain the current user id, which is needed to look
            // up that user's role.
            var menuDefaults = await Menu.Defaults.Value;
            var user = await UsersController.GetUserInfo(menuDefaults.UserId);

            if (user.Role is UserRoleUi.Administrator or UserRoleUi.SubAdmin)
            {
                var customer = await UsersController.GetCustomersAll(user.UserId);
                // Only entries whose RoleId is Customer are kept, sorted by UserName, and a null
                // UserName is shown as an empty string.
                users.AddRange(customer.Where(c => c.RoleId == UserRoleUi.Customer).OrderBy(customer => customer.UserName).Select(cust => new DropdownItem<int>(cust.UserId, cust.UserName ?? string.Empty)));
            }
            else
                users.Add(new DropdownItem<int>(user.UserId, user.UserName ?? string.Empty));

            _users = users.ToArray();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }
}
