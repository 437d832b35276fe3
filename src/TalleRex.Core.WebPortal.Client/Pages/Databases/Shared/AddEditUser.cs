/*
 * Blazor component that creates or edits a SQL database user for a package and resource group,
 * with the form built by hand in BuildRenderTree instead of markup. OnInitializedAsync loads, in
 * order, the current user id, the SQL user (a blank one when SQLUserId is 0), the package's
 * databases, their states and, for non-MSSQL groups, the host configuration. Each loader catches
 * its own exceptions and shows a toast, so later loaders still run on partial data. The form
 * changes by engine: MSSQL gets a default-database dropdown, other engines get a hosts tag input.
 * Saving refuses suspended databases, then adds or updates through IDatabaseController and
 * navigates back to the index control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Controllers.Database;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.TagInput;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Database;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Client.Shared.PolicySettings;

namespace TalleRex.Core.WebPortal.Client.Pages.Databases.Shared;

public class AddEditUser : ComponentBase
{
    private SqlUserUi? _sqlUser;
    private SqlDatabaseUi[]? _sqlDatabases;
    /// <summary>
    /// Keyed by database id and filled by GetDatabaseStates; it starts empty, so if states fail to
    /// load every database counts as not suspended.
    /// </summary>
    private Dictionary<int, DatabaseStateUi> _databaseStates = new();
    /// <summary>
    /// Read from the menu defaults; it is copied onto the SQL user, passed to the password
    /// component and used to build the redirect URL, and stays null if that load fails.
    /// </summary>
    private int? _userId;
    /// <summary>
    /// Loaded only for non-MSSQL groups; while null, the hosts tooltip icon is shown and the tag
    /// input is enabled, the same as an unrestricted config.
    /// </summary>
    private MySqlServiceHostConfigUi? _serviceHostConfig;
    /// <summary>
    /// While true, the delete button is disabled as well as the save button showing its loading
    /// state.
    /// </summary>
    private bool _isSaveButtonLoading;
    private bool _isDeleteButtonLoading;
    /// <summary>
    /// Set when the user edits hosts or when a restricted config overwrites them; for an existing
    /// user, only then does saving call UpdateSqlUserHosts.
    /// </summary>
    private bool _hostsAreChanged;
    
    [Inject] private NavigationManager Nav { get; set; } = null!;
    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private IStringLocalizer<AddEditUser> Loc { get; set; } = null!;
    [Inject] private IDatabaseController DatabaseController { get; set; } = null!;

    /// <summary>
    /// Zero means a new user is being added; a positive id loads and edits that user and chooses
    /// Edit instead of Add access for saving.
    /// </summary>
    [Parameter]
    public int SQLUserId { get; set; }
    
    [Parameter]
    public int PackageId { get; set; }
    
    /// <summary>
    /// Also decides the engine: IsMsSQLServer checks its name, and that switches the fields,
    /// policies and database name matching.
    /// </summary>
    [Parameter]
    public ResourceGroupsUi ResourceGroup { get; set; }
    
    [Parameter]
    public Control? IndexControl { get; set; }
    
    [Parameter]
    public Control? AddEditControl { get; set; }
    
    [Parameter]
    public QueryParams? IndexQueryParams { get; set; }

    [Parameter]
    public string? ContainerClass { get; set; } = "container";

    [Parameter]
    public bool ClearSubmitContainerStyle { get; set; }
    
    /// <summary>
    /// Sequence numbers are fixed literals, one per source position, which Blazor's diff uses to
    /// pair frames between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", AddEditControl);
        builder.AddComponentParameter(2, "ContainerClass", ContainerClass);
        builder.AddComponentParameter(3, "AccessControl", IndexControl);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content =>
        {
            // The spinner stays whenever loading left _sqlUser null, for example when both the
            // single-user fetch and its fallback list fail.
            if (_sqlUser is null)
            {
                content.OpenComponent<Spinner>(6);
                content.AddComponentParameter(7, "DisplayLabel", true);
                content.CloseComponent();
                return;
            }

            // The name header and delete button appear only for an existing user; a new user has
            // Id 0.
            if (_sqlUser.Id > 0)
            {
                content.OpenElement(8, "div");
                content.AddAttribute(9, "class", "db-name-header");
                content.OpenElement(10, "div");
                content.AddAttribute(11, "class", "db-name-header-left");
                content.AddMarkupContent(12, "<div class=\"db-icon-badge\"><i class=\"brilalin-user\"></i></div>");
                content.OpenElement(13, "div");
                content.AddAttribute(14, "class", "db-name-text");
                content.AddContent(15, _sqlUser.Name);
                content.CloseElement();
                content.CloseElement();
                content.OpenElement(17, "div");
                content.AddAttribute(18, "class", "db-name-header-actions");
                content.OpenComponent<Button>(19);
                content.AddComponentParameter(20, "Style", ButtonStyle.Secondary);
                content.AddComponentParameter(21, "IconClass", "brilalin-trash");
                // Delete is disabled during a save so the two requests cannot overlap from this
                // page.
                content.AddComponentParameter(22, "Disabled", _isSaveButtonLoading);
                content.AddComponentParameter(23, "IsLoading", _isDeleteButtonLoading);
                content.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create(this, DeleteSqlUser));
                content.AddComponentParameter(25, "Access", (AuthAccessType?)AuthAccessType.Delete);
                content.AddAttribute(26, "ChildContent", (RenderFragment)(button => button.AddContent(27, Loc["Delete"].Value)));
                content.CloseComponent();
                content.CloseElement();
                content.CloseElement();
            }

            content.OpenComponent<EditForm>(28);
            content.AddComponentParameter(29, "Model", _sqlUser);
            // SaveSQLUser runs only after the EditForm's validation passes on _sqlUser.
            content.AddComponentParameter(30, "OnValidSubmit", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, SaveSQLUser));
            content.AddAttribute(31, "ChildContent", (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => form =>
            {
                // The name policy follows the engine via GetPolicySettingsType; the lambdas use
                // _sqlUser! because they run after the null check above.
                form.OpenComponent<TextInputWithPolicySettings>(32);
                form.AddComponentParameter(33, "PolicySettingsType", GetPolicySettingsType());
                form.AddComponentParameter(34, "Input", _sqlUser!.Name);
                form.AddComponentParameter(35, "InputChanged", EventCallback.Factory.Create<string>(this, value => _sqlUser!.Name = value));
                form.AddComponentParameter(36, "InputExpression", (Expression<Func<string>>)(() => _sqlUser!.Name));
                form.CloseComponent();

                // The keep-password switch is offered only when editing, since a new user has no
                // existing password.
                if (_sqlUser!.Id > 0)
                {
                    form.OpenComponent<CheckBox>(37);
                    form.AddComponentParameter(38, "Checked", _sqlUser.UseExistingPassword);
                    form.AddComponentParameter(39, "CheckedChanged", EventCallback.Factory.Create<bool>(this, UseExistingPasswordChanged));
                    form.AddComponentParameter(40, "IsSwitch", true);
                    form.AddComponentParameter(41, "Label", Loc["UseExistingPassword"].Value);
                    form.CloseComponent();
                }

                // Password fields show for a new user, or when editing with the switch off; a new
                // user always starts with UseExistingPassword false.
                if (_sqlUser.Id == 0 || !_sqlUser.UseExistingPassword)
                {
                    form.OpenComponent<PasswordComponentFor>(42);
                    form.AddComponentParameter(43, "UserId", _userId);
                    form.AddComponentParameter(44, "PasswordPolicyType", GetPasswordPolicyType());
                    form.AddComponentParameter(45, "IsPasswordGenerate", true);
                    form.AddComponentParameter(46, "GeneratePasswordButtonStyle", ButtonStyle.OutlineSecondary);
                    form.AddComponentParameter(47, "Password", _sqlUser.Password);
                    form.AddComponentParameter(48, "PasswordChanged", EventCallback.Factory.Create<string>(this, value => _sqlUser!.Password = value));
                    form.AddComponentParameter(49, "PasswordExpression", (Expression<Func<string>>)(() => _sqlUser!.Password));
                    form.AddComponentParameter(50, "ConfirmPassword", _sqlUser.ConfirmPassword);
                    form.AddComponentParameter(51, "ConfirmPasswordChanged", EventCallback.Factory.Create<string>(this, value => _sqlUser!.ConfirmPassword = value));
                    form.AddComponentParameter(52, "ConfirmPasswordExpression", (Expression<Func<string>>)(() => _sqlUser!.ConfirmPassword));
                    form.CloseComponent();
                }

                // MSSQL users get a default database; the dropdown keys are exact database names,
                // with an empty key for no selection.
                if (IsMsSQLServer())
                {
                    form.OpenComponent<EditorWithLabelFor<string>>(53);
                    form.AddComponentParameter(54, "For", (Expression<Func<string>>)(() => _sqlUser!.DefaultDatabase));
                    form.AddComponentParameter(55, "ChildContent", (RenderFragment)(editor =>
                    {
                        editor.OpenComponent<Dropdown<string>>(56);
                        editor.AddComponentParameter(57, "Items", (IEnumerable<DropdownItem<string>>)GetSqlDatabasesDropDown());
                        editor.AddComponentParameter(58, "Style", ButtonStyle.Secondary);
                        editor.AddComponentParameter(59, "SelectedKey", _sqlUser!.DefaultDatabase);
                        editor.AddComponentParameter(60, "SelectedKeyChanged", EventCallback.Factory.Create<string>(this, value => _sqlUser!.DefaultDatabase = value));
                        editor.CloseComponent();
                    }));
                    form.CloseComponent();
                }

                // Multi-select of databases the user gets; keys come from
                // GetSqlDatabaseDropdownItems, so they are lowercased names for non-MSSQL engines.
                form.OpenComponent<EditorWithLabel>(61);
                form.AddComponentParameter(62, "Label", Loc["DatabasesTitle"].Value);
                form.AddAttribute(63, "ChildContent", (RenderFragment)(editor =>
                {
                    editor.OpenComponent<DropdownSelector<string>>(64);
                    editor.AddComponentParameter(65, "Class", "styled-as-input");
                    editor.AddComponentParameter(66, "Multiple", true);
                    editor.AddComponentParameter(67, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)GetSqlDatabaseDropdownItems());
                    editor.AddComponentParameter(68, "SelectedValues", (IReadOnlyList<string>)(_sqlUser!.Databases ?? Array.Empty<string>()));
                    editor.AddComponentParameter(69, "SelectedValuesChanged", EventCallback.Factory.Create<IReadOnlyList<string>>(this, OnDatabasesChanged));
                    editor.AddComponentParameter(70, "DefaultLabel", Loc["DatabaseSelectorPlaceHolder"].Value);
                    editor.AddComponentParameter(71, "ShowSearch", true);
                    editor.AddComponentParameter(72, "AllowClear", true);
                    editor.CloseComponent();
                }));
                form.CloseComponent();

                if (!IsMsSQLServer())
                {
                    form.OpenComponent<FormGroup>(73);
                    form.AddAttribute(74, "ChildContent", (RenderFragment)(group =>
                    {
                        group.OpenElement(75, "label");
                        group.AddAttribute(76, "class", "form-label mr-2");
                        group.AddContent(77, Loc["HostsTitle"].Value);
                        // The explanatory icon is hidden when the host list is restricted, because
                        // then the input below is disabled.
                        if (_serviceHostConfig?.Restricted != true)
                        {
                            group.OpenComponent<Tooltip>(78);
                            group.AddComponentParameter(79, "Title", Loc["HostsTooltip"].Value);
                            group.AddComponentParameter(80, "Placement", TooltipPlacement.Right);
                            group.AddComponentParameter(81, "BubbleStyle", "text-align:left;max-width:420px;");
                            group.AddAttribute(82, "ChildContent", (RenderFragment)(tooltip =>
                                tooltip.AddMarkupContent(83, "<i class=\"brilalin-info-circle text-info\" style=\"cursor:help;margin-left:6px;vertical-align:middle;\"></i>")));
                            group.CloseComponent();
                        }
                        group.CloseElement();

                        group.OpenComponent<Tooltip>(85);
                        group.AddComponentParameter(86, "Title", Loc["HostsInputTooltip"].Value);
                        group.AddComponentParameter(87, "Placement", TooltipPlacement.Bottom);
                        group.AddComponentParameter(88, "ContainerStyle", "display:block;width:100%");
                        group.AddAttribute(89, "ChildContent", (RenderFragment)(tooltip =>
                        {
                            tooltip.OpenComponent<TagInput>(90);
                            tooltip.AddComponentParameter(91, "Values", (IReadOnlyList<string>)(_sqlUser!.Hosts ?? Array.Empty<string>()));
                            tooltip.AddComponentParameter(92, "ValuesChanged", EventCallback.Factory.Create<IReadOnlyList<string>>(this, OnHostsChanged));
                            // When restricted, LoadServiceHostConfig has already replaced the
                            // hosts with the allowed ones, and the user cannot edit them.
                            tooltip.AddComponentParameter(93, "Disabled", _serviceHostConfig?.Restricted ?? false);
                            tooltip.AddComponentParameter(94, "Placeholder", Loc["HostSelectorPlaceHolder"].Value);
                            tooltip.CloseComponent();
                        }));
                        group.CloseComponent();
                    }));
                    form.CloseComponent();
                }

                form.OpenComponent<SubmitButtonsPanel>(95);
                form.AddComponentParameter(96, "ShowDeleteButton", false);
                form.AddComponentParameter(97, "ShowSaveButton", true);
                form.AddComponentParameter(98, "IsSaveLoading", _isSaveButtonLoading);
                form.AddComponentParameter(99, "ShowCancelAndExitButton", true);
                form.AddComponentParameter(100, "ClearContainerStyle", ClearSubmitContainerStyle);
                form.AddComponentParameter(101, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectBack));
                // Access is chosen from the SQLUserId parameter, not from the loaded user's Id.
                form.AddComponentParameter(102, "SaveAccess", (AuthAccessType?)(SQLUserId > 0 ? AuthAccessType.Edit : AuthAccessType.Add));
                form.CloseComponent();
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
    
    /// <summary>
    /// Order matters: GetSQLUser copies _userId, GetDatabaseStates reads ids from _sqlDatabases,
    /// and LoadServiceHostConfig changes _sqlUser.Hosts, so each must follow the loader it depends
    /// on.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await GetUserId();
        await GetSQLUser();
        await GetSqlDatabases();
        await GetDatabaseStates();

        // Host configuration exists only for MySQL-style users; MSSQL users have no hosts field.
        if (!IsMsSQLServer())
        {
            await LoadServiceHostConfig();
        }
        
        await base.OnInitializedAsync();
    }
    
    private async Task GetUserId()
    {
        try
        {
            // Awaits the menu's default values; on failure _userId stays null and the toast
            // reports it.
            _userId = (await Menu.Defaults.Value).UserId;
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    private async Task GetSQLUser()
    {
        try
        {
            // A new user gets empty name, password, database and host lists so the bound inputs
            // never start with null.
            if (SQLUserId == 0)
            {
                _sqlUser = new SqlUserUi();
                _sqlUser.Name = string.Empty;
                _sqlUser.Password = string.Empty;
                _sqlUser.UseExistingPassword = false;
                _sqlUser.Databases = [];
                _sqlUser.Hosts = [];
            }
            else
            {
                try
                {
                    // If the direct fetch fails, the catch toasts the error and falls back to the
                    // package's user list.
                    _sqlUser = await DatabaseController.GetSqlUser(SQLUserId);
                }
                catch (Exception e)
                {
                    await ErrorHelper.ToastError(JS, e);
                    
                    var sqlUsers = await DatabaseController.GetSqlUsers(PackageId, ResourceGroup);
                    // Takes the listed user with the same id, or a bare user carrying only the id
                    // when none matches.
                    _sqlUser = sqlUsers.FirstOrDefault(u => u.Id == SQLUserId) ?? new SqlUserUi { Id = SQLUserId };
                    
                    _sqlUser.Databases ??= [];
                    _sqlUser.Hosts ??= [];
                    // The fallback forces keep-existing-password on, which hides the password
                    // fields.
                    _sqlUser.UseExistingPassword = true;
                }
                
                // Password fields always start empty when editing, whatever the controller
                // returned.
                _sqlUser.Password = string.Empty;
                _sqlUser.ConfirmPassword = string.Empty;
            }

            // Ownership context is stamped on every path, so this needs GetUserId to have run
            // first.
            _sqlUser.UserId = _userId;
            _sqlUser.PackageId = PackageId;
            _sqlUser.ResourceGroup = ResourceGroup;
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    /// <summary>
    /// Turning the switch on clears both passwords, so values typed before hiding the fields are
    /// not saved.
    /// </summary>
    private void UseExistingPasswordChanged(bool value)
    {
        if (_sqlUser is null) return;

        _sqlUser.UseExistingPassword = value;
        if (value)
        {
            _sqlUser.Password = string.Empty;
            _sqlUser.ConfirmPassword = string.Empty;
        }
    }
    
    private async Task GetSqlDatabases()
    {
        try
        {
            // Results are sorted by name so both dropdowns list databases alphabetically.
            var databases = await DatabaseController.GetSqlDatabases(PackageId, ResourceGroup, false);
            _sqlDatabases = databases.OrderBy(x => x.Name).ToArray();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    private async Task GetDatabaseStates()
    {
        try
        {
            // Null databases (load failed) give an empty id list, and with no ids the state
            // request is skipped.
            var databaseIds = _sqlDatabases?.Select(x => x.Id).ToArray() ?? Array.Empty<int>();
            _databaseStates = databaseIds.Length > 0
                ? await DatabaseController.GetDatabaseStates(PackageId, ResourceGroup, databaseIds)
                : new Dictionary<int, DatabaseStateUi>();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    private async Task LoadServiceHostConfig()
    {
        try
        {
            _serviceHostConfig = await DatabaseController.GetMySqlServiceHostConfig(PackageId, ResourceGroup);

            // A restricted config replaces any loaded hosts with the allowed hosts and flags them
            // changed, so saving an existing user sends them through UpdateSqlUserHosts.
            if (_serviceHostConfig.Restricted && _sqlUser is not null)
            {
                _sqlUser.Hosts = _serviceHostConfig.AllowedHosts;
                _hostsAreChanged = true;
            }
            else if (_sqlUser is not null)
            {
                // With no hosts, the MySQL wildcard "%" (any host) is filled in; this does not set
                // _hostsAreChanged, so for an existing user it is sent only within UpdateSqlUser.
                if (_sqlUser.Hosts is null || _sqlUser.Hosts.Length == 0)
                {
                    _sqlUser.Hosts = ["%"];
                }
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    private async Task SaveSQLUser()
    {
        if (_sqlUser is null) return;

        // Checked before any request: for MSSQL a suspended default database, and for any engine a
        // suspended entry in the selected list, for example "orders" matching a suspended "Orders"
        // on MySQL.
        if ((IsMsSQLServer() && !string.IsNullOrEmpty(_sqlUser.DefaultDatabase) && IsDatabaseNameSuspended(_sqlUser.DefaultDatabase!))
            || (_sqlUser.Databases?.Any(IsDatabaseNameSuspended) ?? false))
        {
            await TalleRex.Core.WebPortal.Components.Helpers.JsHelper.ToastWarning(JS, Loc["SuspendedDatabaseSelectedError"]);
            return;
        }
        
        try
        {
            _isSaveButtonLoading = true;

            if (SQLUserId == 0)
            {
                await DatabaseController.AddSqlUser(_sqlUser);
                await TalleRex.Core.WebPortal.Components.Helpers.JsHelper.ToastSuccess(JS, Loc["AddSQLUserSuccess"]);
            }
            else
            {
                // Hosts go through their own call before the general update, and only when flagged
                // changed.
                if (_hostsAreChanged)
                {
                    await DatabaseController.UpdateSqlUserHosts(_sqlUser.Id, _sqlUser.Hosts ?? []);
                }
                
                await DatabaseController.UpdateSqlUser(_sqlUser);
                await TalleRex.Core.WebPortal.Components.Helpers.JsHelper.ToastSuccess(JS, Loc["UpdateSQLUserSuccess"]);
            }
            
            // Navigation happens only after success; on an exception the toast shows and the form
            // stays open with its values.
            RedirectBack();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            // Reset on every outcome so the save button never stays in the loading state.
            _isSaveButtonLoading = false;
        }
    }

    private async Task DeleteSqlUser()
    {
        try
        {
            // Nothing happens unless the user confirms the browser dialog.
            var confirm = await TalleRex.Core.WebPortal.Components.Helpers.JsHelper.Confirm(JS, Loc["DeleteSQLUserConfirm"]);
            if (confirm)
            {
                _isDeleteButtonLoading = true;
                // Forces a render so the delete spinner shows during the awaited request.
                StateHasChanged();
            
                // Deletes by the SQLUserId parameter rather than the loaded user's Id.
                await DatabaseController.DeleteSqlUser(SQLUserId);
                await TalleRex.Core.WebPortal.Components.Helpers.JsHelper.ToastSuccess(JS, Loc["DeleteSQLUserSuccess"]);

                RedirectBack();
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            // Reset in finally, which also runs after a cancelled confirm, where the flag was
            // never set.
            _isDeleteButtonLoading = false;
        }
    }
    
    private DropdownItem<string>[] GetSqlDatabasesDropDown()
    {
        // The first item has an empty key, meaning no default database, which SaveSQLUser's
        // IsNullOrEmpty check skips.
        var list = new List<DropdownItem<string>>() { new DropdownItem<string>("", "<Select Database>") };
        foreach (var x in _sqlDatabases ?? Enumerable.Empty<SqlDatabaseUi>())
        {
            var isSuspended = IsDatabaseSuspended(x);
            // A suspended database keeps its name as the key but its label gets the localized
            // "Suspended" text in parentheses; the flag goes in as the third argument.
            var text = isSuspended ? $"{x.Name} ({Loc["Suspended"]})" : x.Name ?? string.Empty;
            list.Add(new DropdownItem<string>(x.Name, text, isSuspended));
        }
        return list.ToArray();
    }
    
    /// <summary>
    /// Keys are lowercased for non-MSSQL engines: a database "Orders" gets key "orders" and label
    /// "Orders"; a null name gives an empty key and label.
    /// </summary>
    private TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItem<string>[] GetSqlDatabaseDropdownItems()
    {
        return _sqlDatabases?.Select(database => new TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItem<string>(
            (IsMsSQLServer() ? database.Name : database.Name?.ToLower()) ?? string.Empty,
            IsDatabaseSuspended(database) ? $"{database.Name} ({Loc["Suspended"]})" : database.Name ?? string.Empty,
            IsDatabaseSuspended(database))).ToArray()
            ?? Array.Empty<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItem<string>>();
    }

    /// <summary>
    /// A database with no entry in _databaseStates counts as not suspended.
    /// </summary>
    private bool IsDatabaseSuspended(SqlDatabaseUi database)
    {
        return _databaseStates.TryGetValue(database.Id, out var state) && state == DatabaseStateUi.Suspended;
    }

    /// <summary>
    /// Maps a selected key back to a database with the same transform as the dropdowns (lowercasing
    /// d.Name for non-MSSQL) and an ordinal comparison; an unknown name gives false.
    /// </summary>
    private bool IsDatabaseNameSuspended(string name)
    {
        var database = _sqlDatabases?.FirstOrDefault(d =>
            string.Equals(IsMsSQLServer() ? d.Name : d.Name?.ToLower(), name, StringComparison.Ordinal));

        return database is not null && IsDatabaseSuspended(database);
    }

    private PolicySettingsType GetPolicySettingsType()
    {
        return IsMsSQLServer() ? PolicySettingsType.MsSQLUserNamePolicy : PolicySettingsType.MySQLUserNamePolicy;
    }

    private PasswordPolicyType GetPasswordPolicyType()
    {
        return IsMsSQLServer() ? PasswordPolicyType.MsSqlUser : PasswordPolicyType.MySqlUser;
    }
    
    /// <summary>
    /// Any resource group whose enum name starts with "mssql", in any case, counts as MSSQL; all
    /// others take the MySQL path.
    /// </summary>
    private bool IsMsSQLServer()
    {
        return ResourceGroup.ToString().StartsWith("mssql", StringComparison.OrdinalIgnoreCase);
    }
    
    /// <summary>
    /// Stores a copy as an array, the type of the Databases property.
    /// </summary>
    private Task OnDatabasesChanged(IReadOnlyList<string> databases)
    {
        if (_sqlUser is not null)
        {
            _sqlUser.Databases = databases.ToArray();
        }
        return Task.CompletedTask;
    }

    /// <summary>
    /// Flags the hosts so SaveSQLUser sends them separately for an existing user.
    /// </summary>
    private Task OnHostsChanged(IReadOnlyList<string> hosts)
    {
        if (_sqlUser is not null)
        {
            _hostsAreChanged = true;
            _sqlUser.Hosts = hosts.ToArray();
        }
        return Task.CompletedTask;
    }
    
    /// <summary>
    /// Without an IndexControl, Save, Delete and Cancel leave the page where it is; otherwise the
    /// URL is built from that control, the user id, the package id and the index query parameters.
    /// </summary>
    private void RedirectBack()
    {
        if (IndexControl is not null)
        {
            NavigationManagerHelper.RedirectTo(
                Nav,
                UrlInfo.BuildUrl(
                    IndexControl,
                    _userId,
                    PackageId,
                    queryParams: IndexQueryParams));
        }
    }
}
