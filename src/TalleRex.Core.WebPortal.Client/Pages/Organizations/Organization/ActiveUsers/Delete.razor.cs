/*
 * A Blazor page where an operator confirms the deletion of an organization user account,
 * identified by the orgItemId, packageId and accountId query values. Initialization first fetches
 * the deletion options and builds the OrgUserDeletionModel from their default "Checked" values,
 * together with recent mailbox archives, assigned assets and any linked peer user. It renders
 * once, then loads mailbox usage, forwarding pickers and OneDrive data. Forwarding data comes from
 * LoadEmailForwardingData, either at start-up or when forwarding is switched on. On submit, after
 * a confirm dialog and a fresh account-status check, the picker selections are copied into the
 * model's forward lists and null strings are blanked. The model is then sent to DeleteUser, the
 * ticked assets are recorded, and the page navigates back to the active users list.
 */
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;
using TalleRex.Core.WebPortal.Validators.Attributes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using UrlInfo = TalleRex.Core.WebPortal.Shared.Url.UrlInfo;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers;

[Authorize]
[Layout(typeof(TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
[Route("/organizations/organization/active-users/delete")]
public partial class Delete
{
    /// <summary>
    /// Used both to leave the page after a successful delete and to turn the deleted-user URL into
    /// an absolute link.
    /// </summary>
    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private MenuSingleton Menu { get; set; }

    [Inject]
    private IOrganizationSharedController OrganizationSharedController { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private IUsersController UsersController { get; set; }

    [Inject]
    private IExchangeOnlineMailboxController ExchangeOnlineMailboxController { get; set; }

    /// <summary>
    /// Queried only when the options report the mailbox archive option as visible; otherwise no
    /// archive list is fetched.
    /// </summary>
    [Inject]
    private IExchangeAccountArchivesController ExchangeAccountArchivesProxy { get; set; }

    /// <summary>
    /// Used twice: to list the user's assets during initialization and, after deletion succeeds, to
    /// record which of them were collected.
    /// </summary>
    [Inject]
    private IAssetManagerAssetsController AssetsProxy { get; set; }

    /// <summary>
    /// Supplies the deletion options, every picker's source data and the live account status, and
    /// performs the deletion itself.
    /// </summary>
    [Inject]
    private IActiveUserDeleteController DeleteController { get; set; }

    /// <summary>
    /// Bound from the query string; if the parameter is absent it stays at the int default of 0,
    /// and that value is passed to every controller call.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }

    /// <summary>
    /// Only its UserId is read, when building the return URL; the read is null-conditional, so a
    /// missing value yields an empty query value.
    /// </summary>
    private MenuDefaults _menuDefaults;

    private OrganizationStatisticsUi _orgStatistics;

    /// <summary>
    /// Starts true so the first render shows spinners; it is cleared only in the finally block of
    /// initialization, so the spinners end even when loading fails.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// Pre-created so OneDriveUsageLabel and PopulateModel can read a quota of 0 before the real
    /// data arrives; a quota of 0 means the user is treated as having no OneDrive.
    /// </summary>
    private O365OneDriveInfoUi _oneDriveInfo = new();

    /// <summary>
    /// Replaced during initialization; SetEmailForwarding later reuses the same instance when it
    /// loads forwarding data.
    /// </summary>
    private OrgUserDeletionOptions _options = new();
    /// <summary>
    /// Null until OnInitializedAsync builds it, which is why GetTitle checks for null.
    /// </summary>
    private OrgUserDeletionModel Model { get; set; }
    private DropdownSelectorItem<string>[] OrganizationUsers { get; set; } = [];
    /// <summary>
    /// Stays null when the OneDrive quota is 0, because LoadOneDriveData only fills it for a
    /// positive quota.
    /// </summary>
    private DropdownSelectorItem<string>[] OneDriveUsers { get; set; }
    /// <summary>
    /// Null unless the options ask for email addresses; PopulateForwardingLists checks for null
    /// before iterating.
    /// </summary>
    private ExchangeEmailAddressLinker[] EmailAddresses { get; set; }
    /// <summary>
    /// The first item is always the Ignore entry; PopulateForwards looks each selected key up here,
    /// so every selected key must come from this array.
    /// </summary>
    private DropdownSelectorItem<string>[] NewAliases { get; set; } = [];
    private ExchangeOnlineMailboxUsageUi _mailboxUsage;
    /// <summary>
    /// Set when the usage call throws, so the usage block can stop waiting for data that will never
    /// arrive.
    /// </summary>
    private bool _mailboxUsageLoadFailed;
    /// <summary>
    /// True only between the delete confirmation and the end of DoSubmit, including early returns.
    /// </summary>
    private bool _isDeleting;
    private ExchangeOnlineEmailAddressLinker[] EoMailAddresses { get; set; }
    private DropdownSelectorGroup<string>[] MailboxGroups { get; set; } = [];
    /// <summary>
    /// Distribution-list addresses, compared case-insensitively, so a selected address is tagged as
    /// a distribution list even when its casing differs from the picker key.
    /// </summary>
    private readonly HashSet<string> _eoDistributionListKeys = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Shared sentinel key for the first entry of both forwarding pickers; rows with this key or a
    /// blank key produce no forward.
    /// </summary>
    private const string IgnoreItem = "Ignore";

    /// <summary>
    /// Each argument is pre-formatted with N0 in the current culture, and the invariant format only
    /// fills the localized template. For example, with usage 1500 and quota 5000 under en-US, the
    /// template receives "1,500", "5,000" and "3,500".
    /// </summary>
    private string OneDriveUsageLabel => String.Format(
        CultureInfo.InvariantCulture,
        LocalizationHelper.Localize<Delete>(this, "Label_QuotaUsageOneDrive"),
        $"{_oneDriveInfo.OneDriveStorageUsage:N0}",
        $"{_oneDriveInfo.OneDriveStorageQuota:N0}",
        $"{_oneDriveInfo.OneDriveStorageQuota - _oneDriveInfo.OneDriveStorageUsage:N0}");

    /// <summary>
    /// One checkbox per asset, with the asset name as the label and its id as the value.
    /// </summary>
    private CheckBoxListItem<int>[] _assignedAssets;
    /// <summary>
    /// Ids ticked by the operator; if nothing is ticked it stays empty, and the empty array is
    /// still sent after deletion.
    /// </summary>
    private int[] _collectedAssignedAssets = [];

    /// <summary>
    /// The options must be loaded before Model is built, because almost every default in the model
    /// is copied from them.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _menuDefaults = await Menu.Defaults.Value;

        _orgStatistics = await OrganizationSharedController.GetOrganizationStatisticsByOrganization(OrgItemId);

        _options = await DeleteController.GetOptions(OrgItemId, PackageId, AccountId);
        // Keeps only archives dated within the last seven days of local time and sorts them oldest
        // first, so the later LastOrDefault calls pick the newest match. An archive from ten days
        // ago is dropped, and one from two days ago is kept.
        ExchangeAccountArchiveUi[] mailboxArchives = _options.EnableExchangeOnlineMailboxArchiveVisible
            ? (await ExchangeAccountArchivesProxy.GetExchangeAccountArchives(OrgItemId, AccountId))
                .Where(a => a.Date >= DateTime.Now.AddDays(-7))
                .OrderBy(a => a.Date)
                .ToArray()
            : null;

        // Load every asset attached to this user so the operator can
        // pick which ones to collect. The list is rendered below in a CheckBoxList.
        TinyAssetManagerAssetUi[] assets = await AssetsProxy.GetAllTinyAssetsByUserTagTypeId(AccountId);
        // Asset ids become the checkbox values, so _collectedAssignedAssets holds asset ids.
        _assignedAssets = assets
            .Select(x => new CheckBoxListItem<int> { Label = x.Name, Value = x.Id })
            .ToArray();

        // Null when no peer is linked; BoundPeerUserId and BoundPeerUserName then stay null.
        UserUi? boundPeerUser = await GetBoundPeerUser();

        // Archive toggles start on only when the option is checked, enabled and visible and the
        // mailbox exists, all four at once. The main mailbox archive is the newest name containing
        // ".pst" but not ".arc.pst", and the archive mailbox archive is the newest name containing
        // ".arc.pst". For example, "jdoe.arc.pst" only counts for the second.
        Model = new OrgUserDeletionModel
        {
            AccountId = AccountId,
            ItemId = OrgItemId,
            EnableForceArchive = _options.EnableForceArchiveChecked,
            LeaveO365User = _options.LeaveO365UserChecked,
            DeletedAccountLink = GetDeletedUserLink(),
            EnableExchangeOnlineMailboxArchive = _options is { EnableExchangeOnlineMailboxArchiveChecked: true, EnableExchangeOnlineMailboxArchiveEnabled: true, EnableExchangeOnlineMailboxArchiveVisible: true, EnableExchangeOnlineMailboxArchiveMailboxNotExist: false },
            EnableExchangeOnlineArchiveMailboxArchive = _options is { EnableExchangeOnlineArchiveMailboxArchiveChecked: true, EnableExchangeOnlineArchiveMailboxArchiveEnabled: true, EnableExchangeOnlineArchiveMailboxArchiveVisible: true, EnableExchangeOnlineArchiveMailboxArchiveMailboxNotExist: false },
            IgnoreDeletePersonalFolderSettings = false,
            IsDeletePersonalFolder = _options.IsDeletePersonalFolderChecked,
            IsArchiveUser = _options.IsArchiveUserChecked,
            ReleaseThirdPartyLicenses = _options.ReleaseThirdPartyLicensesChecked,
            DeleteThirdPartyAccounts = _options.DeleteThirdPartyAccountsChecked,
            EmailForwardingEnabled = _options.EmailForwardingEnabledChecked,
            DeletionOptions = _options,

            LastMailboxArchive = mailboxArchives?.LastOrDefault(a => a.Name != null && a.Name.Contains(".pst", StringComparison.InvariantCultureIgnoreCase) && !a.Name.Contains(".arc.pst", StringComparison.InvariantCultureIgnoreCase)),
            LastArchiveMailboxArchive = mailboxArchives?.LastOrDefault(a => a.Name != null && a.Name.Contains(".arc.pst", StringComparison.InvariantCultureIgnoreCase)),

            BoundPeerUserId = boundPeerUser?.UserId,
            BoundPeerUserName = boundPeerUser?.UserName,
        };

        // A completed export from the last week switches the default off; an entry still marked
        // "(processing)" leaves the default unchanged. The operator can turn it back on through
        // the confirm dialog.
        if (IsCompletedArchive(Model.LastMailboxArchive))
        {
            Model.EnableExchangeOnlineMailboxArchive = false;
        }

        if (IsCompletedArchive(Model.LastArchiveMailboxArchive))
        {
            Model.EnableExchangeOnlineArchiveMailboxArchive = false;
        }

        // Render the form immediately rather than blocking on the mailbox usage
        // and forwarding calls. The usage blocks show a spinner until their data
        // arrives; the OneDrive block has its own spinner while _isLoading is true.
        StateHasChanged();

        try
        {
            // Usage is only requested when the archive option is both visible and enabled, and it
            // is looked up by the current account's primary email address.
            if (Model.DeletionOptions.EnableExchangeOnlineMailboxArchiveVisible && Model.DeletionOptions.EnableExchangeOnlineMailboxArchiveEnabled)
            {
                try
                {
                    _mailboxUsage = await ExchangeOnlineMailboxController.GetMailboxUsageWithUsingOwnRunSpace(OrgItemId, Model.DeletionOptions.CurrentAccount.PrimaryEmailAddress);
                }
                catch
                {
                    // Usage data only feeds an information label; a failure here must not block the deletion form.
                    _mailboxUsageLoadFailed = true;
                }

                // Show the usage now rather than waiting for the
                // email-address / mailbox / distribution-list / OneDrive loads below.
                StateHasChanged();
            }

            // When forwarding is off by default, nothing is loaded here; the pickers are filled
            // later by SetEmailForwarding.
            if (Model.EmailForwardingEnabled)
            {
                await LoadEmailForwardingData(_options);
            }

            // This always runs, unlike the forwarding load; if it throws, the retention copy and
            // the option error toasts below are skipped and the outer catch shows the error.
            await LoadOneDriveData(_options);

            // Copied only after LoadOneDriveData returns, so the model never carries retention
            // days from a failed load.
            Model.OneDriveRetentionDays = _oneDriveInfo.OneDriveRetentionDays;

            // Option error messages are shown one toast each, only after the loads above have
            // succeeded.
            foreach (string error in _options.ErrorMessges)
            {
                await JsHelper.ToastError(Js, error);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
            StateHasChanged();
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Loads the data needed to forward/replace email addresses on the deleted account.
    /// Run when the operator opts into forwarding — either at initial load if it was
    /// already on, or lazily when the toggle is flipped on (see <see cref="SetEmailForwarding"/>).
    /// </summary>
    private async Task LoadEmailForwardingData(OrgUserDeletionOptions options)
    {
        // The first failing call stops the remaining loads in this method, but the page still
        // re-renders afterwards.
        try
        {
            // Each of the three loads is gated by its own option flag, so any combination of
            // pickers may end up empty or null.
            if (options.LoadUserPermissions)
            {
                await LoadOrganizationUsers(options);
            }

            if (options.LoadEmailAddresses)
            {
                // Each address is wrapped in a linker that holds the operator's chosen
                // destination; the destination list itself comes from LoadNewAliases.
                ExchangeEmailAddressUi[] emailAddresses = await DeleteController.GetEmailAddresses(options.OrgItemId, options.AccountId);
                EmailAddresses = emailAddresses.Select(x => new ExchangeEmailAddressLinker(x)).ToArray();
                await LoadNewAliases(options);
            }

            // A non-blank value names the account whose Exchange Online addresses are fetched; the
            // mailbox and distribution-list destinations load right after.
            if (!string.IsNullOrWhiteSpace(options.LoadExchangeOnlineEmailAddressesFor))
            {
                ExchangeOnlineEmailAddressUi[] exchangeOnlineEmailAddresses = await DeleteController.GetExchangeOnlineEmailAddresses(options.OrgItemId, options.LoadExchangeOnlineEmailAddressesFor);
                EoMailAddresses = exchangeOnlineEmailAddresses.Select(x => new ExchangeOnlineEmailAddressLinker(x)).ToArray();
                await LoadMailboxes(options);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        // Runs even after an error, so any pickers that did load are shown.
        StateHasChanged();
    }

    /// <summary>True when the archive entry exists and its name does not contain "(processing)".</summary>
    private static bool IsCompletedArchive(ExchangeAccountArchiveUi archive)
    {
        return archive?.Name != null && !archive.Name.Contains("(processing)", StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// A missing mailbox takes precedence over missing permissions; when neither applies, the hint
    /// is an empty string.
    /// </summary>
    private string MainMailboxArchiveHint => ArchiveOptionHint(Model.DeletionOptions.EnableExchangeOnlineMailboxArchiveMailboxNotExist, Model.DeletionOptions.EnableExchangeOnlineMailboxArchivePermissionsMissing);
    private string ArchiveMailboxArchiveHint => ArchiveOptionHint(Model.DeletionOptions.EnableExchangeOnlineArchiveMailboxArchiveMailboxNotExist, Model.DeletionOptions.EnableExchangeOnlineArchiveMailboxArchivePermissionsMissing);

    /// <summary>
    /// Only the first matching condition produces text, so at most one hint shows per option.
    /// </summary>
    private string ArchiveOptionHint(bool mailboxNotExist, bool permissionsMissing)
    {
        if (mailboxNotExist)
        {
            return LocalizationHelper.Localize<Delete>(this, "Label_MailboxNotExists");
        }

        if (permissionsMissing)
        {
            return LocalizationHelper.Localize<Delete>(this, "Label_ArchiveExportPermissionsMissing");
        }

        return string.Empty;
    }

    /// <summary>
    /// The value is applied before the dialog so the checkbox shows ticked while the operator
    /// decides; cancelling reverts it to false. Unticking never prompts.
    /// </summary>
    private async Task OnMailboxArchiveChanged(bool value)
    {
        Model.EnableExchangeOnlineMailboxArchive = value;

        if (value && !await ConfirmAnotherArchive(Model.LastMailboxArchive))
        {
            Model.EnableExchangeOnlineMailboxArchive = false;
        }
    }

    private async Task OnArchiveMailboxArchiveChanged(bool value)
    {
        Model.EnableExchangeOnlineArchiveMailboxArchive = value;

        if (value && !await ConfirmAnotherArchive(Model.LastArchiveMailboxArchive))
        {
            Model.EnableExchangeOnlineArchiveMailboxArchive = false;
        }
    }

    /// <returns>True if the operator confirmed archiving another PST (or there is no existing archive to conflict with); false to cancel.</returns>
    private async Task<bool> ConfirmAnotherArchive(ExchangeAccountArchiveUi archive)
    {
        // With no completed archive there is nothing to duplicate, so the tick stands without a
        // prompt.
        if (!IsCompletedArchive(archive))
        {
            return true;
        }

        // Renders the ticked state before the blocking confirm dialog opens.
        StateHasChanged();
        // The prompt names the existing archive and its date in the current culture's "G" format.
        return await JsHelper.Confirm(Js, LocalizationHelper.LocalizeFormat<Delete>(this, "Confirm_ExistingArchive", archive.Name, archive.Date.ToString("G", CultureInfo.CurrentCulture)));
    }

    private async Task DoSubmit()
    {
        // Nothing below runs, and no state changes, unless the operator confirms.
        var confirmed = await JsHelper.Confirm(Js, LocalizationHelper.Localize<Delete>(this, "Confirmation_DeleteUser"));

        if (confirmed)
        {
            _isDeleting = true;
            StateHasChanged();

            try
            {
                // The spinner is disposed by await using when the try block exits, whether by
                // success, early return or exception.
                await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js, LocalizationHelper.Localize<Delete>(this, "DeletingUser"));

                // The status is fetched again at submit time because the account may have changed
                // since the page loaded; exporting and pending accounts stop here with a warning,
                // and no deletion is sent.
                ExchangeAccountUi currentAccount = await DeleteController.GetExchangeAccount(Model.ItemId, Model.AccountId);

                if (currentAccount.AccountStatus == ExchangeAccountStatusUi.InQueueForMailExport)
                {
                    await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<Delete>(this, "Warning.MAILBOX_EXPORTING_DELETE_LOCKED"));
                    return;
                }

                if (currentAccount.AccountStatus == ExchangeAccountStatusUi.Pending)
                {
                    await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<Delete>(this, "Warning.USER_DELETION_IN_PROGRESS"));
                    return;
                }

                // Forward lists and string fields are rebuilt from the current selections only at
                // this point, so edits made right up to the submit are the ones sent.
                PopulateForwardingLists();
                PopulateModel();

                // If DeleteUser throws, assets are not updated. If the asset update throws after a
                // successful delete, the error toast appears and the page does not navigate.
                await DeleteController.DeleteUser(Model);
                // Pass the assets the operator ticked in the picker.
                await AssetsProxy.UpdateDeletedUserAssets(Model.AccountId, _collectedAssignedAssets);

                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Delete>(this, "Success.EXCHANGE_DELETE_MAILBOX"));

                // Navigation happens only when both calls succeed.
                GoToActiveUsersList();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<Delete>(this, "Error.EXCHANGE_DELETE_MAILBOX"));
            }
            finally
            {
                // Clears the deleting flag on every exit path, including the two status warnings.
                _isDeleting = false;
                StateHasChanged();
            }
        }
    }

    /// <summary>
    /// Both lists are cleared first, so repeated submits never duplicate entries; with forwarding
    /// disabled, they are sent empty regardless of any earlier picker selections.
    /// </summary>
    private void PopulateForwardingLists()
    {
        Model.Forwards.Clear();
        Model.ForwardsOnline.Clear();

        if (Model.EmailForwardingEnabled)
        {
            if (EmailAddresses != null)
            {
                foreach (ExchangeEmailAddressLinker alias in EmailAddresses)
                {
                    PopulateForwards(alias);
                }
            }

            if (EoMailAddresses != null)
            {
                foreach (ExchangeOnlineEmailAddressLinker mailbox in EoMailAddresses)
                {
                    PopulateForwardsOnline(mailbox);
                }
            }
        }
    }

    private void PopulateForwardsOnline(ExchangeOnlineEmailAddressLinker mailbox)
    {
        // A blank selection or the Ignore entry means no forward is wanted for this address.
        if (String.IsNullOrWhiteSpace(mailbox.SelectedMailbox) || mailbox.SelectedMailbox == IgnoreItem)
        {
            return;
        }

        ExchangeOnlineMailForwardingModel entry = new()
        {
            NewUserPrimaryEmailAddress = mailbox.SelectedMailbox,
            OldUserEmailAddress = mailbox.EmailAddress?.Replace("SMTP:", "smtp:", StringComparison.CurrentCulture),
            RecipientType = _eoDistributionListKeys.Contains(mailbox.SelectedMailbox)
                ? ExchangeOnlineRecipientTypeUi.DistributionList
                : ExchangeOnlineRecipientTypeUi.UserMailbox,
        };

        Model.ForwardsOnline.Add(entry);
    }

    private void PopulateForwards(ExchangeEmailAddressLinker alias)
    {
        if (String.IsNullOrWhiteSpace(alias.SelectedAccountId) || alias.SelectedAccountId == IgnoreItem)
        {
            return;
        }

        // First throws if the selected key is not in NewAliases; DoSubmit's catch then reports the
        // error and nothing is deleted.
        var newAlias = NewAliases.First(x => x.Key == alias.SelectedAccountId);

        // The key is an account id written with the invariant culture, and Ignore was filtered out
        // above, so the integer conversion reads it back.
        var entry = new ExchangeMailForwardingModel
        {
            AccountId = Convert.ToInt32(newAlias.Key, CultureInfo.InvariantCulture),
            OldEmail = alias.EmailAddress,
            NewEmail = newAlias.Label
        };

        Model.Forwards.Add(entry);
    }

    /// <summary>
    /// Null strings are sent as empty strings. The OneDrive owner is blanked when there is no
    /// quota, so a leftover selection is never sent; the blank matches the "do not reassign" picker
    /// key.
    /// </summary>
    private void PopulateModel()
    {
        Model.PFDriveLetter ??= String.Empty;

        Model.PFReassignToNewAccountId ??= String.Empty;

        Model.OneDriveNewOwner = _oneDriveInfo.OneDriveStorageQuota > 0
            ? Model.OneDriveNewOwner ?? String.Empty
            : string.Empty;
    }

    private void GoToActiveUsersList()
    {
        // The return URL carries the package, organization and menu user id; a null user id
        // becomes an empty query value.
        var url = UrlInfo.BuildUrl(
            TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_Users,
            packageId: PackageId,
            orgItemId: OrgItemId,
            queryParams: new QueryParams
            {
                { QueryParam.UserId, $"{_menuDefaults?.UserId}" }
            });

        NavigationManager.NavigateTo(url);
    }

    /// <summary>
    /// Made absolute with NavigationManager and stored in the model's DeletedAccountLink at
    /// initialization, pointing at the deleted-user view for this account.
    /// </summary>
    private string GetDeletedUserLink()
    {
        var url = UrlInfo.BuildUrl(
            TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_ViewDeletedUser,
            packageId: PackageId,
            orgItemId: OrgItemId,
            queryParams: new QueryParams
            {
                { QueryParam.Context, "user" },
                { QueryParam.AccountId, AccountId.ToString(CultureInfo.InvariantCulture) },
            });

        return NavigationManager.ToAbsoluteUri(url).ToString();
    }

    /// <summary>
    /// Returns null when the account has no linked peer id, and skips the second lookup in that
    /// case.
    /// </summary>
    private async Task<UserUi> GetBoundPeerUser()
    {
        var boundPeerUserId = await UsersController.GetLinkedPeerIdByOrgUserAccountId(AccountId);

        if (boundPeerUserId == null)
        {
            return null;
        }

        return await UsersController.GetUserInfoIfAvailable(boundPeerUserId);
    }

    /// <summary>
    /// Loaded only when the options set LoadUserPermissions.
    /// </summary>
    private async Task LoadOrganizationUsers(OrgUserDeletionOptions options)
    {
        // Pass OrganizationLocationsUi.All so users from every location are offered.
        OrganizationUserUi[] users = await DeleteController.GetOrganizationUsers(options.OrgItemId, OrganizationLocationsUi.All);
        // The filter compares display names, so any other user who shares the deleted account's
        // display name is dropped as well.
        users = users.Where(x => x.DisplayName != options.CurrentAccount.DisplayName).ToArray();

        OrganizationUsers = users
            .Select(x => new DropdownSelectorItem<string>(x.AccountId.ToString(CultureInfo.InvariantCulture), x.DisplayName))
            .ToArray();
    }

    /// <summary>
    /// Unlike the user list, this excludes the current account by AccountId and sorts by display
    /// name, with Ignore always first.
    /// </summary>
    private async Task LoadNewAliases(OrgUserDeletionOptions options)
    {
        ExchangeAccountUi[] users = await DeleteController.GetExchangeAccounts(options.OrgItemId);

        users = users
            .Where(x => x.AccountId != options.CurrentAccount.AccountId)
            .OrderBy(x => x.DisplayName)
            .ToArray();

        // Users and security groups get the localized "AccountType.User" prefix before the display
        // name, and every other account type gets "AccountType.Group".
        List<DropdownSelectorItem<string>> items =
        [
            new DropdownSelectorItem<string>(IgnoreItem, LocalizationHelper.Localize<Delete>(this, "Label_Ignore")),
            ..users.Select(x => new DropdownSelectorItem<string>(
                    key: x.AccountId.ToString(CultureInfo.InvariantCulture),
                    label: $"{(x.AccountType == ExchangeAccountType.User || x.AccountType == ExchangeAccountType.SecurityGroup ? LocalizationHelper.Localize<Delete>(this, "AccountType.User") : LocalizationHelper.Localize<Delete>(this, "AccountType.Group"))} {x.DisplayName}")
            )
        ];

        NewAliases = items.ToArray();
    }

    private async Task LoadMailboxes(OrgUserDeletionOptions options)
    {
        // Mailbox picker keys are primary email addresses, and PopulateForwardsOnline sends them
        // as the new primary address.
        EOMailboxRow[] mailboxes = await DeleteController.GetExchangeOnlineMailboxes(options.OrgItemId);

        // Exclude the account being deleted from the destination pickers
        // (parity with LoadOrganizationUsers and LoadNewAliases) — the operator
        // can't forward or grant a user's email to themselves.
        mailboxes = mailboxes
            .Where(x => x.AccountId != options.CurrentAccount.AccountId)
            .OrderBy(x => x.DisplayName)
            .ToArray();

        EODistributionGroupRow[] distributionLists = await DeleteController.GetExchangeOnlineDistributionLists(options.OrgItemId);

        distributionLists = distributionLists
            .OrderBy(x => x.DisplayName)
            .ToArray();

        // Cleared before refilling, so re-enabling forwarding does not keep stale addresses; lists
        // without an email address are not added.
        _eoDistributionListKeys.Clear();
        foreach (var dl in distributionLists)
        {
            if (!string.IsNullOrEmpty(dl.EmailAddress))
            {
                _eoDistributionListKeys.Add(dl.EmailAddress);
            }
        }

        // The picker always starts with an unnamed group holding only Ignore; the user and list
        // groups are added only when they have items.
        List<DropdownSelectorGroup<string>> grouped =
        [
            new(string.Empty, new[] { new DropdownSelectorItem<string>(IgnoreItem, LocalizationHelper.Localize<Delete>(this, "Label_Ignore")) })
        ];

        var users = mailboxes
            .Select(x => new DropdownSelectorItem<string>(
                x.PrimaryEmailAddress,
                $"{x.DisplayName} {(string.IsNullOrEmpty(x.UserPrincipalName) ? string.Empty : $"({x.UserPrincipalName})")}".Trim()))
            .ToArray();

        if (users.Length > 0)
        {
            grouped.Add(new(LocalizationHelper.Localize<Delete>(this, "GroupHeader_Users"), users));
        }

        // Distribution lists live in a separate group so admins can tell mailboxes
        // apart from distribution lists in the destination picker.
        var lists = distributionLists
            .Select(x => new DropdownSelectorItem<string>(
                x.EmailAddress,
                $"{x.DisplayName} {(string.IsNullOrEmpty(x.EmailAddress) ? string.Empty : $"({x.EmailAddress})")}".Trim()))
            .ToArray();

        // A distribution list without an email address is still listed but has a blank key, which
        // PopulateForwardsOnline skips like no selection.
        if (lists.Length > 0)
        {
            grouped.Add(new(LocalizationHelper.Localize<Delete>(this, "GroupHeader_Groups"), lists));
        }

        MailboxGroups = grouped.ToArray();
    }

    /// <summary>
    /// Quota drives everything here: for 0 or less, the owner list is not fetched and OneDriveUsers
    /// keeps its previous value.
    /// </summary>
    private async Task LoadOneDriveData(OrgUserDeletionOptions options)
    {
        _oneDriveInfo = await DeleteController.GetOneDriveInfo(options.OrgItemId, options.AccountId);

        if (_oneDriveInfo.OneDriveStorageQuota > 0)
        {
            string[] people = await DeleteController.GetOneDriveUserNames(options.OrgItemId, options.AccountId);

            // The first entry has an empty key, which means the OneDrive is not reassigned; each
            // person's name serves as both key and label.
            List<DropdownSelectorItem<string>> items =
            [
                new DropdownSelectorItem<string>(string.Empty, LocalizationHelper.Localize<Delete>(this, "Label_DoNotReasignOneDrive")),
                ..people.Select(x => new DropdownSelectorItem<string>(x, x)
                )
            ];

            OneDriveUsers = items.ToArray();
        }
    }

    /// <summary>
    /// Before Model exists the plain title is returned; afterwards " - " and the account's display
    /// name are appended.
    /// </summary>
    private string GetTitle(string controlTitle)
    {
        return Model != null ? $"{controlTitle} - {Model.DeletionOptions.CurrentAccount.DisplayName}" : controlTitle;
    }

    /// <summary>
    /// Switching off does nothing here, because PopulateForwardingLists ignores the pickers when
    /// forwarding is disabled. Each switch-on reloads all forwarding data and replaces the linker
    /// arrays, so earlier selections are discarded.
    /// </summary>
    private async Task SetEmailForwarding(bool forwardingEnabled)
    {
        // Forwarding data is only loaded at start-up when forwarding is on by default.
        // On opt-in, fetch it on demand so the destination pickers populate without a page refresh.
        if (forwardingEnabled)
        {
            await LoadEmailForwardingData(_options);
            StateHasChanged();
        }
    }

    /// <summary>
    /// When no peer is bound, BoundPeerUserName is null and the label ends with just the localized
    /// text and a trailing space.
    /// </summary>
    private string GetDeleteBoundPeerUserLabel()
    {
        return $"{LocalizationHelper.Localize<Delete>(this, "DeleteBoundPeerUserLabel")} {Model.BoundPeerUserName}";
    }
}
