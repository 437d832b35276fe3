/*
 * Lets a user edit which collection users, and optionally organization groups, are assigned to one
 * remote application of an RDS collection, inside a modal dialog. OpenDialog loads the
 * application, the collection users and, when allowed, the organization groups. It turns the
 * stored assignment names into table rows that the user can add to or remove from. On submit the
 * rows are written back as account names through the collection controller. A parent is notified
 * only after the dialog closes following a successful save. The row list, the pending dropdown
 * selection and the cached dropdown groups are shared state that every edit must keep in step.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components
{
    public partial class EditRemoteApplicationModalDialog : ComponentBase
    {
        private ModalDialog? _modal;

        private RemoteApplicationUi? CurrentApp { get; set; }

        [Inject] protected IRdsCollectionController CollectionController { get; set; } = default!;
        [Inject] protected IJSRuntime JS { get; set; } = default!;
        [Parameter] public int OrgItemId { get; set; }
        [Parameter] public int CollectionId { get; set; }
        [Parameter] public EventCallback OnHadSuccessfulUpdate { get; set; }
        [Parameter] public EventCallback<RemoteApplicationUi> OnApplicationSaved { get; set; }
        [Parameter] public bool CanPickOrganizationGroups { get; set; } = false;
        [Parameter] public bool CanSendSetupInstructions { get; set; } = false;

        private bool _hadSuccessfulSave = false;
        private RemoteApplicationUi? _savedApplication;

        private SetupInstructionsModalDialog? _setupInstructionsModal;
        /// <summary>
        /// True when groups cannot be picked and some row is unresolved. With groups off,
        /// GetOgranizationGroups is not called, so every stored group name ends up as an unresolved
        /// row. HandleSubmit refuses to save while this holds.
        /// </summary>
        private bool HasHiddenAssignments => !CanPickOrganizationGroups && _appUserGroups.Any(x => x.IsUnresolved);

        /// <summary>
        /// The working set of assignments shown in the table. Edits change only this list until
        /// HandleSubmit sends it.
        /// </summary>
        private List<AppUserGroup> _appUserGroups = new List<AppUserGroup>();
        private SimpleTable<AppUserGroup>? _table;

        private OrganizationUserUi[] _collectionUsers = [];
        private ExchangeAccountUi[] _allGroups = [];
        /// <summary>
        /// Account ids picked in the dropdown but not yet added. AddUsersToApp consumes them and
        /// clears them.
        /// </summary>
        private int[] _accountIdsToAdd = Array.Empty<int>();
        private bool _isSaving = false;
        /// <summary>
        /// Cache for CollectionUserGroups. It is set to null after every change to _appUserGroups
        /// so the assigned flags are rebuilt on the next read.
        /// </summary>
        private DropdownSelectorGroup<int>[]? _collectionUserGroups;
        private DropdownSelectorGroup<int>[]? CollectionUserGroups
        {
            get
            {
                // Built lazily, once per reset, so each item's assigned flag matches the current
                // rows.
                if (_collectionUserGroups == null && _collectionUsers != null && _allGroups != null)
                {
                    DropdownSelectorItem<int>[] users = _collectionUsers.Select(x => new DropdownSelectorItem<int>(
                        x.AccountId,
                        $"{x.DisplayName} ({x.UserPrincipalName})",
                        IsAssigned(x.AccountId, x.AccountName, isGroup: false)
                    )).ToArray();

                    DropdownSelectorItem<int>[] groups = _allGroups.Select(x => new DropdownSelectorItem<int>(
                        x.AccountId,
                        $"{x.DisplayName}",
                        IsAssigned(x.AccountId, x.AccountName, isGroup: true)
                    )).ToArray();

                    // The Groups section appears only when organization groups may be picked.
                    // Otherwise groups is empty anyway, because LoadData skips loading them.
                    _collectionUserGroups = CanPickOrganizationGroups
                        ? new[]
                        {
                            new DropdownSelectorGroup<int>(LocalizationHelper.Localize<EditRemoteApplicationModalDialog>(this, "Users"), users),
                            new DropdownSelectorGroup<int>(LocalizationHelper.Localize<EditRemoteApplicationModalDialog>(this, "Groups"), groups)
                        }
                        : new[]
                        {
                            new DropdownSelectorGroup<int>(LocalizationHelper.Localize<EditRemoteApplicationModalDialog>(this, "Users"), users)
                        };
                }

                return _collectionUserGroups;
            }
        }

        /// <summary>
        /// Matches by id only when the row has a positive id. Unresolved rows keep the default id 0
        /// and can match only by a case-insensitive name. Unresolved rows have no User, so they
        /// count as groups. For example, a row "Sales" with id 0 makes IsAssigned(7, "sales",
        /// isGroup: true) true.
        /// </summary>
        private bool IsAssigned(int accountId, string? accountName, bool isGroup)
        {
            return _appUserGroups.Any(x =>
                x.IsGroup == isGroup &&
                (
                    (x.AccountId > 0 && x.AccountId == accountId)
                    || (!string.IsNullOrEmpty(accountName) && string.Equals(x.AccountName, accountName, StringComparison.OrdinalIgnoreCase))
                ));
        }

        private Task OnUserGroupsSelectionChanged(IReadOnlyList<int> values)
        {
            _accountIdsToAdd = values.ToArray();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Adding needs at least one pending selection and no save in progress.
        /// </summary>
        private bool CanAddUsers
        {
            get
            {
                return !_isSaving && _accountIdsToAdd.Any();
            }
        }

        /// <summary>
        /// Nothing happens if the modal reference is not set yet. Data is loaded before the dialog
        /// opens, so it never shows stale rows.
        /// </summary>
        public async Task OpenDialog(string appAlias)
        {
            if (_modal != null)
            {
                await LoadData(appAlias);

                await _modal.OpenDialog();
            }
        }

        private async Task RemoveUserFromApp(AppUserGroup userGroup)
        {
            if (_isSaving)
                return;

            // Removal waits for a browser confirmation that shows the row's display name.
            // Cancelling leaves the list unchanged.
            var confirmed = await JsHelper.Confirm(JS,
                string.Format(LocalizationHelper.Localize<EditRemoteApplicationModalDialog>(this, "Message_ConfirmRemoveUserFromApp"), userGroup.DisplayName),
                iconClass: I.Class(IconUi.Close));
            if (!confirmed)
                return;

            RemoveAssignedUsers([userGroup]);
            await RefreshTable();
        }

        /// <summary>
        /// List.Remove compares by reference here, because AppUserGroup does not override Equals.
        /// Callers must pass the row objects held in _appUserGroups.
        /// </summary>
        private void RemoveAssignedUsers(IEnumerable<AppUserGroup> userGroups)
        {
            foreach (var userGroup in userGroups)
            {
                _appUserGroups.Remove(userGroup);
            }

            _collectionUserGroups = null;
        }

        private async Task HandleSubmit()
        {
            // Guards against double submits, and blocks saving while hidden unresolved assignments
            // exist.
            if (_isSaving || HasHiddenAssignments)
                return;

            _isSaving = true;

            try
            {
                // The spinner is disposed when the try block exits, before the failure toast in
                // catch is shown.
                await using var spinner = await JsHelper.ShowSpinner(JS);

                // Relies on LoadData having set CurrentApp. Resolved rows write the matched
                // account's AccountName, which may differ from the stored text, such as
                // "dom\jsmith". Unresolved rows write their original text back.
                CurrentApp!.UserGroups = _appUserGroups.Select(x => x.AccountName).ToArray();

                var data = new EditCollectionRemoteAppSettingsUi()
                {
                    OrgItemId = OrgItemId,
                    CollectionId = CollectionId,
                    RemoteApplication = CurrentApp
                };

                await CollectionController.UpdateRdsCollectionRemoteApplicationSettings(data);
                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<EditRemoteApplicationModalDialog>(this, "Message_SaveCollectionApplicationsSettingsSuccess"));
                // The result is recorded before closing, because CloseDialog clears CurrentApp and
                // OnClosed reads these fields to notify the parent.
                _hadSuccessfulSave = true;
                _savedApplication = CurrentApp;
                await CloseDialog();
            }
            catch (Exception ex)
            {
                // On failure the dialog stays open with the edits kept, and _hadSuccessfulSave
                // stays false, so closing later notifies no one.
                await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<EditRemoteApplicationModalDialog>(this, "Message_SaveCollectionApplicationsSettingsFailed"));
            }
            finally
            {
                _isSaving = false;
            }
        }

        private async Task LoadData(string appAlias)
        {
            // Clears any earlier save so that closing this session does not report it again.
            _hadSuccessfulSave = false;
            _savedApplication = null;

            var app = await CollectionController.GetCollectionRemoteApplication(OrgItemId, CollectionId, appAlias);

            var users = await CollectionController.GetRdsCollectionUsers(CollectionId);
            // Organization groups are fetched only when they may be picked. Otherwise an empty
            // array is used.
            var groups = CanPickOrganizationGroups
                ? await CollectionController.GetOgranizationGroups(OrgItemId)
                : [];

            SetApplicationData(app, users, groups);

            // RefreshTable does nothing until _table is set, so a render is requested first.
            StateHasChanged();

            await RefreshTable();
        }

        private void SetApplicationData(RemoteApplicationUi app, OrganizationUserUi[] users, ExchangeAccountUi[] groups)
        {
            CurrentApp = app;
            _collectionUsers = users;
            _allGroups = groups;
            _appUserGroups = MapAssignedUserGroups(app.UserGroups, users, groups);
            _accountIdsToAdd = [];
            // Pending selections from a previous session are also dropped above, so they cannot be
            // added to this application.
            _collectionUserGroups = null; //Reinitialize on use
        }

        /// <summary>
        /// Resolves each stored assignment name to a collection user first, then an organization
        /// group; a name matching neither is kept as an unresolved row so saving writes it back
        /// unchanged. Matching lowercases both sides and also tries the part after the last
        /// backslash, so "dom\jsmith" can match a user whose SamAccountName, or UPN part before
        /// "@", is "jsmith". Users and groups are matched on whole names only, so one whose name
        /// merely includes that text is not taken.
        /// </summary>
        public static List<AppUserGroup> MapAssignedUserGroups(
                IEnumerable<string> userGroups,
                IReadOnlyCollection<OrganizationUserUi> collectionUsers,
                IReadOnlyCollection<ExchangeAccountUi> groups
            )
        {
            var result = new List<AppUserGroup>();

            foreach (var userGroup in userGroups)
            {
                // Lowercasing both sides makes every comparison below case-insensitive. A
                // candidate with a null name yields null and never matches.
                var accName = userGroup.ToLowerInvariant();
                var splitted = accName.Split('\\').Last();

                // FirstOrDefault takes the first match in list order when several users fit. Users
                // are tried before groups, so a name valid for both becomes a user row.
                var user = collectionUsers.FirstOrDefault(x =>
                    accName.Equals(x.AccountName?.ToLowerInvariant()) ||
                    accName.Equals(x.SamAccountName?.ToLowerInvariant()) ||
                    splitted.Equals(x.SamAccountName?.ToLowerInvariant()) ||
                    accName.Equals(x.UserPrincipalName?.ToLowerInvariant()) ||
                    splitted.Equals(x.UserPrincipalName?.ToLowerInvariant().Split('@')[0])
                );

                if (user != null)
                {
                    result.Add(MapUser(user));
                    continue;
                }

                // Reached only when no collection user matched. The same five comparisons apply
                // against the groups.
                var group = groups.FirstOrDefault(x =>
                    accName.Equals(x.AccountName?.ToLowerInvariant()) ||
                    accName.Equals(x.SamAccountName?.ToLowerInvariant()) ||
                    splitted.Equals(x.SamAccountName?.ToLowerInvariant()) ||
                    accName.Equals(x.UserPrincipalName?.ToLowerInvariant()) ||
                    splitted.Equals(x.UserPrincipalName?.ToLowerInvariant().Split('@')[0])
                );

                if (group != null)
                {
                    result.Add(MapGroup(group));
                    continue;
                }

                // The original, un-lowercased text is kept as both account and display name, so
                // saving returns it exactly as stored.
                result.Add(new AppUserGroup
                {
                    AccountName = userGroup,
                    DisplayName = userGroup,
                    IsUnresolved = true
                });
            }

            return result;
        }

        private static AppUserGroup MapGroup(ExchangeAccountUi group)
        {
            return new AppUserGroup
            {
                AccountId = group.AccountId,
                AccountName = group.AccountName,
                DisplayName = group.DisplayName
            };
        }

        private static AppUserGroup MapUser(OrganizationUserUi user)
        {
            return new AppUserGroup
            {
                AccountId = user.AccountId,
                AccountName = user.AccountName,
                User = user,
                DisplayName = $"{user.DisplayName} ({user.UserPrincipalName})"
            };
        }

        /// <summary>
        /// A table row. A row with no User is treated as a group, and that includes unresolved
        /// names.
        /// </summary>
        public class AppUserGroup
        {
            public int AccountId { get; set; }
            public string AccountName { get; set; }
            public bool IsGroup => User == null;
            public bool IsAdmin => User?.IsAdmin ?? false;
            public string DisplayName { get; set; }
            public OrganizationUserUi? User { get; set; }
            public bool IsUnresolved { get; set; }
        }

        /// <summary>
        /// Does nothing if the instructions dialog has not been rendered.
        /// </summary>
        private async Task OpenSetupInstructions(OrganizationUserUi user)
        {
            if (_setupInstructionsModal != null)
                await _setupInstructionsModal.OpenDialog(user);
        }

        /// <summary>
        /// Each pending id is looked up among collection users first, then groups, so an id found
        /// in both becomes a user row. Ids found in neither are ignored. Accounts already present,
        /// by id or name, are skipped, so repeated adds create no duplicates.
        /// </summary>
        private async Task AddUsersToApp()
        {
            foreach (var toAdd in _accountIdsToAdd)
            {
                var user = _collectionUsers.FirstOrDefault(u => u.AccountId == toAdd);
                if (user != null)
                {
                    if (!IsAssigned(user.AccountId, user.AccountName, isGroup: false))
                    {
                        _appUserGroups.Add(MapUser(user));
                    }
                    continue;
                }

                var group = _allGroups.FirstOrDefault(u => u.AccountId == toAdd);
                if (group != null && !IsAssigned(group.AccountId, group.AccountName, isGroup: true))
                {
                    _appUserGroups.Add(MapGroup(group));
                }
            }

            _accountIdsToAdd = [];
            _collectionUserGroups = null; //Reinitialize on use

            await RefreshTable();
        }

        private async Task RefreshTable()
        {
            if (_table != null)
            {
                // A copy of the list is passed, so the table does not hold the working list
                // itself.
                await _table.ReplaceData(_appUserGroups.ToArray());
            }
        }

        private async Task CloseDialog()
        {
            if (_modal != null)
            {
                // Clearing CurrentApp means a later HandleSubmit needs a fresh LoadData.
                CurrentApp = null;
                await _modal.Close();
            }
        }

        /// <summary>
        /// Runs after any close, but acts only after a successful save. The flags are cleared
        /// first, so a second close does not notify again.
        /// </summary>
        private async Task OnClosed()
        {
            if (!_hadSuccessfulSave)
                return;

            _hadSuccessfulSave = false;
            var savedApplication = _savedApplication;
            _savedApplication = null;

            // OnApplicationSaved is preferred and receives the saved application.
            // OnHadSuccessfulUpdate is the fallback, so at most one callback fires.
            if (OnApplicationSaved.HasDelegate && savedApplication != null)
            {
                await OnApplicationSaved.InvokeAsync(savedApplication);
            }
            else if (OnHadSuccessfulUpdate.HasDelegate)
            {
                await OnHadSuccessfulUpdate.InvokeAsync();
            }
        }
    }
}
