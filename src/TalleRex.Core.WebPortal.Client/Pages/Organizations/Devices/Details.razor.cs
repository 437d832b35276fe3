/*
 * A Blazor page that shows one device, chosen through query parameters, and lets the user rename
 * it and manage the notes, passwords and certificates linked to it. On initialization it resolves
 * the effective package id, loads the tab list and the current user, then fetches the device. A
 * device flagged as deleted produces a warning toast and a redirect to the device list. Each of
 * the three documentation sections follows one pattern: a SimpleTable pulls pages through a
 * Get...Async callback keyed by the device's PackageUserId and Id, and unlink and delete confirm
 * first, call the controller under a spinner, toast success and reload that table. Most actions
 * depend on _deviceInfo having loaded.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Extensions;
using TalleRex.Core.WebPortal.Shared.Url;
using LocalizationHelper = TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices;

[Route("/organizations/devices/details")]
[Authorize]
[Layout(typeof(MainLayout))]
public partial class Details : ComponentBase
{
    [Inject] private MenuSingleton Menu { get; set; }
    [Inject] private AuthStateProvider AuthStateProvider { get; set; }
    [Inject] public IJSRuntime Js { get; set; }
    [Inject] public NavigationManager NavigationManager { get; set; }
    [Inject] public IDevicesController DevicesController { get; set; }
    [Inject] public IViewTabsController ViewTabsController { get; set; }
    [Inject] public IDocLinkedNotesController DocLinkedNotes { get; set; }
    [Inject] public IDocNotesController DocNotes { get; set; }
    [Inject] public IDocLinkedPasswordsController DocLinkedPasswords { get; set; }
    [Inject] public IDocPasswordsController DocPasswords { get; set; }
    [Inject] public IDocLinkedCertificatesController DocLinkedCertificates { get; set; }
    [Inject] public IDocCertificatesController DocCertificates { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "accountId")]
    public string? AccountIdValue { get; set; }

    /// <summary>
    /// A missing or unparsable accountId query value falls back to Guid.Empty instead of throwing,
    /// so downstream calls and built URLs still receive a GUID.
    /// </summary>
    public Guid AccountId => Guid.TryParse(AccountIdValue, out var accountId) ? accountId : Guid.Empty;

    [Parameter]
    [SupplyParameterFromQuery(Name = "deviceId")]
    public int DeviceId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Nullable because the query may omit it; only a positive value overrides the menu default
    /// when _packageId is resolved in OnInitializedAsync.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    /// <summary>
    /// Starts true so the page reads as loading until the finally block in LoadDeviceInfo clears
    /// it.
    /// </summary>
    private bool _isLoading = true;
    private DeviceInfoUi? _deviceInfo;
    /// <summary>
    /// The package id actually in use, resolved once at initialization and reused for the tab list,
    /// the device fetch and every built URL.
    /// </summary>
    private int? _packageId;
    private List<DeviceViewTabs> _allTabs = new();
    private DeviceViewTabs _selectedTab = DeviceViewTabs.General;
    /// <summary>
    /// These table and modal references are dereferenced with the null-forgiving operator in the
    /// handlers below, so they must be assigned before those handlers run.
    /// </summary>
    private SimpleTable<TalleRex.Core.WebPortal.Dto.Documentation.Notes.DocNoteRow>? _notesTable;
    private Client.Pages.Documentation.Notes.Components.LinkedNoteCreationModal? _createNoteModal;
    private SimpleTable<TalleRex.Core.WebPortal.Dto.Documentation.Passwords.DocPasswordRow>? _passwordsTable;
    private Client.Pages.Documentation.Passwords.Components.LinkedPasswordCreationModal? _createPasswordModal;
    private SimpleTable<TalleRex.Core.WebPortal.Dto.Documentation.Certificates.DocCertificateRow>? _certificatesTable;
    private Client.Pages.Documentation.Certificates.Components.LinkedCertificateCreationModal? _createCertificateModal;
    private TalleRex.Core.WebPortal.Components.FormControls.ModalDialog? _renameDeviceDialog;
    /// <summary>
    /// Edit buffer for the rename dialog, seeded from the current device name each time the dialog
    /// opens.
    /// </summary>
    private string? _newDeviceName;
    private string? _screenConnectUrl;
    private TalleRex.Core.WebPortal.Dto.Auth.AuthUser? _currentUser;
    protected override async Task OnInitializedAsync()
    {
        var defaults = await Menu.Defaults.Value;
        // The pattern `is > 0` sends null, zero and negative values to the menu default; for
        // example packageId=0 in the query uses defaults.PackageId.
        _packageId = PackageId is > 0 ? PackageId : defaults.PackageId;
        // If both the query value and the default are null, the tabs are requested for package 0.
        _allTabs = await ViewTabsController.GetDeviceViewTabs(_packageId ?? 0);
        _currentUser = await AuthStateProvider.GetCurrentUser();
        await base.OnInitializedAsync();
        // Runs last because LoadDeviceInfo reads _packageId, which must already be resolved above.
        await LoadDeviceInfo();
    }

    private async Task LoadDeviceInfo()
    {
        try
        {
            _isLoading = true;
            // If _packageId is still null, `.Value` throws InvalidOperationException, which the
            // catch below turns into an error toast.
            _deviceInfo = await DevicesController.GetDevice(AccountId, DeviceId, _packageId!.Value, true);
            // NavigateTo does not end this method, so the finally block still runs and clears the
            // loading flag after the redirect starts.
            if (_deviceInfo.Deleted)
            {
                await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<Details>(this, "DeviceWasDeleted"));
                // The redirect keeps the same package and org item, so the user lands on the
                // device list they came from.
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_Devices, packageId: _packageId, orgItemId: OrgItemId));
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Runs on success, failure and redirect alike, so a failed fetch never leaves the page
            // stuck in the loading state.
            _isLoading = false;
        }
    }

    private string GetNoteEditPage()
    {
        // The note id is left as a literal "{0}" so one URL can be built here and filled per note
        // later; EditNote replaces it with the real id.
        return Control.SpaceExchangeServer_DeviceEditNote.BuildUrl(UserId, _packageId, OrgItemId, new()
        {
            {QueryParam.SpaceExchangeServer_All_AccountId, AccountId.ToString()},
            {QueryParam.DocumentationNotes_NoteId, "{0}"}
        });
    }

    private string GetNoteViewPage()
    {
        return Control.SpaceExchangeServer_DeviceViewNote.BuildUrl(UserId, _packageId, OrgItemId, new()
        {
            {QueryParam.SpaceExchangeServer_All_AccountId, AccountId.ToString()},
            {QueryParam.DocumentationNotes_NoteId, "{0}"}
        });
    }

    /// <summary>
    /// Fills the {0} slot of a title template with the device name; for example "Device - {0}" with
    /// name "PC1" gives "Device - PC1", and a null name leaves the slot empty.
    /// </summary>
    private string GetTitle(string title)
    {
        return string.Format(title, _deviceInfo?.Name);
    }

    private string GetTitleSimple(string title)
    {
        // Order matters: " - {0}" is removed before " {0}" and "{0}", so "Device - {0}" becomes
        // "Device" instead of "Device -"; Trim cleans any remaining edge spaces.
        return title.Replace(" - {0}", "").Replace(" {0}", "").Replace("{0}", "").Trim();
    }

    private bool IsDeviceOnline()
    {
        if (_deviceInfo == null)
        {
            return false;
        }

        // An active ScreenConnect session counts as online regardless of how old the last
        // heartbeat is.
        if (HasScreenConnectSession())
        {
            return true;
        }

        // Otherwise the device is online if its last heartbeat is at most 600 seconds old,
        // compared against UTC; a heartbeat at 12:00:00 reads online at 12:09:59 and offline at
        // 12:10:01.
        return _deviceInfo.LastHeartbeat.AddSeconds(600) >= DateTime.UtcNow;
    }

    private bool HasScreenConnectSession()
    {
        // Needs both the integration flag and a non-empty ScreenConnectId; any null along the Info
        // chain yields false.
        return _deviceInfo?.ScreenConnectIntegration == true &&
               !string.IsNullOrEmpty(_deviceInfo.Info?.SystemInfo?.ScreenConnectId);
    }

    /// <summary>
    /// Returns the display text together with a status class name that pairs with it.
    /// </summary>
    private (string Text, string StatusClass) GetDeviceStatusInfo()
    {
        if (_deviceInfo == null)
        {
            return ("Unknown", "neutral");
        }

        return IsDeviceOnline()
            ? (LocalizationHelper.Localize<Details>(this, "StatusOnline"), "success")
            : (LocalizationHelper.Localize<Details>(this, "StatusOffline"), "danger");
    }

    private async Task OpenRenameDeviceDialog()
    {
        _newDeviceName = _deviceInfo?.Name;
        // The name is copied first so the dialog opens prefilled with the current value.
        await _renameDeviceDialog!.OpenDialog();
    }
    private async Task RenameDevice()
    {
        try
        {
            // Does nothing when no device is loaded or the dialog left the name null; an empty
            // string is still sent to the controller.
            if (_deviceInfo is not null && _newDeviceName is not null)
            {
                await DevicesController.RenameDevice(_deviceInfo.Id, _newDeviceName);
                await JsHelper.ToastSuccess(Js);
                // Reloads the whole device so the new name shows everywhere; LoadDeviceInfo
                // catches and toasts its own errors.
                await LoadDeviceInfo();
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private static string GetTagChipClass(Dto.Documentation.DocTagType type)
    {
        // The default arm maps to the info class as well, so any tag type not listed looks like
        // Client, Mailbox and the other info types.
        return type switch
        {
            Dto.Documentation.DocTagType.Device => "tag-chip--success",
            Dto.Documentation.DocTagType.Client or Dto.Documentation.DocTagType.Mailbox or Dto.Documentation.DocTagType.PublicFolder or Dto.Documentation.DocTagType.Domain or Dto.Documentation.DocTagType.Login => "tag-chip--info",
            Dto.Documentation.DocTagType.SpaceFileStorageItem or Dto.Documentation.DocTagType.AccountUser => "tag-chip--warning",
            _ => "tag-chip--info"
        };
    }

    private async Task CreateNote()
    {
        try
        {
            await _createNoteModal!.OpenDialog();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Reload(true) refreshes the notes table so the newly created note appears.
    /// </summary>
    private async Task OnNoteCreationSuccess(int noteId)
    {
        await JsHelper.ToastSuccess(Js);
        await _notesTable!.Reload(true);
    }

    private async Task OnNoteCreationError(Exception ex)
    {
        await ErrorHelper.ToastError(Js, ex);
    }

    private void EditNote(int noteId)
    {
        // Fills the "{0}" placeholder left by GetNoteEditPage; for note 42 the URL carries
        // NoteId=42.
        var editPage = GetNoteEditPage().Replace("{0}", noteId.ToString());
        NavigationManager.NavigateTo(editPage);
    }

    private async Task UnlinkNote(int noteId)
    {
        if (_deviceInfo == null)
        {
            return;
        }

        // Unlinking removes only this device's link to the note, tagged as DocTagType.Device; the
        // note itself survives, unlike DeleteNote.
        if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<Details>(this, "UnlinkNoteConfirm")))
        {
            try
            {
                // `await using` disposes the spinner when the try block exits, including on an
                // exception, before the catch shows the error toast.
                await using var spinner = await JsHelper.ShowSpinner(Js);
                await DocLinkedNotes.UnlinkNote(_deviceInfo.PackageUserId, _deviceInfo.Id, Dto.Documentation.DocTagType.Device, noteId);
                await JsHelper.ToastSuccess(Js);
                await _notesTable!.Reload(true);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }

    private async Task DeleteNote(int noteId, string noteTitle)
    {
        // No device check is needed here because deleting uses only the note id, and the confirm
        // text includes the note title.
        if (await JsHelper.Confirm(Js, string.Format(LocalizationHelper.Localize<Details>(this, "ConfirmDeleteNote"), noteTitle)))
        {
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);
                await DocNotes.Delete(noteId);
                await JsHelper.ToastSuccess(Js);
                await _notesTable!.Reload(true);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }

    private async Task<SimpleTablePagedData<TalleRex.Core.WebPortal.Dto.Documentation.Notes.DocNoteRow>> GetNotesAsync(SimpleTablePagedFilter filter)
    {
        if (_deviceInfo == null)
        {
            // The table may ask for data before the device has loaded, so it gets an empty page
            // instead of a call with no owner or device id.
            return new SimpleTablePagedData<TalleRex.Core.WebPortal.Dto.Documentation.Notes.DocNoteRow> { Data = Array.Empty<TalleRex.Core.WebPortal.Dto.Documentation.Notes.DocNoteRow>() };
        }

        try
        {
            var dto = filter.ToDto();
            // The filter is converted to the controller's DTO, and ForSimpleTable adapts the
            // result into the table's paged shape.
            return await DocLinkedNotes.GetNotes(_deviceInfo.PackageUserId, _deviceInfo.Id, Dto.Documentation.DocTagType.Device, dto).ForSimpleTable();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        // After a failure the error is toasted and an empty page is returned, so the table renders
        // empty instead of faulting.
        return new SimpleTablePagedData<TalleRex.Core.WebPortal.Dto.Documentation.Notes.DocNoteRow> { Data = Array.Empty<TalleRex.Core.WebPortal.Dto.Documentation.Notes.DocNoteRow>() };
    }

    private async Task CreatePassword()
    {
        try
        {
            await _createPasswordModal!.OpenDialog();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Same flow as notes: toast, then reload the passwords table so the new entry shows.
    /// </summary>
    private async Task OnPasswordCreationSuccess()
    {
        await JsHelper.ToastSuccess(Js);
        await _passwordsTable!.Reload(true);
    }

    private async Task OnPasswordCreationError(Exception ex)
    {
        await ErrorHelper.ToastError(Js, ex);
    }

    /// <summary>
    /// Uses PackageUserId from the loaded device, so calling it before _deviceInfo is set throws a
    /// NullReferenceException.
    /// </summary>
    private string BuildPasswordEditUrl(int id)
    {
        return Control.DocumentationPasswords_Edit.BuildUrl(
            _deviceInfo!.PackageUserId,
            queryParams: new() { { QueryParam.DocumentationPasswords_PasswordId, $"{id}" } }
        );
    }

    private async Task UnlinkPassword(int passwordId)
    {
        if (_deviceInfo == null)
        {
            return;
        }

        if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<Details>(this, "UnlinkPasswordConfirm")))
        {
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);
                // Removes only the Device-tagged link between this device and the password;
                // DeletePassword removes the password itself.
                await DocLinkedPasswords.UnlinkPassword(_deviceInfo.PackageUserId, _deviceInfo.Id, Dto.Documentation.DocTagType.Device, passwordId);
                await JsHelper.ToastSuccess(Js);
                await _passwordsTable!.Reload(true);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }

    private async Task DeletePassword(int passwordId, string description)
    {
        // The password description is placed into the localized confirmation text before the user
        // is asked.
        if (await JsHelper.Confirm(Js, string.Format(LocalizationHelper.Localize<Details>(this, "ConfirmDeletePassword"), description)))
        {
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);
                await DocPasswords.Delete(passwordId);
                await JsHelper.ToastSuccess(Js);
                await _passwordsTable!.Reload(true);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }

    private async Task<SimpleTablePagedData<TalleRex.Core.WebPortal.Dto.Documentation.Passwords.DocPasswordRow>> GetPasswordsAsync(SimpleTablePagedFilter filter)
    {
        // Same guard as GetNotesAsync: without a loaded device the table gets an empty page.
        if (_deviceInfo == null)
        {
            return new SimpleTablePagedData<TalleRex.Core.WebPortal.Dto.Documentation.Passwords.DocPasswordRow> { Data = Array.Empty<TalleRex.Core.WebPortal.Dto.Documentation.Passwords.DocPasswordRow>() };
        }

        try
        {
            var dto = filter.ToDto();
            // Uses the same owner, device id and Device tag as the unlink call, so the list shows
            // exactly what unlinking acts on.
            return await DocLinkedPasswords.GetPasswords(_deviceInfo.PackageUserId, _deviceInfo.Id, Dto.Documentation.DocTagType.Device, dto).ForSimpleTable();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        return new SimpleTablePagedData<TalleRex.Core.WebPortal.Dto.Documentation.Passwords.DocPasswordRow> { Data = Array.Empty<TalleRex.Core.WebPortal.Dto.Documentation.Passwords.DocPasswordRow>() };
    }

    private async Task CreateCertificate()
    {
        try
        {
            await _createCertificateModal!.OpenDialog();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Mirrors the note and password success handlers for the certificates table.
    /// </summary>
    private async Task OnCertificateCreationSuccess()
    {
        await JsHelper.ToastSuccess(Js);
        await _certificatesTable!.Reload(true);
    }

    private async Task OnCertificateCreationError(Exception ex)
    {
        await ErrorHelper.ToastError(Js, ex);
    }

    /// <summary>
    /// Like BuildPasswordEditUrl, this needs a loaded device because it reads PackageUserId through
    /// the null-forgiving operator.
    /// </summary>
    private string BuildCertificateEditUrl(int id)
    {
        return Control.DocumentationCertificates_Edit.BuildUrl(
            _deviceInfo!.PackageUserId,
            queryParams: new() { { QueryParam.DocumentationCertificates_CertificateId, $"{id}" } }
        );
    }

    private async Task UnlinkCertificate(int certificateId)
    {
        if (_deviceInfo == null)
        {
            return;
        }

        if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<Details>(this, "UnlinkCertificateConfirm")))
        {
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);
                // Removes only this device's link to the certificate; the certificate stays
                // available elsewhere.
                await DocLinkedCertificates.UnlinkCertificate(_deviceInfo.PackageUserId, _deviceInfo.Id, Dto.Documentation.DocTagType.Device, certificateId);
                await JsHelper.ToastSuccess(Js);
                await _certificatesTable!.Reload(true);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }

    private async Task DeleteCertificate(int certificateId, string description)
    {
        if (await JsHelper.Confirm(Js, string.Format(LocalizationHelper.Localize<Details>(this, "ConfirmDeleteCertificate"), description)))
        {
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(Js);
                // Deletes the certificate itself by id, after the user confirms a message naming
                // its description.
                await DocCertificates.Delete(certificateId);
                await JsHelper.ToastSuccess(Js);
                await _certificatesTable!.Reload(true);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }

    private async Task<SimpleTablePagedData<TalleRex.Core.WebPortal.Dto.Documentation.Certificates.DocCertificateRow>> GetCertificatesAsync(SimpleTablePagedFilter filter)
    {
        if (_deviceInfo == null)
        {
            return new SimpleTablePagedData<TalleRex.Core.WebPortal.Dto.Documentation.Certificates.DocCertificateRow> { Data = Array.Empty<TalleRex.Core.WebPortal.Dto.Documentation.Certificates.DocCertificateRow>() };
        }

        try
        {
            var dto = filter.ToDto();
            // Queries certificates linked to this device under the Device tag; on failure the
            // catch below toasts and an empty page follows.
            return await DocLinkedCertificates.GetCertificates(_deviceInfo.PackageUserId, _deviceInfo.Id, Dto.Documentation.DocTagType.Device, dto).ForSimpleTable();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        return new SimpleTablePagedData<TalleRex.Core.WebPortal.Dto.Documentation.Certificates.DocCertificateRow> { Data = Array.Empty<TalleRex.Core.WebPortal.Dto.Documentation.Certificates.DocCertificateRow>() };
    }
}
