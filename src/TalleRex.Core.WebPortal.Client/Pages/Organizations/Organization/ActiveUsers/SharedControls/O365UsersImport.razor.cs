/*
 * Renders a trigger for importing Office 365 users into an organization, but only when the
 * organization's O365 settings carry a tenant id. Clicking the trigger opens a modal dialog that
 * loads service levels, their quotas, locations and whether a service level is required, then
 * points the users table at the chosen organization. The table fetches the users and then fills in
 * their alternate emails in the background, updating the same objects it displays. The dialog's OK
 * button validates the selection, starts the import task, reports the task id and a message to the
 * parent, and re-reads the settings. A pending-import flag in those settings drives the state of
 * both the import and cancel buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using Microsoft.JSInterop;


namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

/// <summary>
/// Renders entirely through BuildRenderTree and its two helper fragments, so the sequence numbers
/// passed to the builder are fixed constants per call site, which Blazor's diffing relies on.
/// </summary>
public class O365UsersImport : ComponentBase
{
    [Inject] IJSRuntime Js { get; set; }
    [Inject] IPackageStatisticsController PackageStatisticsController { get; set; }
    [Inject] IOrganizationSharedController OrganizationSharedProxy { get; set; }
    /// <summary>
    /// Serves four purposes: listing users, loading their alternate emails, starting the import
    /// task and clearing the pending flag.
    /// </summary>
    [Inject] IO365UsersImportController ImportAadUsersProxy { get; set; }
    [Inject] IStringLocalizer<O365UsersImport> Localize { get; set; }

    #region Parameters and varibales
    /// <summary>
    /// Read at initialization for the settings and used by the default click path; StartDialogAsync
    /// can target another organization, which it stores in _orgItemId.
    /// </summary>
    [Parameter]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Used by the default click path and as the package whose service-level quotas are loaded in
    /// StartDialogAsync.
    /// </summary>
    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public EventCallback<KeyValuePair<int, string>> OnRunImportTask { get; set; }

    /// <summary>
    /// When both this and RenderAsIcon are true, the menu item wins; when neither is true, a Button
    /// component is rendered.
    /// </summary>
    [Parameter]
    public bool RenderAsMenuItem { get; set; }

    [Parameter]
    public bool RenderAsIcon { get; set; }

    private ModalDialog _modalDialog;
    /// <summary>
    /// Keys hold location Ids boxed as objects; null until StartDialogAsync receives a non-null
    /// location list, and left unchanged when a later list is null.
    /// </summary>
    private KeyValuePair<object, string>[] _locations;
    /// <summary>
    /// Keys hold LevelId values boxed as objects, so selection is matched with Equals rather than
    /// ==.
    /// </summary>
    private KeyValuePair<object, string>[] _serviceLevels;
    /// <summary>
    /// Starts as boxed 0 and is replaced by the first location's key when any location exists;
    /// ImportUsers casts it back to int.
    /// </summary>
    private object _selectedLocationKey = 0;
    /// <summary>
    /// Stays null when no service levels exist; ImportUsers then sends 0.
    /// </summary>
    private object _selectedServiceLevelKey;
    private bool _sendPasswordResetMail = false;
    /// <summary>
    /// Matched to a service level by QuotaName ending with that level's name.
    /// </summary>
    private QuotaValueInfoUi[] _serviceLevelQuotas = [];
    /// <summary>
    /// Captured when the dialog body renders, so it is null before the first render of the table.
    /// </summary>
    private SimpleTable<ExchangeAccountUi> _usersTableSimple;

    private bool _isServiceLevelRequired = false;
    /// <summary>
    /// Set only in OnInitializedAsync, so whether the control renders anything is decided once per
    /// component instance.
    /// </summary>
    private bool _isImportEnabled = false;

    /// <summary>
    /// True while the import runs or while the settings report a pending import.
    /// </summary>
    private bool _importButtonDisabled = false;
    private string _importButtonTitle = "";

    private bool _cancelImportPendingButtonVisible = false;
    private bool _cancelingInProcess = false;
    private bool _cancelButtonDisabled = false;

    /// <summary>
    /// Assumed non-null by the cancel handler, which is reachable only after settings with a tenant
    /// id were loaded; the refresh in ImportUsers keeps the old value when the reload returns null.
    /// </summary>
    private OrganizationO365SettingsUi? _settings = null;

    private const string Spinner = "<span class='small-image'><i class='fad fa-spinner-third fa-spin'></i></span>";

    /// <summary>
    /// The organization whose users the table's Data delegate loads; set near the end of
    /// StartDialogAsync, just before the table is reset.
    /// </summary>
    private int _orgItemId;
    #endregion

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "o365-import-container");

        // With import disabled only the empty container div is emitted, and no modal or table
        // reference is ever captured.
        if (_isImportEnabled)
        {
            if (RenderAsMenuItem)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "actions-option " + (_importButtonDisabled ? "disabled" : ""));
                // A plain div has no disabled state, so the handler checks the flag at click time
                // and returns a completed task instead of opening the dialog.
                builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                    () => !_importButtonDisabled ? ImportAadUsers() : Task.CompletedTask));
                builder.AddAttribute(5, "title", _importButtonTitle);
                builder.AddMarkupContent(6, "<i class=\"brilalin-download-arrow\"></i>");
                builder.AddContent(7, (string)Localize["ImportAADUsers"]);
                builder.CloseElement();
            }
            else if (RenderAsIcon)
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "btn-icon-only " + (_importButtonDisabled ? "disabled" : ""));
                builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                    () => !_importButtonDisabled ? ImportAadUsers() : Task.CompletedTask));
                builder.AddAttribute(11, "title", _importButtonTitle);
                builder.AddMarkupContent(12, "<i class=\"brilalin-download-arrow\"></i>");
                builder.CloseElement();
            }
            else
            {
                // The Button component receives Disabled directly, so no guard is needed in its
                // click handler.
                builder.OpenComponent<Button>(13);
                builder.AddComponentParameter(14, "Style", ButtonStyle.Primary);
                builder.AddComponentParameter(15, "Disabled", _importButtonDisabled);
                builder.AddComponentParameter(16, "IconClass", "brilalin-download-arrow");
                builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, ImportAadUsers));
                builder.AddComponentParameter(18, "title", _importButtonTitle);
                builder.AddComponentParameter(19, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(20, (string)Localize["ImportAADUsers"]);
                }));
                builder.CloseComponent();
            }

            // Visible exactly while the settings report a pending import, giving a way to clear a
            // stuck flag.
            if (_cancelImportPendingButtonVisible)
            {
                builder.OpenComponent<Button>(21);
                builder.AddComponentParameter(22, "Style", ButtonStyle.Secondary);
                builder.AddComponentParameter(23, "Disabled", _cancelButtonDisabled);
                builder.AddComponentParameter(24, "IsLoading", _cancelingInProcess);
                builder.AddComponentParameter(25, "IconClass", "fas fa-download");
                builder.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create(this, ImportAadUsersCancel));
                builder.AddComponentParameter(27, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(28, (string)Localize["CancelImportAADUsersPending"]);
                }));
                builder.CloseComponent();
            }

            // The modal is rendered whenever import is enabled, so its reference exists before any
            // click reaches StartDialogAsync.
            builder.OpenComponent<ModalDialog>(29);
            builder.AddComponentParameter(30, "Title", (string)Localize["ImportAADUsers"]);
            builder.AddComponentParameter(31, "ShowMessageBox", true);
            builder.AddComponentParameter(32, "Width", "800px");
            // With CloseOnOk false, ImportUsers decides when to close and closes only after a task
            // has been started, leaving the dialog open on validation errors.
            builder.AddComponentParameter(33, "CloseOnOk", false);
            builder.AddComponentParameter(34, "OkButtonCaption", (string)Localize["Import"]);
            builder.AddComponentParameter(35, "OnOkButtonClick", EventCallback.Factory.Create(this, ImportUsers));
            builder.AddComponentParameter(36, "ChildContent", (RenderFragment)BuildDialogBody);
            builder.AddComponentReferenceCapture(37, value => _modalDialog = (ModalDialog)value);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Builds the dialog body: the location and service-level dropdowns with quota chips, the
    /// password-reset-mail checkbox, and a selectable users table.
    /// </summary>
    private void BuildDialogBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "import-modal-body");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "filters-section");

        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "dropdowns-container");

        // location
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "dropdown-field");
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "field-title");
        builder.OpenElement(10, "span");
        builder.AddAttribute(11, "class", "field-label");
        builder.AddContent(12, (string)Localize["Location"]);
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "dropdown-wrapper");
        builder.OpenComponent<Dropdown<object>>(15);
        builder.AddComponentParameter(16, "Items", _locations.ToDropDownItems());
        builder.AddComponentParameter(17, "SelectedKey", _selectedLocationKey);
        // The selection is only stored; nothing is sent until ImportUsers reads it.
        builder.AddComponentParameter(18, "SelectedKeyChanged", EventCallback.Factory.Create<object>(this, value =>
        {
            _selectedLocationKey = value;
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // service level
        if (_isServiceLevelRequired || (_serviceLevels != null && _serviceLevels.Length != 0))
        {
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "dropdown-field service-level-field");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "field-title");
            builder.OpenElement(23, "span");
            builder.AddAttribute(24, "class", "field-label");
            builder.AddContent(25, (string)Localize["ServiceLevel"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "dropdown-wrapper");
            builder.OpenComponent<Dropdown<object>>(28);
            builder.AddComponentParameter(29, "Items", _serviceLevels.ToDropDownItems());
            builder.AddComponentParameter(30, "SelectedKey", _selectedServiceLevelKey);
            builder.AddComponentParameter(31, "SelectedKeyChanged", EventCallback.Factory.Create<object>(this, value =>
            {
                _selectedServiceLevelKey = value;
            }));
            builder.CloseComponent();
            builder.CloseElement();

            if (!string.IsNullOrEmpty(SelectedServiceLevelName))
            {
                // Each quota whose name ends with the selected level's name becomes a chip reading
                // "used Of allocated"; for example used 3 and allocated 10 gives "3 Of 10", and
                // allocated -1 gives "3 Of Unlimited".
                foreach (var quota in _serviceLevelQuotas.Where(q => q.QuotaName.EndsWith(SelectedServiceLevelName)))
                {
                    builder.OpenElement(32, "div");
                    builder.AddAttribute(33, "class", "quota-chip");
                    builder.OpenElement(34, "span");
                    builder.AddAttribute(35, "class", "quota-text");
                    builder.AddContent(36, quota.QuotaUsedValue);
                    builder.AddContent(37, " Of ");
                    builder.AddContent(38, quota.QuotaAllocatedValue == -1 ? "Unlimited" : quota.QuotaAllocatedValue.ToString());
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }

            builder.CloseElement();
        }

        builder.CloseElement();

        // password reset mail
        builder.OpenElement(39, "div");
        builder.AddAttribute(40, "class", "checkbox-field");
        builder.OpenElement(41, "label");
        builder.AddAttribute(42, "class", "table-checkbox-wrapper");
        builder.OpenElement(43, "input");
        builder.AddAttribute(44, "type", "checkbox");
        builder.AddAttribute(45, "class", "table-style-checkbox");
        // Manual two-way binding: checked is formatted from the field, and the onchange binder
        // writes the parsed bool back.
        builder.AddAttribute(46, "checked", BindConverter.FormatValue(_sendPasswordResetMail));
        builder.AddAttribute(47, "onchange", EventCallback.Factory.CreateBinder(this, value =>
        {
            _sendPasswordResetMail = value;
        }, _sendPasswordResetMail));
        // Tells the renderer that the browser itself updates checked, so diffing treats it as the
        // bound value.
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.OpenElement(48, "span");
        builder.AddAttribute(49, "class", "checkbox-label");
        builder.AddContent(50, (string)Localize["SendPasswordResetMail"]);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        // users grid
        builder.OpenElement(51, "div");
        builder.AddAttribute(52, "class", "grid-section");
        builder.OpenComponent<SimpleTable<ExchangeAccountUi>>(53);
        builder.AddComponentParameter(54, "ShowInPanel", false);
        builder.AddComponentParameter(55, "Selectable", true);
        builder.AddComponentParameter(56, "ShowColumnVisibility", false);
        builder.AddComponentParameter(57, "DefaultPageSize", (SimpleTablePageSize?)SimpleTablePageSize.Size10);
        // The delegate reads _orgItemId when the table invokes it, not when the fragment renders,
        // so it picks up the organization set by StartDialogAsync.
        builder.AddComponentParameter(58, "Data", new Func<Task<ExchangeAccountUi[]>>(() => GetUsersForImport(_orgItemId)));
        builder.AddComponentParameter(59, "Columns", (RenderFragment)BuildUserColumns);
        builder.AddComponentReferenceCapture(60, value => _usersTableSimple = (SimpleTable<ExchangeAccountUi>)value);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Defines two sortable, searchable columns: display name, and principal name with a secondary
    /// line for alternate emails.
    /// </summary>
    private void BuildUserColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<ExchangeAccountUi>>(0);
        builder.AddComponentParameter(1, "For", (Expression<Func<ExchangeAccountUi, object>>)(x => x.DisplayName));
        builder.AddComponentParameter(2, "Sortable", true);
        builder.AddComponentParameter(3, "Searchable", true);
        builder.CloseComponent();

        builder.OpenComponent<SimpleColumn<ExchangeAccountUi>>(4);
        builder.AddComponentParameter(5, "For", (Expression<Func<ExchangeAccountUi, object>>)(x => x.UserPrincipalName));
        builder.AddComponentParameter(6, "Sortable", true);
        builder.AddComponentParameter(7, "Searchable", true);
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment<ExchangeAccountUi>)(context => cell =>
        {
            cell.OpenElement(9, "span");
            cell.AddContent(10, context.UserPrincipalName);
            // While the background load runs, every row shows a spinner under the principal name.
            if (_loadingAlternateEmails)
            {
                cell.AddMarkupContent(11, "<br>");
                cell.AddMarkupContent(12, "<small><i class=\"fad fa-spinner-third fa-spin\"></i></small>");
            }
            else if (!AbleForCheck(context.AlternateEmailAddress))
            {
                cell.AddMarkupContent(13, "<br>");
                cell.OpenElement(14, "small");
                cell.AddContent(15, ExternalAddresses(context.AlternateEmailAddress));
                cell.CloseElement();
            }
            cell.CloseElement();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Without a tenant id import stays disabled and the component renders only its empty
    /// container.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _settings = await OrganizationSharedProxy.GetOrganizationO365Settings(this.OrgItemId);

        if (_settings?.TenantId is not null)
        {
            _isImportEnabled = true;

            this.SetImportAadUsersButtons(_settings);
        }

        await base.OnInitializedAsync();
    }

    #region ImportAadUsers actions

    /// <summary>
    /// A pending import disables the import button, gives it the ImportProcessPending tooltip and
    /// shows the cancel button; otherwise the button is enabled, the title is empty and cancel is
    /// hidden.
    /// </summary>
    private void SetImportAadUsersButtons(OrganizationO365SettingsUi settings)
    {
        _importButtonDisabled = settings.AADUsersImportPending;
        _importButtonTitle = settings.AADUsersImportPending ? Localize["ImportProcessPending"] : string.Empty;

        _cancelImportPendingButtonVisible = settings.AADUsersImportPending;
    }

    private async Task ImportAadUsers()
    {
        await this.StartDialogAsync(this.OrgItemId, this.PackageId);
    }

    /// <summary>
    /// Public so a parent can open the dialog for a given organization and package; the dialog is
    /// opened first and filled afterwards as each request completes.
    /// </summary>
    public async Task StartDialogAsync(int orgItemId, int packageId)
    {
        await _modalDialog.OpenDialog();
        var allServiceLevels = await OrganizationSharedProxy.GetSupportServiceLevels();
        _serviceLevels = allServiceLevels
                        .Select(s => new KeyValuePair<object, string>(s.LevelId, s.LevelName))
                        .ToArray();
        if (_serviceLevels.Any())
        {
            // The cast requires the key to be a boxed int; re-boxing keeps the key equal under
            // Equals to the list keys that SelectedServiceLevelName compares.
            _selectedServiceLevelKey = (int)_serviceLevels.FirstOrDefault().Key;
            // Quotas are loaded only when at least one service level exists; otherwise the array
            // from the last load, initially empty, remains.
            _serviceLevelQuotas = (await PackageStatisticsController.GetServiceLevelQuotas(PackageId)).ToArray();
        }
        var allLocations = await OrganizationSharedProxy.GetOrganizationLocationsFromDb(orgItemId);
        if (allLocations != null)
        {
            _locations = allLocations
                            .Select(l => new KeyValuePair<object, string>(l.Id, l.LocationName))
                            .ToArray();
        }

        if (_locations != null && _locations.Any())
        {
            _selectedLocationKey = (int)_locations.FirstOrDefault().Key;
        }

        // Uses the packageId argument, whereas the quota lookup above uses the PackageId property.
        _isServiceLevelRequired = await OrganizationSharedProxy.IsServiceLevelRequired(packageId, orgItemId);

        _orgItemId = orgItemId;
        // On first open the table may not have rendered yet; when it exists, Reset is awaited
        // after _orgItemId is updated so the restart uses the new organization.
        if (_usersTableSimple != null)
        {
            await _usersTableSimple.Reset();
        }
    }

    /// <summary>
    /// The name of the level whose key equals the selected key, or empty when no levels are loaded
    /// or none matches.
    /// </summary>
    private string SelectedServiceLevelName =>
        (_serviceLevels?.Any() ?? false)
            ? _serviceLevels.FirstOrDefault(s => s.Key.Equals(_selectedServiceLevelKey)).Value ?? ""
            : "";

    /// <summary>
    /// Marks the dialog busy, validates quota and selection, starts the import task, notifies the
    /// parent, closes the dialog and refreshes the settings that drive button state.
    /// </summary>
    private async Task ImportUsers()
    {
        _modalDialog.SetInProcess(true);
        _importButtonDisabled = true;

        try
        {
            // get seslected users
            var selectedUsers = _usersTableSimple.Selected.ToArray();

            // check service level quota
            if (_isServiceLevelRequired)
            {
                // For example allocated 10, used 8 and 3 selected users gives 10 - 8 = 2 < 3, so
                // the import is refused; an allocation of -1 skips the check.
                var quota = _serviceLevelQuotas.FirstOrDefault(q => q.QuotaName.EndsWith(SelectedServiceLevelName));
                if (quota != null && quota.QuotaAllocatedValue != -1 &&
                    quota.QuotaAllocatedValue - quota.QuotaUsedValue < selectedUsers.Length)
                {
                    await JsHelper.ToastError(Js, Localize["ServiceLevelQuotaExceeded"]);
                    _modalDialog.SetInProcess(true);
                    _modalDialog.SetInProcess(false);
                    return;
                }
            }

            // check if some users are selected
            if (!selectedUsers.Any())
            {
                await JsHelper.ToastError(Js, Localize["NoOneUserSelected"]);
                _modalDialog.SetInProcess(true);
                _modalDialog.SetInProcess(false);
                return;
            }

            // run task for import AAD users
            var taskId = await ImportAadUsersProxy.RunImportAadUsersTask(_orgItemId, selectedUsers, (int)(_selectedLocationKey ?? 0), (int)(_selectedServiceLevelKey ?? 0), _sendPasswordResetMail);

            LocalizedString result = taskId < 0 ? Localize["RunTaskError"] : Localize["TaskIsRunSuccess"];

            if (this.OnRunImportTask.HasDelegate)
            {
                await this.OnRunImportTask.InvokeAsync(new KeyValuePair<int, string>(taskId, result));
            }

            // Reached only when the task call returned, whatever its id; exceptions before this
            // point leave the dialog open.
            await _modalDialog.Close();

            // The settings are read again so the pending flag reflects the task just started.
            _settings = await OrganizationSharedProxy.GetOrganizationO365Settings(this.OrgItemId) ?? _settings;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // This re-enable is provisional: SetImportAadUsersButtons below overwrites it from the
            // settings.
            _importButtonDisabled = false;
            _modalDialog.SetInProcess(false);
        }

        // This applies the latest settings read. After a started import their pending flag is
        // re-read, so a pending task disables the button and shows the cancel button.
        this.SetImportAadUsersButtons(_settings);

        // Forces a render so the button state computed after the awaits is shown.
        this.StateHasChanged();
    }

    /// <summary>
    /// Kept so the background alternate-email load can mutate the same objects the table already
    /// displays.
    /// </summary>
    private ExchangeAccountUi[] _allUsers = Array.Empty<ExchangeAccountUi>();
    private bool _loadingAlternateEmails = false;

    /// <summary>
    /// True when the value is empty or lacks the "External emails:" prefix.
    /// </summary>
    private static bool AbleForCheck(string alternateEmailAddress) =>
        string.IsNullOrEmpty(alternateEmailAddress) || !alternateEmailAddress.StartsWith("External emails:");

    /// <summary>
    /// Wraps a prefixed value in parentheses, so "External emails: …" becomes " (External emails:
    /// …)"; all other values give an empty string.
    /// </summary>
    private static string ExternalAddresses(string alternateEmailAddress)
    {
        if (!string.IsNullOrEmpty(alternateEmailAddress))
        {
            if (alternateEmailAddress.StartsWith("External emails:"))
                return " (" + alternateEmailAddress + ")";
            
            return string.Empty;
        }

        return string.Empty;
    }

    /// <summary>
    /// Both cancel flags are set before the request and cleared in finally. On failure a toast is
    /// shown and the settings keep their pending flag, so the cancel button stays visible.
    /// </summary>
    private async Task ImportAadUsersCancel()
    {
        this._cancelingInProcess = true;

        this._cancelButtonDisabled = true;

        try
        {
            // On success the settings lose their pending flag, so the cancel button is hidden and
            // the import button enabled again. Either way both flags are cleared so the user can
            // try again.
            await this.ImportAadUsersProxy.ClearAADUsersImportPending(this.OrgItemId);

            _settings!.AADUsersImportPending = false;
            this.SetImportAadUsersButtons(_settings);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            this._cancelingInProcess = false;
            this._cancelButtonDisabled = false;
        }
    }

    /// <summary>
    /// Returns the user list at once and starts the alternate-email load without awaiting it, so
    /// the table shows users before the emails arrive.
    /// </summary>
    private async Task<ExchangeAccountUi[]> GetUsersForImport(int orgItemId)
    {
        _allUsers = await ImportAadUsersProxy.GetO365UsersForImport(orgItemId);
        _ = LoadAlternateEmailsAsync(orgItemId);
        return _allUsers;
    }

    /// <summary>
    /// Shows the spinner state immediately, fills alternate emails from a dictionary keyed by Azure
    /// object id, and shows a warning toast with a caption when any exception occurs.
    /// </summary>
    private async Task LoadAlternateEmailsAsync(int orgItemId)
    {
        _loadingAlternateEmails = true;
        StateHasChanged();

        try
        {
            var results = await ImportAadUsersProxy.GetAlternateEmailsForAllUsers(orgItemId);

            // Only users whose id appears in the results are updated; the others keep their
            // current alternate email value.
            foreach (var user in _allUsers.Where(u => results.ContainsKey(u.AzureObjectId ?? "")))
            {
                user.AlternateEmailAddress = results[user.AzureObjectId!];
            }
        }
        catch
        {
            await JsHelper.ToastWarning(Js,
                Localize["AlternateEmailsLoadFailed_Message"],
                Localize["AlternateEmailsLoadFailed_Caption"],
                10000);
        }
        finally
        {
            // Runs on success and failure alike, so the row spinners always stop and the table
            // re-renders with whatever emails were set.
            _loadingAlternateEmails = false;
            StateHasChanged();
        }
    }
    #endregion
}
