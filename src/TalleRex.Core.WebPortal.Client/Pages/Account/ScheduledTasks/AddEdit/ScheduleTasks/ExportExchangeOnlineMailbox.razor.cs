/*
 * Edits the settings of a task that exports one Exchange Online mailbox: an organization, a
 * mailbox address within it, a store path and a flag. SetParametersAsync passes the saved array to
 * the base class and loads the organizations for the menu's default package. It then picks the
 * saved organization or the first one, loads that organization's Office 365 users as mailbox
 * choices, applies any saved address, path and flag, and re-renders. Picking another organization
 * in the first dropdown reloads the mailbox list through the same method. GetParameters writes the
 * four fields back under their keys, and load failures are shown as error toasts rather than
 * thrown.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class ExportExchangeOnlineMailbox : ScheduleTaskBase
{
    /// <summary>
    /// Menu supplies the default package id; the two controllers supply the organizations and their
    /// users.
    /// </summary>
    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private IAzureDashboardController AzureDashboardController { get; set; } = null!;
    [Inject] private IActiveUserDeleteController ActiveUserDeleteController { get; set; } = null!;
    
    private const string ItemId = "ITEM_ID";
    private const string MailboxSmtpAddress = "MAILBOX_SMTP_ADDRESS";
    private const string StorePath = "STORE_PATH";
    private const string RemoveScheduleAfterExecution = "REMOVE_SCHEDULE_AFTER_EXECUTION";

    private int _itemId;
    private string? _mailboxSmtpAddress;
    private string? _storePath;
    private bool _removeScheduleAfterExecution;
    /// <summary>
    /// Both stay null until the matching load succeeds, and they are passed to
    /// ToDropdownSelectorItems in either state.
    /// </summary>
    private DropdownItem<int>[]? _organizationsDropDown;
    private DropdownItem<string>[]? _mailboxesDropDown;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<ExportExchangeOnlineMailbox>(this, "ItemId"));
        builder.AddComponentParameter(2, "LabelClass", "form-label d-block");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<DropdownSelector<int>>(4);
            childBuilder.AddComponentParameter(5, "Class", "styled-as-input");
            childBuilder.AddComponentParameter(6, "Items", _organizationsDropDown.ToDropdownSelectorItems());
            childBuilder.AddComponentParameter(7, "SelectedValue", _itemId);
            // Selecting an organization calls GetMailboxSmtpAddresses with its key. That call
            // stores the new id, clears the address and reloads the mailbox list, so the address
            // falls to the first entry of the new list.
            childBuilder.AddComponentParameter(8, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, GetMailboxSmtpAddresses));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(9, "\r\n\r\n");

        builder.OpenComponent<EditorWithLabel>(10);
        builder.AddComponentParameter(11, "Label", LocalizationHelper.Localize<ExportExchangeOnlineMailbox>(this, "MailboxSmtpAddress"));
        builder.AddComponentParameter(12, "LabelClass", "form-label d-block");
        builder.AddAttribute(13, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<DropdownSelector<string>>(14);
            childBuilder.AddComponentParameter(15, "Class", "styled-as-input");
            childBuilder.AddComponentParameter(16, "Items", _mailboxesDropDown.ToDropdownSelectorItems());
            childBuilder.AddComponentParameter(17, "SelectedValue", _mailboxSmtpAddress);
            childBuilder.AddComponentParameter(18, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => _mailboxSmtpAddress = value));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(19, "\r\n\r\n");

        builder.OpenComponent<EditorWithLabel>(20);
        builder.AddComponentParameter(21, "Label", LocalizationHelper.Localize<ExportExchangeOnlineMailbox>(this, "StorePath"));
        builder.AddAttribute(22, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<TextInput<string>>(23);
            childBuilder.AddComponentParameter(24, "Value", _storePath);
            childBuilder.AddComponentParameter(25, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _storePath = value));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(26, "\r\n\r\n");

        builder.OpenComponent<FormGroup>(27);
        builder.AddAttribute(28, "ChildContent", (RenderFragment)(childBuilder =>
        {
            childBuilder.OpenComponent<CheckBox>(29);
            childBuilder.AddComponentParameter(30, "Label", LocalizationHelper.Localize<ExportExchangeOnlineMailbox>(this, "RemoveScheduleAfterExecution"));
            // The box is always disabled, so the user cannot change the flag here; the value
            // loaded by SetParametersAsync is what GetParameters writes back.
            childBuilder.AddComponentParameter(31, "Disabled", true);
            childBuilder.AddComponentParameter(32, "Checked", _removeScheduleAfterExecution);
            childBuilder.AddComponentParameter(33, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _removeScheduleAfterExecution = value));
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    public override string TaskId { get; } = "SCHEDULE_TASK_EXPORT_EXCHANGE_ONLINE_MAILBOX";
    public override bool AllowSetParrametersForNewSchedule { get; } = true;

    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);
        
        // Organizations must be loaded before the id check below, which falls back to the first of
        // them.
        await GetOrganizations();

        _itemId = SetIntegerParameter(ItemId);
        // A saved id of 0 counts as none. With organizations keyed 12 and 15 in that order, the
        // first one, 12, is used. With no list, as after a failed load, the id stays 0 and
        // mailboxes are still requested for 0.
        if (_itemId == 0)
            _itemId = _organizationsDropDown?.FirstOrDefault()?.Key ?? 0;
        
        // This call also sets the address to the first mailbox, so it must run before the saved
        // address is applied.
        await GetMailboxSmtpAddresses(_itemId);

        // With no saved address the first mailbox, chosen above, stays the default, or null when
        // there are none.
        var savedMailboxSmtpAddress = SetStringParameter(MailboxSmtpAddress);
        if (!string.IsNullOrEmpty(savedMailboxSmtpAddress))
            _mailboxSmtpAddress = savedMailboxSmtpAddress;
        
        _storePath = SetStringParameter(StorePath);
        _removeScheduleAfterExecution = SetBooleanParameter(RemoveScheduleAfterExecution);
        
        StateHasChanged();
    }

    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var itemId = GetParameter(_itemId, ItemId);
        var mailboxSmtpAddress = GetParameter(_mailboxSmtpAddress, MailboxSmtpAddress);
        var storePath = GetParameter(_storePath, StorePath);
        var removeScheduleAfterExecution = GetParameter(_removeScheduleAfterExecution, RemoveScheduleAfterExecution);

        return [itemId, mailboxSmtpAddress, storePath, removeScheduleAfterExecution];
    }
    
    private async Task GetOrganizations()
    {
        try
        {
            var defaults = await Menu.Defaults.Value;
            // A missing package id is sent as 0.
            var packageId = defaults.PackageId ?? 0;
            var organizations = await AzureDashboardController.GetAllHostedOrganizations(packageId, true);

            // Organizations with no OrganizationId are left out. The dropdown key is OrgItemId,
            // which becomes the value stored under ITEM_ID.
            _organizationsDropDown = organizations
                .Where(org => !string.IsNullOrEmpty(org.OrganizationId))
                .Select(org => new DropdownItem<int>(org.OrgItemId, org.Name))
                .ToArray();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }
    
    private async Task GetMailboxSmtpAddresses(int orgId)
    {
        try
        {
            _itemId = orgId;
            // Clearing first means a failed request leaves no list and no selection, instead of
            // entries from the previous organization.
            _mailboxSmtpAddress = null;
            _mailboxesDropDown = null;

            var users = await ActiveUserDeleteController.GetOrganizationUsers(orgId, TalleRex.Core.WebPortal.Dto.Organizations.Organization.OrganizationLocationsUi.All);

            // Only Office 365 accounts are offered. The principal name is both the key and the
            // label, and the label is empty when the name is null.
            _mailboxesDropDown = users
                .Where(u => u.IsO365Account)
                .Select(u => new DropdownItem<string>(u.UserPrincipalName, u.UserPrincipalName ?? string.Empty))
                .ToArray();
            // This default also applies when the organization is changed in the dropdown, where no
            // saved address follows.
            _mailboxSmtpAddress = _mailboxesDropDown.FirstOrDefault()?.Key;
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }
}
