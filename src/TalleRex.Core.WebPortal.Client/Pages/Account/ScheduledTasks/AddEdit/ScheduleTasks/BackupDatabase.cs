/*
 * Edits the settings of a scheduled database-backup task as a Blazor form. Administrators and
 * resellers get a user picker, a package picker appears when the chosen user has more than one
 * package, and every user gets a SQL resource-group picker, text fields for the database name,
 * backup folder and backup name, and a zip checkbox. SetParametersAsync seeds the fields from the
 * saved parameters and the menu's current context. GetUserPackages and GetSqlResourceGroups then
 * cascade the choice from user to package to database group. GetParameters turns the fields back
 * into seven keyed parameters, and the picker loads, the input callbacks and rendering all share
 * the same private fields.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class BackupDatabase : ScheduleTaskBase
{
    [Inject] private MenuSingleton Menu { get; set; } = default!;
    [Inject] private IJSRuntime JS { get; set; } = default!;
    [Inject] private IUsersController UsersController { get; set; } = default!;
    [Inject] private IPackageController PackageController { get; set; } = default!;

    public override string TaskId => id;
    public override bool AllowSetParrametersForNewSchedule => allowSetParrametersForNewSchedule;

    /// <summary>
    /// Identifier returned through TaskId, which ties this editor to the backup task kind.
    /// </summary>
    private const string id = "SCHEDULE_TASK_BACKUP_DATABASE";

    /// <summary>
    /// Keys under which each setting is read in SetParametersAsync and written in GetParameters;
    /// both sides use the same strings, so a saved value comes back under the key it was stored
    /// with.
    /// </summary>
    private const string DatabaseGroup = "DATABASE_GROUP";
    private const string DatabaseName = "DATABASE_NAME";
    private const string BackupFolder = "BACKUP_FOLDER";
    private const string BackupName = "BACKUP_NAME";
    private const string ZipBackup = "ZIP_BACKUP";
    private const string PackageId = "PACKAGE_ID";
    private const string UserId = "USER_ID";

    private bool allowSetParrametersForNewSchedule = true;

    /// <summary>
    /// Set only for administrators and resellers in SetParametersAsync, and read by the render tree
    /// to decide whether to draw the user picker.
    /// </summary>
    private bool _allowUsersDropDown;

    /// <summary>
    /// Picker contents, null until loaded. The package list's length decides whether the package
    /// picker shows, and the database list pairs resource-group keys with localized labels.
    /// </summary>
    private DropdownItem<int>[]? _usersDropDown;
    private DropdownItem<int>[]? _packagesDropDown;
    private DropdownItem<string>[]? _databasesDropDown;

    /// <summary>
    /// Current form state: picker loads and input callbacks write these fields, and GetParameters
    /// reads them back. A zero id means no user or package was found.
    /// </summary>
    private int _userId;
    private int _packageId;
    private string? _databaseGroup;
    private string? _databaseName;
    private string? _backupFolder;
    private string? _backupName;
    private bool _zipBackup;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (_allowUsersDropDown)
        {
            __builder.OpenComponent<EditorWithLabel>(0);
            __builder.AddComponentParameter(1, "Label", this.Localize("User"));
            __builder.AddComponentParameter(2, "LabelClass", "form-label d-block");
            __builder.AddAttribute(3, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<DropdownSelector<int>>(4);
                __builder2.AddComponentParameter(5, "Class", "styled-as-input");
                __builder2.AddComponentParameter(6, "Items", _usersDropDown!.ToDropdownSelectorItems());
                __builder2.AddComponentParameter(7, "SelectedValue", _userId);
                // Picking a user reloads that user's packages, which also selects the first
                // package and reloads the database groups.
                __builder2.AddComponentParameter(8, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, GetUserPackages));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        // Drawn only with two or more packages, because a single package is already auto-selected
        // by GetUserPackages; a null list compares as false, so nothing is drawn before loading.
        if (_packagesDropDown?.Length > 1)
        {
            __builder.OpenComponent<EditorWithLabel>(9);
            __builder.AddComponentParameter(10, "Label", this.Localize("Package"));
            __builder.AddComponentParameter(11, "LabelClass", "form-label d-block");
            __builder.AddAttribute(12, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.OpenComponent<DropdownSelector<int>>(13);
                __builder2.AddComponentParameter(14, "Class", "styled-as-input");
                __builder2.AddComponentParameter(15, "Items", _packagesDropDown!.ToDropdownSelectorItems());
                __builder2.AddComponentParameter(16, "SelectedValue", _packageId);
                // Picking a package reloads its SQL groups and keeps the chosen group only if the
                // new package still offers it.
                __builder2.AddComponentParameter(17, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, GetSqlResourceGroups));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        __builder.OpenComponent<EditorWithLabel>(18);
        __builder.AddComponentParameter(19, "Label", this.Localize("DatabaseGroup"));
        __builder.AddComponentParameter(20, "LabelClass", "form-label d-block");
        __builder.AddAttribute(21, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<DropdownSelector<string>>(22);
            __builder2.AddComponentParameter(23, "Class", "styled-as-input");
            __builder2.AddComponentParameter(24, "Items", _databasesDropDown!.ToDropdownSelectorItems());
            __builder2.AddComponentParameter(25, "SelectedValue", _databaseGroup);
            // Selecting a group only updates the field; no reload follows.
            __builder2.AddComponentParameter(26, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, __value => { _databaseGroup = __value; }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();

        __builder.OpenComponent<EditorWithLabel>(28);
        __builder.AddComponentParameter(29, "Label", this.Localize("DatabaseName"));
        __builder.AddAttribute(30, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TextInput<string>>(31);
            __builder2.AddComponentParameter(32, "Value", _databaseName);
            __builder2.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => { _databaseName = __value; }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();

        __builder.OpenComponent<EditorWithLabel>(35);
        __builder.AddComponentParameter(36, "Label", this.Localize("BackupFolder"));
        __builder.AddAttribute(37, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TextInput<string>>(38);
            __builder2.AddComponentParameter(39, "Value", _backupFolder);
            __builder2.AddComponentParameter(40, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => { _backupFolder = __value; }));
            __builder2.CloseComponent();
            __builder2.OpenComponent<Note>(42);
            __builder2.AddComponentParameter(43, "Text", this.Localize("DateTimeVariablesNote"));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();

        __builder.OpenComponent<EditorWithLabel>(45);
        __builder.AddComponentParameter(46, "Label", this.Localize("BackupName"));
        __builder.AddAttribute(47, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<TextInput<string>>(48);
            __builder2.AddComponentParameter(49, "Value", _backupName);
            __builder2.AddComponentParameter(50, "ValueChanged", EventCallback.Factory.Create<string>(this, __value => { _backupName = __value; }));
            __builder2.CloseComponent();
            __builder2.OpenComponent<Note>(52);
            __builder2.AddComponentParameter(53, "Text", this.Localize("DateTimeVariablesNote"));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();

        __builder.OpenComponent<FormGroup>(55);
        __builder.AddAttribute(56, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<CheckBox>(57);
            __builder2.AddComponentParameter(58, "Label", this.Localize("ZipBackup"));
            __builder2.AddComponentParameter(59, "Checked", _zipBackup);
            __builder2.AddComponentParameter(60, "CheckedChanged", EventCallback.Factory.Create<bool>(this, __value => { _zipBackup = __value; }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    public override async Task SetParametersAsync(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        // The menu defaults supply the signed-in user's id and the current package, and that user
        // id is the one used below to fetch role information.
        var menu = await Menu.Defaults.Value;
        // The saved user id is read before the role branch; if it is zero, administrators fall
        // back to the first customer below.
        _userId = SetIntegerParameter(UserId);
        var currentUser = await UsersController.GetUserInfo(menu.UserId);

        // Administrators and resellers can pick among their customers. Other users are fixed to
        // the menu's user and package, with 0 when the menu has none.
        if (currentUser.Role is Dto.Users.UserRoleUi.Administrator or Dto.Users.UserRoleUi.Reseller)
        {
            //Take list of all Users  
            _allowUsersDropDown = true;
            await GetUsersDropDown(currentUser.UserId);
            if (_userId == 0)
            {
                // With no stored user, the first listed customer becomes the default, or 0 if the
                // list is empty or failed to load.
                _userId = _usersDropDown?.FirstOrDefault()?.Key ?? 0;
            }
            //Renew userId
            await GetUserPackages(_userId);
        }
        else
        {
            _userId = menu.UserId ?? 0;
            _packageId = menu.PackageId ?? 0;
        }

        // A stored package id above zero overrides the package chosen above and restores the user,
        // group and zip flag; otherwise those keep the defaults just computed, so the zip flag
        // stays false.
        var packageId = SetIntegerParameter(PackageId);

        if (packageId > 0)
        {
            _packageId = packageId;
            _userId = SetIntegerParameter(UserId);
            _databaseGroup = SetStringParameter(DatabaseGroup);
            _zipBackup = SetBooleanParameter(ZipBackup);
        }
        // The database name, folder and backup name are restored whether or not a package id was
        // stored.
        _databaseName = SetStringParameter(DatabaseName);
        _backupFolder = SetStringParameter(BackupFolder);
        _backupName = SetStringParameter(BackupName);

        // Reloads the groups for the final package, which also checks that a restored group still
        // exists there and falls back to the first one. For administrators this is a second load,
        // since GetUserPackages already loaded groups for the first package.
        await GetSqlResourceGroups(_packageId);

        // Requests a redraw, since the fields were changed outside a UI event.
        StateHasChanged();
    }

    /// <summary>
    /// Packs the string, bool and int fields into seven keyed parameters in a fixed order.
    /// </summary>
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var databaseGroup = GetParameter(_databaseGroup, DatabaseGroup);
        var databaseName = GetParameter(_databaseName, DatabaseName);
        var backupFolder = GetParameter(_backupFolder, BackupFolder);
        var backupName = GetParameter(_backupName, BackupName);
        var zipBackup = GetParameter(_zipBackup, ZipBackup);
        var packageId = GetParameter(_packageId, PackageId);
        var userId = GetParameter(_userId, UserId);

        return [databaseGroup, databaseName, backupFolder, backupName, zipBackup, packageId, userId];
    }

    /// <summary>
    /// Fills the user picker with the customers under ownerId, keeping only those whose role is
    /// Customer and using an empty label when a user name is missing. On failure it shows an error
    /// toast and keeps the previous list, which stays null on a first load.
    /// </summary>
    private async Task GetUsersDropDown(int? ownerId)
    {
        try
        {
            _usersDropDown = (await UsersController.GetCustomersAll(ownerId))
                .Where(user => user.RoleId == Dto.Users.UserRoleUi.Customer)
                .Select(user => new DropdownItem<int>(user.UserId, user.UserName ?? string.Empty))
                .ToArray();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    /// <summary>
    /// Loads the packages for userId, selects the first one (0 if there are none) and loads its SQL
    /// groups. The user id is committed only after the package fetch succeeds, so a failed call
    /// shows a toast and keeps the old user, package and list.
    /// </summary>
    private async Task GetUserPackages(int userId)
    {
        try
        {

            var packages = (await PackageController.GetMyPackages(userId))
                .Select(p => new DropdownItem<int>(p.PackageId, p.PackageName ?? string.Empty))
                .ToArray();
            _userId = userId;
            _packageId = packages.FirstOrDefault()?.Key ?? 0;

            _packagesDropDown = packages;
            await GetSqlResourceGroups(_packageId);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }
    /// <summary>
    /// Builds the database-group picker from the package context's groups whose text contains "sql"
    /// in any casing. Each group's key comes from its own controller call, and Task.WhenAll runs
    /// these together while keeping the groups' order. For example, with keys A and B and a current
    /// group of B, B is kept; with a current group of C or none, A is chosen; with no SQL groups,
    /// the list is empty and the group becomes null.
    /// </summary>
    private async Task GetSqlResourceGroups(int packageId)
    {
        try
        {
            var groups = (await PackageController.GetPackageContext(packageId))
                .Groups.Where(group => group.ToString().Contains("sql", StringComparison.OrdinalIgnoreCase))
                .ToArray();

            var databasesDropDown = await Task.WhenAll(groups.Select(async group =>
                new DropdownItem<string>(await PackageController.GetResourceGroupString(group), group.Localize())));

            _databasesDropDown = databasesDropDown;
            if (string.IsNullOrEmpty(_databaseGroup) || !_databasesDropDown.Any(db => db.Key == _databaseGroup))
            {
                _databaseGroup = _databasesDropDown.FirstOrDefault()?.Key;
            }
            // Set only after the load succeeds, so a failed load leaves the previous package id
            // and list in place.
            _packageId = packageId;

        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

}
