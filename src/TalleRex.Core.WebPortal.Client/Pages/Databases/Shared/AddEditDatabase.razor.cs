/*
 * Blazor page component that both creates and edits one SQL database of a hosting package, drawing
 * its whole UI by hand through a render tree builder. OnInitializedAsync loads, in order, the
 * database record (or a blank one when DatabaseId is not positive), the assignable database users,
 * the optional application pool users, the backup/restore/truncate quotas and the suspended/online
 * state; each step catches and toasts its own errors, so a failure leaves its field at the default
 * and the next step still runs. Until the record is loaded only a spinner is drawn. For an
 * existing database a header offers suspend/activate, truncate, backup, restore and delete. The
 * shared loading flags and _databaseState decide which of these are enabled, and a successful save
 * or delete returns to the index page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.PolicySettings;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Database;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Database;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Databases.Shared;

public class AddEditDatabase : ComponentBase
{
    [Inject] private MenuSingleton Menu { get; set; }
    [Inject] private NavigationManager Nav { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private IStringLocalizer<AddEditDatabase> Loc { get; set; }
    [Inject] private IPackageQuotasController PackageQuotasController { get; set; }
    [Inject] private IDatabaseController DatabaseController { get; set; }

    /// <summary>
    /// DatabaseId selects the mode: a positive id loads and edits that database, and SaveDatabase
    /// creates a new one only when the id is exactly zero.
    /// </summary>
    [Parameter] public int PackageId { get; set; }
    [Parameter] public int DatabaseId { get; set; }
    /// <summary>
    /// ResourceGroup chooses the user picker (MySQL gets a dropdown), whether the application pool
    /// users and log file sections appear (names starting with "mssql"), the name policy, and the
    /// quota enum names built in CheckQuotas.
    /// </summary>
    [Parameter] public ResourceGroupsUi ResourceGroup { get; set; }
    /// <summary>
    /// IndexControl is both the access check for the page container and the target of RedirectBack;
    /// when it is null, saving or deleting leaves the user on this page.
    /// </summary>
    [Parameter] public Control IndexControl { get; set; }
    [Parameter] public Control AddEditControl { get; set; }
    /// <summary>
    /// Backup and restore links are built from these controls; a null control yields an empty URL.
    /// </summary>
    [Parameter] public Control BackupControl { get; set; }
    [Parameter] public Control RestoreControl { get; set; }

    /// <summary>
    /// Stays null until GetSqlDatabase succeeds; while it is null the page shows only a spinner, so
    /// a failed load keeps the spinner in place.
    /// </summary>
    private SqlDatabaseUi _sqlDatabase;
    /// <summary>
    /// Null means the user list has not loaded, for MySQL too, so this array gates the spinner even
    /// though MySQL renders from _mySqlUserSelectorItems.
    /// </summary>
    private CheckBoxListItem<string>[] _sqlUsers;
    /// <summary>
    /// Starts as an empty array so the MySQL dropdown always gets a non-null item list, even if
    /// GetSqlUsers fails.
    /// </summary>
    private DropdownSelectorItem<string>[] _mySqlUserSelectorItems = System.Array.Empty<DropdownSelectorItem<string>>();
    /// <summary>
    /// Stays null when the application pool users feature is disabled or its fetch fails; the
    /// section is drawn only when the feature flag is true.
    /// </summary>
    private CheckBoxListItem<string>[] _appPoolUsers;

    /// <summary>
    /// All quota flags default to false, so backup, restore and truncate stay disabled until
    /// CheckQuotas confirms them.
    /// </summary>
    private bool _isBackupQuotaEnabled;
    private bool _isRestoreQuotaEnabled;
    private bool _isTruncateQuotaEnabled;
    private bool _isApplicationPoolUsersEnabled;

    /// <summary>
    /// One flag per long-running action; IsButtonsDisabled ORs the four together so that no two
    /// header actions run at once.
    /// </summary>
    private bool _isTruncateButtonLoading;
    private bool _isSaveButtonLoading;
    private bool _isDeleteButtonLoading;
    private bool _isSuspendResumeButtonLoading;

    /// <summary>
    /// Null for a new database or when the state request fails; IsSuspended treats null as not
    /// suspended, and the status badge is drawn only when a value is present.
    /// </summary>
    private DatabaseStateUi? _databaseState;

    /// <summary>
    /// Sequence numbers passed to the builder are fixed literals that Blazor's diffing uses to
    /// match frames between renders, so they must stay constant per call site and unique within
    /// each method's frames; do not compute them or reuse one inside a loop.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", AddEditControl);
        builder.AddComponentParameter(2, "ContainerClass", "");
        builder.AddComponentParameter(3, "AccessControl", IndexControl);
        builder.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.View);
        // The page body is delegated to RenderPageContent so that it runs inside the container's
        // access checks.
        builder.AddAttribute(5, "ChildContent", (RenderFragment)RenderPageContent);
        builder.CloseComponent();
    }

    private void RenderPageContent(RenderTreeBuilder builder)
    {
        // Nothing else can render before the record exists, because every section below reads
        // _sqlDatabase.
        if (_sqlDatabase == null)
        {
            builder.OpenComponent<Spinner>(6);
            builder.AddComponentParameter(7, "DisplayLabel", true);
            builder.CloseComponent();
            return;
        }

        // The header with its actions applies only to a saved database; a new one (Id 0) has
        // nothing to suspend, truncate, back up or delete.
        if (_sqlDatabase.Id > 0)
        {
            RenderHeader(builder);
        }

        builder.OpenComponent<EditForm>(92);
        builder.AddComponentParameter(93, "Model", _sqlDatabase);
        builder.AddComponentParameter(94, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, SaveDatabase));
        // The EditContext argument is ignored; the lambda just returns RenderFormFields as the
        // form's fragment, and the fields bind straight to _sqlDatabase, which is also the form's
        // Model.
        builder.AddAttribute(95, "ChildContent", (RenderFragment<EditContext>)(context => RenderFormFields));
        builder.CloseComponent();
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "db-name-header");

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "db-name-header-left");
        builder.AddMarkupContent(12, "<div class=\"db-icon-badge\"><i class=\"brilalin-database\"></i></div>\n");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "db-name-text");
        builder.AddContent(15, _sqlDatabase.Name);
        builder.CloseElement();
        if (_databaseState.HasValue)
        {
            builder.OpenElement(16, "span");
            // Red badge and "Suspended" label when the state is Suspended, green and "Online"
            // otherwise, including any other loaded state value.
            builder.AddAttribute(17, "class", "badge " + (IsSuspended() ? "badge-danger" : "badge-success") + " ml-2");
            builder.AddContent(18, IsSuspended() ? Loc["Suspended"].Value : Loc["Online"].Value);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(19, "\n");

        // Actions shown on wide screens
        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "db-name-header-actions db-name-header-actions-wide");

        builder.OpenComponent<Button>(22);
        // The one toggle button switches its style, label and handler on the current state; a
        // suspended database is offered Activate, any other Suspend.
        builder.AddComponentParameter(23, "Style", IsSuspended() ? ButtonStyle.Secondary : ButtonStyle.Warning);
        builder.AddComponentParameter(24, "Disabled", _isSuspendResumeButtonLoading);
        builder.AddComponentParameter(25, "IsLoading", _isSuspendResumeButtonLoading);
        // Both handlers ask for confirmation first; the state changes only after the user accepts.
        builder.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create(this, () => IsSuspended() ? OpenActivateConfirm() : OpenSuspendConfirm()));
        builder.AddComponentParameter(27, "Access", (AuthAccessType?)AuthAccessType.Edit);
        builder.AddAttribute(28, "ChildContent", (RenderFragment)(content => content.AddContent(29, IsSuspended() ? Loc["Activate"].Value : Loc["Suspend"].Value)));
        builder.CloseComponent();
        builder.AddMarkupContent(30, "\n");

        builder.OpenComponent<Button>(31);
        builder.AddComponentParameter(32, "Style", ButtonStyle.Warning);
        // Truncate needs the quota, no action already running and a database that is not
        // suspended; the same three conditions are rechecked in the compact menu.
        builder.AddComponentParameter(33, "Disabled", !_isTruncateQuotaEnabled || IsButtonsDisabled() || IsSuspended());
        builder.AddComponentParameter(34, "IsLoading", _isTruncateButtonLoading);
        builder.AddComponentParameter(35, "OnClick", EventCallback.Factory.Create(this, TruncateSqlDatabase));
        builder.AddAttribute(36, "ChildContent", (RenderFragment)(content => content.AddContent(37, Loc["TruncateFiles"].Value)));
        builder.CloseComponent();
        builder.AddMarkupContent(38, "\n");

        builder.OpenComponent<Button>(39);
        builder.AddComponentParameter(40, "Style", ButtonStyle.Secondary);
        // Renders as a link; if BackupControl is null the URL is empty.
        builder.AddComponentParameter(41, "NavigateUrl", GetBackupDatabaseUrl());
        builder.AddComponentParameter(42, "Disabled", !_isBackupQuotaEnabled || IsSuspended());
        builder.AddAttribute(43, "ChildContent", (RenderFragment)(content => content.AddContent(44, Loc["Backup"].Value)));
        builder.CloseComponent();
        builder.AddMarkupContent(45, "\n");

        builder.OpenComponent<Button>(46);
        builder.AddComponentParameter(47, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(48, "NavigateUrl", GetRestoreDatabaseUrl());
        builder.AddComponentParameter(49, "Disabled", !_isRestoreQuotaEnabled || IsSuspended());
        builder.AddAttribute(50, "ChildContent", (RenderFragment)(content => content.AddContent(51, Loc["Restore"].Value)));
        builder.CloseComponent();
        builder.AddMarkupContent(52, "\n");

        builder.OpenComponent<Button>(53);
        builder.AddComponentParameter(54, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(55, "IconClass", "brilalin-trash");
        // Delete is blocked only while another action is loading; its access level is Delete,
        // while suspend uses Edit.
        builder.AddComponentParameter(56, "Disabled", IsButtonsDisabled());
        builder.AddComponentParameter(57, "IsLoading", _isDeleteButtonLoading);
        builder.AddComponentParameter(58, "OnClick", EventCallback.Factory.Create(this, DeleteDatabase));
        builder.AddComponentParameter(59, "Access", (AuthAccessType?)AuthAccessType.Delete);
        builder.AddAttribute(60, "ChildContent", (RenderFragment)(content => content.AddContent(61, Loc["Delete"].Value)));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(62, "\n");

        // Actions shown on narrow screens
        builder.OpenElement(63, "div");
        // Same actions as the wide block, but packed into a split button whose main click deletes
        // and whose popup holds the rest.
        builder.AddAttribute(64, "class", "db-name-header-actions db-name-header-actions-compact");
        builder.OpenComponent<SplitButton>(65);
        builder.AddComponentParameter(66, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(67, "IconClass", "brilalin-trash");
        builder.AddComponentParameter(68, "PopupClass", "db-actions-popup");
        // The split button is given no Disabled parameter, so the busy check is made here before
        // deleting.
        builder.AddComponentParameter(69, "OnMainClick", EventCallback.Factory.Create(this, async () =>
        {
            if (!IsButtonsDisabled())
            {
                await DeleteDatabase();
            }
        }));
        builder.AddAttribute(70, "ChildContent", (RenderFragment)(content => content.AddContent(71, Loc["Delete"].Value)));
        builder.AddAttribute(72, "MenuContent", (RenderFragment)RenderCompactActions);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderCompactActions(RenderTreeBuilder builder)
    {
        builder.OpenElement(73, "div");
        // The "disabled" class only changes styling on a plain div and does not stop clicks, so
        // each menu option's handler repeats its own enabling condition.
        builder.AddAttribute(74, "class", "actions-option " + (_isSuspendResumeButtonLoading ? "disabled" : ""));
        builder.AddAttribute(75, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
        {
            if (!_isSuspendResumeButtonLoading)
            {
                if (IsSuspended())
                    await OpenActivateConfirm();
                else
                    await OpenSuspendConfirm();
            }
        }));
        builder.AddContent(76, IsSuspended() ? Loc["Activate"].Value : Loc["Suspend"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(77, "\n");

        builder.OpenElement(78, "div");
        builder.AddAttribute(79, "class", "actions-option " + (!_isTruncateQuotaEnabled || IsButtonsDisabled() || IsSuspended() ? "disabled" : ""));
        builder.AddAttribute(80, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, async () =>
        {
            // Mirrors the class condition above: quota on, no action running, not suspended.
            if (_isTruncateQuotaEnabled && !IsButtonsDisabled() && !IsSuspended())
            {
                await TruncateSqlDatabase();
            }
        }));
        builder.AddContent(81, Loc["TruncateFiles"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(82, "\n");

        builder.OpenElement(83, "div");
        builder.AddAttribute(84, "class", "actions-option " + (!_isBackupQuotaEnabled || IsSuspended() ? "disabled" : ""));
        builder.AddAttribute(85, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            // Navigates only when allowed; the same quota and suspended test drives the option's
            // class.
            if (_isBackupQuotaEnabled && !IsSuspended())
            {
                Nav.NavigateTo(GetBackupDatabaseUrl());
            }
        }));
        builder.AddContent(86, Loc["Backup"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(87, "\n");

        builder.OpenElement(88, "div");
        builder.AddAttribute(89, "class", "actions-option " + (!_isRestoreQuotaEnabled || IsSuspended() ? "disabled" : ""));
        builder.AddAttribute(90, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            if (_isRestoreQuotaEnabled && !IsSuspended())
            {
                Nav.NavigateTo(GetRestoreDatabaseUrl());
            }
        }));
        builder.AddContent(91, Loc["Restore"].Value);
        builder.CloseElement();
    }

    private void RenderFormFields(RenderTreeBuilder builder)
    {
        // Value, change callback and expression follow Blazor's two-way binding convention,
        // letting the input write into _sqlDatabase.Name and tie validation to that property of
        // the EditForm model.
        builder.OpenComponent<TextInputWithPolicySettings>(96);
        builder.AddComponentParameter(97, "PolicySettingsType", GetPolicySettingsType());
        builder.AddComponentParameter(98, "Input", _sqlDatabase.Name);
        builder.AddComponentParameter(99, "InputChanged", EventCallback.Factory.Create<string>(this, value => _sqlDatabase.Name = value));
        builder.AddComponentParameter(100, "InputExpression", (Expression<Func<string>>)(() => _sqlDatabase.Name));
        builder.CloseComponent();

        // Server names come from the loaded record and are shown read-only, only for an existing
        // database.
        if (_sqlDatabase.Id > 0)
        {
            builder.OpenElement(101, "div");
            builder.AddAttribute(102, "class", "server-info-row");

            builder.OpenElement(103, "div");
            builder.AddAttribute(104, "class", "server-info-item");
            builder.OpenElement(105, "label");
            builder.AddAttribute(106, "class", "form-section-label");
            builder.AddContent(107, Loc["InternalServerName"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(108, "\n");
            builder.OpenElement(109, "div");
            builder.AddAttribute(110, "class", "server-info-value");
            builder.AddContent(111, _sqlDatabase.InternalServerName);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(112, "\n");

            builder.OpenElement(113, "div");
            builder.AddAttribute(114, "class", "server-info-item");
            builder.OpenElement(115, "label");
            builder.AddAttribute(116, "class", "form-section-label");
            builder.AddContent(117, Loc["ExternalServerName"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(118, "\n");
            builder.OpenElement(119, "div");
            builder.AddAttribute(120, "class", "server-info-value");
            builder.AddContent(121, _sqlDatabase.ExternalServerName);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.OpenElement(122, "div");
        builder.AddAttribute(123, "class", "form-section");
        builder.OpenElement(124, "label");
        builder.AddAttribute(125, "class", "form-section-label");
        builder.AddContent(126, Loc["UsersTitle"].Value);
        builder.CloseElement();
        // Spinner until GetSqlUsers fills the list; if that call fails the spinner stays.
        if (_sqlUsers == null)
        {
            builder.OpenComponent<Spinner>(127);
            builder.AddComponentParameter(128, "DisplayLabel", true);
            builder.CloseComponent();
        }
        else if (ResourceGroup == ResourceGroupsUi.MySQL)
        {
            builder.OpenComponent<DropdownSelector<string>>(129);
            builder.AddComponentParameter(130, "Class", "styled-as-input database-users-selector");
            builder.AddComponentParameter(131, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)_mySqlUserSelectorItems);
            builder.AddComponentParameter(132, "Multiple", true);
            builder.AddComponentParameter(133, "ShowTagsBelow", true);
            builder.AddComponentParameter(134, "ShowSearch", true);
            builder.AddComponentParameter(135, "DefaultLabel", Loc["AssignUsers"].Value);
            // A null user list is shown as no selection rather than passed on as null.
            builder.AddComponentParameter(136, "SelectedValues", (IReadOnlyList<string>)(_sqlDatabase.Users ?? Array.Empty<string>()));
            // Changes go through OnSqlUsersChanged, which copies the read-only list into the
            // model's array.
            builder.AddComponentParameter(137, "SelectedValuesChanged", EventCallback.Factory.Create<IReadOnlyList<string>>(this, OnSqlUsersChanged));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<CheckBoxList<string>>(138);
            builder.AddComponentParameter(139, "Items", _sqlUsers);
            builder.AddComponentParameter(140, "ItemClass", "d-block my-1");
            builder.AddComponentParameter(141, "SelectedItems", _sqlDatabase.Users);
            builder.AddComponentParameter(142, "SelectedItemsChanged", EventCallback.Factory.Create<string[]>(this, value => _sqlDatabase.Users = value));
            builder.CloseComponent();
        }
        builder.CloseElement();

        // Shown only for resource groups whose enum name starts with "mssql" in any case, and only
        // when the server reported the application pool users feature as enabled.
        if (ResourceGroup.ToString().StartsWith("mssql", StringComparison.OrdinalIgnoreCase) && _isApplicationPoolUsersEnabled)
        {
            builder.OpenElement(143, "div");
            builder.AddAttribute(144, "class", "form-section");
            builder.OpenElement(145, "label");
            builder.AddAttribute(146, "class", "form-section-label");
            builder.AddContent(147, Loc["ApplicationPoolUsersTitle"].Value);
            builder.CloseElement();
            if (_appPoolUsers == null)
            {
                builder.OpenElement(148, "div");
                builder.AddAttribute(149, "class", "form-section-spinner");
                builder.OpenComponent<Spinner>(150);
                builder.AddComponentParameter(151, "DisplayLabel", true);
                builder.CloseComponent();
                builder.CloseElement();
            }
            else if (_appPoolUsers.Length != 0)
            {
                builder.OpenComponent<CheckBoxList<string>>(152);
                builder.AddComponentParameter(153, "Items", _appPoolUsers);
                builder.AddComponentParameter(154, "ItemClass", "d-block my-1");
                builder.AddComponentParameter(155, "SelectedItems", _sqlDatabase.ApplicationPoolUsers);
                builder.AddComponentParameter(156, "SelectedItemsChanged", EventCallback.Factory.Create<string[]>(this, value => _sqlDatabase.ApplicationPoolUsers = value));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        // File sizes are read from the loaded record, so this block only exists when editing.
        if (_sqlDatabase.Id > 0)
        {
            builder.OpenElement(157, "div");
            builder.AddAttribute(158, "class", "form-section files-section");
            builder.OpenElement(159, "label");
            builder.AddAttribute(160, "class", "form-section-label");
            builder.AddContent(161, Loc["FilesTitle"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(162, "\n");

            builder.OpenElement(163, "div");
            builder.AddAttribute(164, "class", "file-cards-row");

            builder.OpenElement(165, "div");
            builder.AddAttribute(166, "class", "file-info-card");
            builder.AddMarkupContent(167, "<i class=\"brilalin-statistic file-info-card-icon\"></i>\n");
            builder.OpenElement(168, "div");
            builder.AddAttribute(169, "class", "file-info-card-text");
            builder.OpenElement(170, "div");
            builder.AddAttribute(171, "class", "file-info-card-value");
            builder.AddContent(172, _sqlDatabase.DataSize);
            builder.CloseElement();
            builder.AddMarkupContent(173, "\n");
            builder.OpenElement(174, "div");
            builder.AddAttribute(175, "class", "file-info-card-label");
            builder.AddContent(176, Loc["DataFile"].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // Only MS SQL groups get a log file card; other groups show just the data file.
            if (ResourceGroup.ToString().StartsWith("mssql", StringComparison.OrdinalIgnoreCase))
            {
                builder.OpenElement(177, "div");
                builder.AddAttribute(178, "class", "file-info-card");
                builder.AddMarkupContent(179, "<i class=\"brilalin-statistic file-info-card-icon\"></i>\n");
                builder.OpenElement(180, "div");
                builder.AddAttribute(181, "class", "file-info-card-text");
                builder.OpenElement(182, "div");
                builder.AddAttribute(183, "class", "file-info-card-value");
                builder.AddContent(184, _sqlDatabase.LogSize);
                builder.CloseElement();
                builder.AddMarkupContent(185, "\n");
                builder.OpenElement(186, "div");
                builder.AddAttribute(187, "class", "file-info-card-label");
                builder.AddContent(188, Loc["LogFile"].Value);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenComponent<SubmitButtonsPanel>(189);
        builder.AddComponentParameter(190, "ShowDeleteButton", false);
        builder.AddComponentParameter(191, "ShowSaveButton", true);
        builder.AddComponentParameter(192, "IsSaveLoading", _isSaveButtonLoading);
        builder.AddComponentParameter(193, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(194, "ClearContainerStyle", true);
        // Saving is blocked while the database is suspended; for a new database the state is null,
        // so save stays enabled.
        builder.AddComponentParameter(195, "IsSaveButtonDisabled", IsSuspended());
        builder.AddComponentParameter(196, "OnCancelAndExitClick", EventCallback.Factory.Create(this, RedirectBack));
        // Saving needs Edit rights on an existing database and Create rights on a new one.
        builder.AddComponentParameter(197, "SaveAccess", (AuthAccessType?)(DatabaseId > 0 ? AuthAccessType.Edit : AuthAccessType.Create));
        builder.CloseComponent();
    }

    /// <summary>
    /// Steps run one after another; the first await lets Blazor render the spinner, and later steps
    /// rely on earlier ones only through the component fields, since each one catches its own
    /// errors.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await GetSqlDatabase();
        await GetSqlUsers();
        await GetApplicationPoolUsers();
        await CheckQuotas();
        await GetDatabaseState();

        await base.OnInitializedAsync();
    }

    private async Task GetSqlDatabase()
    {
        try
        {
            // A non-positive id builds a blank model bound to the current package and resource
            // group instead of calling the server.
            if (DatabaseId > 0)
            {
                _sqlDatabase = await DatabaseController.GetSqlDatabase(DatabaseId);
            }
            else
            {
                _sqlDatabase = new SqlDatabaseUi();
                _sqlDatabase.Name = string.Empty;
                _sqlDatabase.PackageId = PackageId;
                // The owning user comes from the menu defaults; a missing user id becomes 0
                // through GetValueOrDefault.
                _sqlDatabase.UserId = (await Menu.Defaults.Value).UserId.GetValueOrDefault();
                _sqlDatabase.ResourceGroup = ResourceGroup;
                // Empty arrays, not null, so both checkbox lists and the dropdown start with
                // nothing selected.
                _sqlDatabase.Users = new string[] { };
                _sqlDatabase.ApplicationPoolUsers = new string[] { };
            }
        }
        catch (Exception ex)
        {
            // Errors show a toast for 5000 ms; _sqlDatabase keeps its previous value, which is
            // null on first load.
            await ErrorHelper.ToastError(JS, ex, null, 5000);
        }
    }

    private async Task GetSqlUsers()
    {
        try
        {
            var dbUsers = await DatabaseController.GetSqlUsers(PackageId, ResourceGroup);
            // Each user's name serves as both stored value and label, so selections are saved as
            // user names.
            _sqlUsers = dbUsers.Select(dbUser => new CheckBoxListItem<string>
            {
                Value = dbUser.Name,
                Label = dbUser.Name
            }).ToArray();

            // Same users for the MySQL dropdown; the label falls back to an empty string when a
            // name is null, while the value keeps the name as is.
            _mySqlUserSelectorItems = dbUsers.Select(dbUser => new DropdownSelectorItem<string>(dbUser.Name, dbUser.Name ?? string.Empty)).ToArray();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, null, 5000);
        }
    }

    private Task OnSqlUsersChanged(IReadOnlyList<string> users)
    {
        // The change can arrive before the model exists only in theory, as the picker renders
        // after load; the guard keeps the call harmless either way.
        if (_sqlDatabase != null) _sqlDatabase.Users = users.ToArray();
        return Task.CompletedTask;
    }

    private async Task GetApplicationPoolUsers()
    {
        try
        {
            // The enabled flag is set before the list is fetched, so if the list request fails the
            // section still shows, with a spinner.
            _isApplicationPoolUsersEnabled = await DatabaseController.IsMsSqlWebsiteApplicationPoolUsersEnabled();

            if (_isApplicationPoolUsersEnabled)
            {
                var appPoolUsers = await DatabaseController.GetApplicationPoolUsers(PackageId,
                    ResourceGroup);

                // The checkbox stores UserName while showing Name, so saved values and visible
                // labels can differ.
                _appPoolUsers = appPoolUsers.Select(appPoolUser => new CheckBoxListItem<string>
                {
                    Value = appPoolUser.UserName,
                    Label = appPoolUser.Name
                }).ToArray();
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, null, 5000);
        }
    }

    private async Task CheckQuotas()
    {
        try
        {
            // Quota names are built from the enum name, for example a group named MySQL gives
            // "MySQL_Backup"; Enum.Parse throws when no such QuotaUi member exists, and since all
            // three parses run before any assignment, that leaves all three flags false.
            var backupQuota = (QuotaUi)Enum.Parse(typeof(QuotaUi), ResourceGroup + "_Backup");
            var restoreQuota = (QuotaUi)Enum.Parse(typeof(QuotaUi), ResourceGroup + "_Restore");
            var truncateQuota = (QuotaUi)Enum.Parse(typeof(QuotaUi), ResourceGroup + "_Truncate");

            // If a later quota call throws, flags already set by earlier calls keep their values.
            _isBackupQuotaEnabled = await PackageQuotasController.PackageHasQuota(PackageId, backupQuota);
            _isRestoreQuotaEnabled = await PackageQuotasController.PackageHasQuota(PackageId, restoreQuota);
            _isTruncateQuotaEnabled = await PackageQuotasController.PackageHasQuota(PackageId, truncateQuota);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, null, 5000);
        }
    }

    private async Task TruncateSqlDatabase()
    {
        try
        {
            // Setting the flag before the first await lets the event's automatic render show the
            // loading state during the request.
            _isTruncateButtonLoading = true;
            await DatabaseController.TruncateSqlDatabase(DatabaseId);
            await JsHelper.ToastSuccess(JS, Loc["TruncateSuccess"], null, 5000);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, Loc["TruncateError"], 5000);
        }
        finally
        {
            _isTruncateButtonLoading = false;
        }
    }

    private async Task SaveDatabase()
    {
        try
        {
            _isSaveButtonLoading = true;

            // An id of exactly zero creates; any other id updates the loaded record.
            if (DatabaseId == 0)
            {
                await DatabaseController.AddSqlDatabase(_sqlDatabase ?? new SqlDatabaseUi(), ResourceGroup);
                await JsHelper.ToastSuccess(JS, Loc["CreateDatabaseSuccess"], null, 5000);
            }
            else
            {
                await DatabaseController.UpdateSqlDatabase(_sqlDatabase ?? new SqlDatabaseUi());
                await JsHelper.ToastSuccess(JS, Loc["UpdateDatabaseSuccess"], null, 5000);
            }

            // Redirect happens only after a success toast; on failure the form stays open with the
            // user's input.
            await RedirectBack();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, null, 5000);
        }
        finally
        {
            _isSaveButtonLoading = false;
        }
    }

    private async Task DeleteDatabase()
    {
        try
        {
            // The confirm result is nullable, so only an explicit true continues; dismissing the
            // dialog deletes nothing.
            var confirmDelete = await JsHelper.Confirm(JS, Loc["DeleteDatabaseConfirm"], null);

            if (confirmDelete == true)
            {
                _isDeleteButtonLoading = true;
                // The earlier await on the confirm dialog already used up the event's automatic
                // re-render, so the loading state needs an explicit render to show before the
                // delete request.
                StateHasChanged();

                await DatabaseController.DeleteSqlDatabase(DatabaseId);
                await JsHelper.ToastSuccess(JS, Loc["DeleteDatabaseSuccess"], null, 5000);

                await RedirectBack();
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, null, 5000);
        }
        finally
        {
            // Reset runs on success, failure and cancel alike, so the buttons never stay stuck in
            // loading.
            _isDeleteButtonLoading = false;
        }
    }

    private async Task RedirectBack()
    {
        // Builds the index URL from the current user in the menu defaults and this package;
        // without an IndexControl it does nothing.
        if (IndexControl != null)
        {
            var menuDefaults = await Menu.Defaults.Value;

            NavigationManagerHelper.RedirectTo(Nav,
                UrlInfo.BuildUrl(
                    control: IndexControl,
                    userId: menuDefaults.UserId,
                    packageId: PackageId));
        }
    }

    private string GetBackupDatabaseUrl()
    {
        if (BackupControl != null)
        {
            // The database id goes as a query parameter so the backup page knows which database to
            // act on.
            return UrlInfo.BuildUrl(
                control: BackupControl,
                packageId: PackageId,
                queryParams: new QueryParams
                {
                    { QueryParam.Databases_Id, DatabaseId.ToString() }
                });
        }

        // Empty when no control is configured; callers pass it unchanged to the button's link.
        return string.Empty;
    }

    private string GetRestoreDatabaseUrl()
    {
        if (RestoreControl != null)
        {
            return UrlInfo.BuildUrl(
                control: RestoreControl,
                packageId: PackageId,
                queryParams: new QueryParams
                {
                    { QueryParam.Databases_Id, DatabaseId.ToString() }
                });
        }

        return string.Empty;
    }

    private PolicySettingsType GetPolicySettingsType()
    {
        // Any group not starting with "mssql" in any case, MySQL included, gets the MySQL name
        // policy.
        if (ResourceGroup.ToString().StartsWith("mssql", StringComparison.OrdinalIgnoreCase))
            return PolicySettingsType.MsSQLNamePolicy;
        else
            return PolicySettingsType.MySQLNamePolicy;
    }

    private bool IsButtonsDisabled()
    {
        // True while any of the four actions is in progress.
        return _isTruncateButtonLoading || _isSaveButtonLoading || _isDeleteButtonLoading || _isSuspendResumeButtonLoading;
    }

    private async Task GetDatabaseState()
    {
        // A database that is being created has no state yet
        if (DatabaseId <= 0)
        {
            return;
        }
        
        try
        {
            // Only existing databases get here, because of the early return above; a failure
            // leaves _databaseState null, so the page treats the database as not suspended.
            var state = await DatabaseController.GetDatabaseState(DatabaseId);
            _databaseState = state;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, null, 5000);
        }
    }

    private bool IsSuspended()
    {
        // A nullable comparison, so a null state gives false rather than throwing.
        return _databaseState == DatabaseStateUi.Suspended;
    }

    private async Task OpenSuspendConfirm()
    {
        var confirm = await JsHelper.Confirm(JS, Loc["SuspendDatabaseConfirm"], null);
        // Null or false from the dialog leaves the state untouched.
        if (confirm == true)
        {
            await SuspendDatabase();
        }
    }

    private async Task OpenActivateConfirm()
    {
        var confirm = await JsHelper.Confirm(JS, Loc["ActivateDatabaseConfirm"], null);
        if (confirm == true)
        {
            await ActivateDatabase();
        }
    }

    private async Task SuspendDatabase()
    {
        try
        {
            // The flag disables both the wide toggle and the compact menu option while the request
            // runs.
            _isSuspendResumeButtonLoading = true;
            await DatabaseController.SuspendDatabase(DatabaseId);
            // The state is updated locally after the call succeeds rather than fetched again, so
            // the badge and buttons flip on the next render.
            _databaseState = DatabaseStateUi.Suspended;
            await JsHelper.ToastSuccess(JS, Loc["SuspendDatabaseSuccess"], null, 5000);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, Loc["SuspendDatabaseError"], 5000);
        }
        finally
        {
            _isSuspendResumeButtonLoading = false;
        }
    }

    private async Task ActivateDatabase()
    {
        try
        {
            _isSuspendResumeButtonLoading = true;
            await DatabaseController.ActivateDatabase(DatabaseId);
            // Online is assumed locally after a successful activate, matching how suspend sets
            // Suspended.
            _databaseState = DatabaseStateUi.Online;
            await JsHelper.ToastSuccess(JS, Loc["ActivateDatabaseSuccess"], null, 5000);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, Loc["ActivateDatabaseError"], 5000);
        }
        finally
        {
            _isSuspendResumeButtonLoading = false;
        }
    }
}
