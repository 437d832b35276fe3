/*
 * A Blazor editor for the settings of a scheduled task that syncs users, groups, licenses and
 * related directory data. On init it loads the current package's hosted organizations into a
 * picker headed by an all-customers entry. SetParametersAsync pads older saved parameter sets up
 * to the current shape and copies each value into a private field. BuildRenderTree draws one
 * control per field, and each control's change callback writes back to that field. GetParameters
 * turns the fields back into parameter records, so UI edits reach the caller only through that
 * method, and sub-options render only while their parent option is checked.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class MosO365UserSync : ScheduleTaskBase
{
    /// <summary>
    /// Parameter IDs shared by SetParametersAsync, which reads each one, and GetParameters, which
    /// writes it; changing a value changes which entry of an already saved set gets read.
    /// </summary>
    private const string OrganizationItemId = "ORGANIZATION_ITEM_ID";

    private const string SyncUsers = "SYNC_USERS";
    private const string SyncGroups = "SYNC_GROUPS";
    private const string SyncLicenses = "SYNC_LICENSES";
    private const string SyncUsersAttributesAndRoles = "SYNC_USERS_ATTRIBUTES_AND_ROLES";
    private const string AadUserSyncPriority = "AAD_USER_SYNC_PRIORITY";
    private const string SyncEmailAddresses = "SYNC_EMAIL_ADDRESSES";
    private const string SyncDomains = "SYNC_DOMAINS";
    private const string FixSubscriptionsQuantity = "FIX_SUBSCRIPTIONS_QUANTITY";
    private const string SyncAzureBudgets = "SYNC_AZURE_BUDGETS";
    private const string SyncAdministrativeUnits = "SYNC_ADMINISTRTIVE_UNITS";
    private const string RemoveOrphanedDLists = "REMOVE_ORPHANED_DLISTS";
    private const string DeleteUnmatchedUsers = "DELETE_UNMATCHED_USERS";
    private const string DeleteUnmatchedGroups = "DELETE_UNMATCHED_GROUPS";
    private const string EmailAddressesParameter = "EMAIL_ADDRESS_TO_NOTIFY";
    private const string IsAttributeSyncTestModeParameter = "ATTRIBUTE_TEST_MODE";
    private const string SyncUnmatchedPrimaryEmailsParameter = "SYNC_UNMATCHED_PRIMARY_EMAILS";
    private const string GroupAdMasterSyncModeParameter = "GROUP_AD_MASTER_SYNC_MODE";

    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    /// <summary>
    /// Source of the hosted organizations listed in the picker.
    /// </summary>
    [Inject] private IAzureDashboardController AzureDashboardController { get; set; } = null!;

    /// <summary>
    /// Picker items: a "0" all-customers entry followed by one entry per hosted organization keyed
    /// by its OrgItemId as text; stays null if loading fails before the assignment.
    /// </summary>
    private Select2Item[]? _organizations;
        
    /// <summary>
    /// Selected organization; 0 is the all-customers entry built in GetOrganizations.
    /// </summary>
    private int _organizationItemId;
    private bool _syncUsers;
    private bool _syncGroups;
    private bool _syncLicenses;
    private bool _syncUsersAttributesAndRoles;
    private bool _isSyncUsersAttributesTestMode;
    private bool _aadUserSyncPriority;
    private bool _syncEmailAddresses;
    private bool _isSyncUnmatchedPrimaryEmails;
    private bool _syncDomains;
    private bool _fixSubscriptionsQuantity;
    private bool _syncAzureBudgets;
    private bool _syncAdministrativeUnits;
    private bool _removeOrphanedDLists;
    private bool _deleteUnmatchedUsers;
    private bool _deleteUnmatchedGroups;
    private string? _emailAddressToNotify;
    /// <summary>
    /// Bound to the radio built from GetSyncGroupsMode, where true is the AD-is-master choice; it
    /// is still written by GetParameters while group sync is unchecked and the radio is hidden.
    /// </summary>
    private bool _groupAdMasterSyncMode;
    /// <summary>
    /// Also stamped on every parameter entry that AddNewParameterValue creates.
    /// </summary>
    public override string TaskId { get; } = "SCHEDULE_TASK_MOS_O365_USER_SYNC";

    public override bool AllowSetParrametersForNewSchedule => true;

    /// <summary>
    /// Each helper call claims a fixed block of sequence numbers: AddCheckBoxGroup uses its start
    /// through start+6 and AddRadioEditor its start through start+8. So the group at 20 covers
    /// 20-26 and the next starts at 27, and the radio at 33 covers 33-41 before 42. Conditional
    /// blocks keep their numbers whether shown or not, which keeps Blazor's diffing stable; a new
    /// control needs a start above the previous block's end.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize<MosO365UserSync>(this, "OrganizationItemId"));
        builder.AddComponentParameter(2, "LabelClass", "form-label d-block");
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropdownSelector<int>>(4);
            content.AddComponentParameter(5, "Class", "styled-as-input");
            content.AddComponentParameter(6, "Items", _organizations.ToDropdownSelectorItems<int>());
            content.AddComponentParameter(7, "AllowClear", false);
            content.AddComponentParameter(8, "Multiple", false);
            content.AddComponentParameter(9, "ShowSearch", true);
            content.AddComponentParameter(10, "SelectedValue", _organizationItemId);
            // The pick only updates the field; nothing is saved until GetParameters is called.
            content.AddComponentParameter(11, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, value => _organizationItemId = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(13);
        builder.AddComponentParameter(14, "Label", LocalizationHelper.Localize<MosO365UserSync>(this, "EmailAddressToNotify"));
        builder.AddAttribute(15, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<TextInput<string>>(16);
            content.AddComponentParameter(17, "Value", _emailAddressToNotify);
            content.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _emailAddressToNotify = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();

        AddCheckBoxGroup(builder, 20, "SyncUsers", _syncUsers, value => _syncUsers = value);
        AddCheckBoxGroup(builder, 27, "SyncGroups", _syncGroups, value => _syncGroups = value);
        // Group sync mode is offered only while group sync is checked; the callback's re-render is
        // what makes it appear or disappear.
        if (_syncGroups)
        {
            AddRadioEditor(builder, 33, "GroupSyncMode", GetSyncGroupsMode(), _groupAdMasterSyncMode, value => _groupAdMasterSyncMode = value);
        }

        AddCheckBoxGroup(builder, 42, "SyncLicenses", _syncLicenses, value => _syncLicenses = value);
        AddCheckBoxGroup(builder, 49, "SyncUsersAttributesAndRoles", _syncUsersAttributesAndRoles, value => _syncUsersAttributesAndRoles = value);
        // Test mode and user priority appear only under attribute sync; their fields keep their
        // values while hidden.
        if (_syncUsersAttributesAndRoles)
        {
            // Called directly rather than through AddCheckBoxGroup, so it has no FormGroup wrapper
            // and takes only 55-59; the class indents it under its parent.
            AddCheckBox(builder, 55, "Test mode for Sync Attributes", "ml-3", _isSyncUsersAttributesTestMode, value => _isSyncUsersAttributesTestMode = value);
            AddRadioEditor(builder, 61, "AadUserSyncPriority", GetUserSyncPriorities(), _aadUserSyncPriority, value => _aadUserSyncPriority = value);
        }

        AddCheckBoxGroup(builder, 70, "SyncEmailAddresses", _syncEmailAddresses, value => _syncEmailAddresses = value);
        if (_syncEmailAddresses)
        {
            AddCheckBoxGroup(builder, 76, "Sync unmatched Primary emails", _isSyncUnmatchedPrimaryEmails, value => _isSyncUnmatchedPrimaryEmails = value, "ml-3");
        }

        AddCheckBoxGroup(builder, 83, "SyncDomains", _syncDomains, value => _syncDomains = value);
        AddCheckBoxGroup(builder, 90, "FixSubscriptionsQuantity", _fixSubscriptionsQuantity, value => _fixSubscriptionsQuantity = value);
        AddCheckBoxGroup(builder, 97, "SyncAzureBudgets", _syncAzureBudgets, value => _syncAzureBudgets = value);
        AddCheckBoxGroup(builder, 104, "SyncAdministrativeUnits", _syncAdministrativeUnits, value => _syncAdministrativeUnits = value);
        AddCheckBoxGroup(builder, 111, "RemoveOrphanedDLists", _removeOrphanedDLists, value => _removeOrphanedDLists = value);
        AddCheckBoxGroup(builder, 118, "DeleteUnmatchedUsers", _deleteUnmatchedUsers, value => _deleteUnmatchedUsers = value);
        AddCheckBoxGroup(builder, 125, "DeleteUnmatchedGroups", _deleteUnmatchedGroups, value => _deleteUnmatchedGroups = value);
    }

    /// <summary>
    /// Organizations are fetched before the base initialization; a failure is toasted inside
    /// GetOrganizations, so initialization still goes on.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await GetOrganizations();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Trace: a 10-item set gains SyncAzureBudgets (11), then AadUserSyncPriority and
    /// OrganizationItemId (13), SyncAdministrativeUnits (14) and
    /// SyncUnmatchedPrimaryEmailsParameter (15). A 2-item set gains seven options in the first
    /// block (9) and one in each later block, ending at 13. Sets of any other length, including
    /// null and the 18 entries GetParameters produces, pass through unchanged.
    /// </summary>
    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[]? parameters)
    {
        // Older saved sets have fewer parameters. The count tells which ones are missing, so this
        // chain of checks has to stay in ascending order; a 2-item set takes every later block.
        var isUpgradedFromTwo = parameters is { Length: 2 };
        if (isUpgradedFromTwo)
        {
            // parameters is non-null here because the Length pattern matched.
            var paramsList = parameters.ToList();
            AddNewParameterValue(paramsList, SyncUsers);
            AddNewParameterValue(paramsList, SyncGroups);
            AddNewParameterValue(paramsList, SyncLicenses);
            AddNewParameterValue(paramsList, SyncUsersAttributesAndRoles);
            AddNewParameterValue(paramsList, SyncEmailAddresses);
            AddNewParameterValue(paramsList, SyncDomains);
            AddNewParameterValue(paramsList, FixSubscriptionsQuantity);

            parameters = paramsList.ToArray();
        }
        if (isUpgradedFromTwo || parameters is { Length: 10 })
        {
            // Non-null either because the Length pattern matched or because the first block
            // already replaced the array.
            var paramsList = parameters.ToList();
            AddNewParameterValue(paramsList, SyncAzureBudgets);

            parameters = paramsList.ToArray();
        }
        // This block adds two entries, taking 11 to 13, which is the count the next block checks
        // for; a 2-item set gets one.
        if (isUpgradedFromTwo || parameters is { Length: 11 })
        {
            var paramsList = parameters.ToList();
            AddNewParameterValue(paramsList, AadUserSyncPriority);
            // AddNewParameterValue writes Boolean "true", which the integer read cannot parse, so a
            // 2-item set is left without the organization and reads it as 0, all customers.
            if (!isUpgradedFromTwo)
                AddNewParameterValue(paramsList, OrganizationItemId);
            
            parameters = paramsList.ToArray();
        }

        // A 13-item set reaches this check either as saved or from the previous block's 11-to-13
        // step.
        if (isUpgradedFromTwo || parameters is { Length: 13 })
        {
            var paramsList = parameters.ToList();
            AddNewParameterValue(paramsList, SyncAdministrativeUnits);
            parameters = paramsList.ToArray();
        }
        
        if (isUpgradedFromTwo || parameters is { Length: 14 })
        {
            var paramsList = parameters.ToList();
            AddNewParameterValue(paramsList, SyncUnmatchedPrimaryEmailsParameter);
            parameters = paramsList.ToArray();
        }

        // The base call receives the padded array, and the field reads below follow it, each
        // looking its value up by parameter ID.
        await base.SetParametersAsync(parameters);

        _organizationItemId = SetIntegerParameter(OrganizationItemId);
        _syncUsers = SetBooleanParameter(SyncUsers);
        _syncGroups = SetBooleanParameter(SyncGroups);
        _syncLicenses = SetBooleanParameter(SyncLicenses);
        _syncUsersAttributesAndRoles = SetBooleanParameter(SyncUsersAttributesAndRoles);
        _isSyncUsersAttributesTestMode = SetBooleanParameter(IsAttributeSyncTestModeParameter);
        _aadUserSyncPriority = SetBooleanParameter(AadUserSyncPriority);
        _syncEmailAddresses = SetBooleanParameter(SyncEmailAddresses);
        _isSyncUnmatchedPrimaryEmails = SetBooleanParameter(SyncUnmatchedPrimaryEmailsParameter);
        _syncDomains = SetBooleanParameter(SyncDomains);
        _fixSubscriptionsQuantity = SetBooleanParameter(FixSubscriptionsQuantity);
        _syncAzureBudgets = SetBooleanParameter(SyncAzureBudgets);
        _syncAdministrativeUnits = SetBooleanParameter(SyncAdministrativeUnits);
        _removeOrphanedDLists = SetBooleanParameter(RemoveOrphanedDLists);
        _deleteUnmatchedUsers = SetBooleanParameter(DeleteUnmatchedUsers);
        _deleteUnmatchedGroups = SetBooleanParameter(DeleteUnmatchedGroups);
        _emailAddressToNotify = SetStringParameter(EmailAddressesParameter);
        _groupAdMasterSyncMode = SetBooleanParameter(GroupAdMasterSyncModeParameter);
        
        // Queues a re-render so the controls show the loaded values.
        StateHasChanged();
    }

    /// <summary>
    /// Builds one record per field, 18 in all, pairing each value with its ID constant; every ID
    /// that SetParametersAsync reads appears exactly once.
    /// </summary>
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var organizationItem= GetParameter(_organizationItemId, OrganizationItemId);
        var usersParameter = GetParameter(_syncUsers, SyncUsers);
        var syncGroupsParameter = GetParameter(_syncGroups, SyncGroups);
        var syncLicensesParameter = GetParameter(_syncLicenses, SyncLicenses);
        var syncUsersAttributesAndRolesParameter = GetParameter(_syncUsersAttributesAndRoles, SyncUsersAttributesAndRoles);
        var attributeSyncTestModeParameter = GetParameter(_isSyncUsersAttributesTestMode, IsAttributeSyncTestModeParameter);
        var aadUserSyncPriorityParameter = GetParameter(_aadUserSyncPriority, AadUserSyncPriority);
        var syncEmailParameter = GetParameter(_syncEmailAddresses, SyncEmailAddresses);
        var syncDomainsParameter = GetParameter(_syncDomains, SyncDomains);
        var fixSubscriptionsQuantityParameter = GetParameter(_fixSubscriptionsQuantity, FixSubscriptionsQuantity);
        var syncAzureBudgetsParameter = GetParameter(_syncAzureBudgets, SyncAzureBudgets);
        var syncAdministrativeUnitsParameter = GetParameter(_syncAdministrativeUnits, SyncAdministrativeUnits);
        var removeOrphanedDListsParameter = GetParameter(_removeOrphanedDLists, RemoveOrphanedDLists);
        var deleteUnmatchedUsers = GetParameter(_deleteUnmatchedUsers, DeleteUnmatchedUsers);
        var deleteUnmatchedGroups = GetParameter(_deleteUnmatchedGroups, DeleteUnmatchedGroups);
        var emailAddressToNotify = GetParameter(_emailAddressToNotify, EmailAddressesParameter);
        var syncUnmatchedPrimaryEmails = GetParameter(_isSyncUnmatchedPrimaryEmails, SyncUnmatchedPrimaryEmailsParameter);
        var groupSyncMode = GetParameter(_groupAdMasterSyncMode, GroupAdMasterSyncModeParameter);

        return new[]
        {
            organizationItem,
            usersParameter,
            syncGroupsParameter,
            syncLicensesParameter,
            syncUsersAttributesAndRolesParameter,
            aadUserSyncPriorityParameter,
            syncEmailParameter,
            syncDomainsParameter,
            fixSubscriptionsQuantityParameter,
            syncAzureBudgetsParameter,
            syncAdministrativeUnitsParameter,
            removeOrphanedDListsParameter,
            deleteUnmatchedUsers,
            deleteUnmatchedGroups,
            emailAddressToNotify,
            attributeSyncTestModeParameter,
            syncUnmatchedPrimaryEmails,
            groupSyncMode
        };
    }

    /// <summary>
    /// Any exception, from the package lookup or from the organization request, is shown as a toast
    /// and leaves _organizations as it was.
    /// </summary>
    private async Task GetOrganizations()
    {
        try
        {
            var packageConfig = await Menu.Defaults.Value;
            // A missing package ID is sent as 0.
            var packageId = packageConfig.PackageId ?? 0;
            var azureOrgsCollection = await AzureDashboardController.GetAllHostedOrganizations(packageId, true);

            // Union yields the all-customers entry first, then the organizations in the order
            // returned; each key is the OrgItemId as text, which lets the picker's int values line
            // up with _organizationItemId.
            _organizations = new[] { new Select2Item("0", LocalizationHelper.Localize<MosO365UserSync>(this, "AllCustomers")) }
                .Union(azureOrgsCollection.Select(x => new Select2Item(x.OrgItemId.ToString(), x.Name))).ToArray();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    /// <summary>
    /// SortedDictionary orders false before true, so the ADUserPriority option (false) lists above
    /// AADUserPriority (true).
    /// </summary>
    private SortedDictionary<bool, string> GetUserSyncPriorities()
    {
        return new SortedDictionary<bool, string>()
        {
            { true, LocalizationHelper.Localize<MosO365UserSync>(this, "AADUserPriority") },
            { false, LocalizationHelper.Localize<MosO365UserSync>(this, "ADUserPriority") }
        };
    }

    /// <summary>
    /// Maps true to the ADIsMaster label and false to AADIsMaster; the selected key is stored in
    /// _groupAdMasterSyncMode.
    /// </summary>
    private Dictionary<bool, string> GetSyncGroupsMode()
    {
        return new Dictionary<bool, string>()
        {
            { true, LocalizationHelper.Localize<MosO365UserSync>(this, "ADIsMaster") },
            { false, LocalizationHelper.Localize<MosO365UserSync>(this, "AADIsMaster") }
        };
    }

    /// <summary>
    /// Appends a Boolean entry for this task whose default and current values are both "true", so
    /// each option added while upgrading an older set starts enabled. The second argument is the ID
    /// of whichever parameter is being added, not only SyncUsers.
    /// </summary>
    private void AddNewParameterValue(List<ScheduleTaskParameterInfoUi> parametersList, string syncUsersParameter)
    {
        parametersList.Add(new ScheduleTaskParameterInfoUi()
        {
            TaskId = TaskId,
            ParameterId = syncUsersParameter,
            DataType = ScheduleTaskParameterTypeUi.Boolean,
            DefaultValue = "true",
            ParameterValue = "true"
        });
    }

    /// <summary>
    /// Wraps one checkbox in a FormGroup and starts it at sequence+2, so a call occupies sequence
    /// through sequence+6. The fragment captures value and setValue, so it shows the value as of
    /// this render.
    /// </summary>
    private void AddCheckBoxGroup(RenderTreeBuilder builder, int sequence, string labelKey, bool value, Action<bool> setValue, string? cssClass = null)
    {
        builder.OpenComponent<FormGroup>(sequence);
        builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(content => AddCheckBox(content, sequence + 2, labelKey, cssClass, value, setValue)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Occupies sequence through sequence+4; when cssClass is null the Class slot at sequence+2 is
    /// skipped, which Blazor allows because sequence numbers only need to stay fixed per call site.
    /// labelKey is a localization key, including the sentence-like keys passed from
    /// BuildRenderTree.
    /// </summary>
    private void AddCheckBox(RenderTreeBuilder builder, int sequence, string labelKey, string? cssClass, bool value, Action<bool> setValue)
    {
        builder.OpenComponent<CheckBox>(sequence);
        builder.AddComponentParameter(sequence + 1, "Label", LocalizationHelper.Localize<MosO365UserSync>(this, labelKey));
        if (cssClass != null)
        {
            builder.AddComponentParameter(sequence + 2, "Class", cssClass);
        }
        builder.AddComponentParameter(sequence + 3, "Checked", value);
        // setValue only assigns the field; an EventCallback created with this component as
        // receiver re-renders it afterwards, which shows or hides dependent options.
        builder.AddComponentParameter(sequence + 4, "CheckedChanged", EventCallback.Factory.Create(this, setValue));
        builder.CloseComponent();
    }

    /// <summary>
    /// Draws an indented, labelled radio list of bool options from items; occupies sequence through
    /// sequence+8, with the inner Radio starting at sequence+4.
    /// </summary>
    private void AddRadioEditor(RenderTreeBuilder builder, int sequence, string labelKey, IEnumerable<KeyValuePair<bool, string>> items, bool value, Action<bool> setValue)
    {
        builder.OpenComponent<EditorWithLabel>(sequence);
        builder.AddComponentParameter(sequence + 1, "Label", LocalizationHelper.Localize<MosO365UserSync>(this, labelKey));
        builder.AddComponentParameter(sequence + 2, "Class", "ml-3 mt-2");
        builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Radio<bool>>(sequence + 4);
            content.AddComponentParameter(sequence + 5, "Inline", false);
            content.AddComponentParameter(sequence + 6, "Items", items);
            content.AddComponentParameter(sequence + 7, "SelectedItem", value);
            content.AddComponentParameter(sequence + 8, "SelectedItemChanged", EventCallback.Factory.Create(this, setValue));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
