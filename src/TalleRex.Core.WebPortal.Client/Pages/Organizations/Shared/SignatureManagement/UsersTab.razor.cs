/*
 * Backs a Blazor tab that edits which organization users carry one email signature. Initialization
 * loads the organization's users once, keeps those whose account ids the controller reports for
 * this signature, and also loads the group accounts and the signature name. The add and remove
 * actions change only the local list and reload the table, and nothing is saved until SubmitAsync
 * rebuilds the model from that list and sends it through BackgroundActions. Setting a default or
 * default-reply signature calls the controller at once for one user and then updates that user's
 * local copy.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared.SignatureManagement
{
    public partial class UsersTab
    {
        [Parameter]
        public int PackageId { get; set; }
        [Parameter]
        public int OrgItemId { get; set; }
        [Parameter]
        public int SignatureId { get; set; }
        [Parameter]
        public Control UsersControl { get; set; }
        [Parameter]
        public Control EditControl { get; set; }
        [Parameter]
        public Control RedirectControl { get; set; }
        [CascadingParameter]
        private BackgroundActions BackgroundActions { get; set; } = null!;
        [Inject]
        public IJSRuntime JS { get; set; } = null!;
        [Inject]
        public IOrganizationSignatureController Controller { get; set; } = null!;
        /// <summary>
        /// True while OnInitializedAsync is fetching data, and set back to false only after every
        /// load call has returned.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Rebuilt by PopulateModel just before each submit, so whatever it held earlier is never
        /// sent.
        /// </summary>
        private EmailSignatureUsersUi _model = new();
        /// <summary>
        /// Working set of users shown in the table; the add and remove handlers edit it, and
        /// SubmitAsync sends its account ids.
        /// </summary>
        private List<OrganizationUserUi> _usersWithSignature = new();
        private SimpleTable<OrganizationUserUi> _table;
        /// <summary>
        /// Full user list of the organization; every other user list here is drawn from it by
        /// account id.
        /// </summary>
        private OrganizationUserUi[] _organizationUsers = Array.Empty<OrganizationUserUi>();
        /// <summary>
        /// Account ids picked in the selector; AddUsersAsync resolves them against
        /// _organizationUsers and then clears them.
        /// </summary>
        private int[] _accountIdsToAdd = Array.Empty<int>();
        private EmailSignatureGroupAccountUi[] _groupAccounts = Array.Empty<EmailSignatureGroupAccountUi>();
        private string? _signatureName;

        protected override async Task OnInitializedAsync()
        {
            _isLoading = true;
            // Кэшируем - единственный источник пользователей для фильтрации
            if (!_organizationUsers.Any())
            {
                _organizationUsers = await Controller.GetOrganizationUsers(OrgItemId);
            }

            // Получаем пользователей, у которых уже есть сигнатура
            var accountsWithSignature = await Controller.GetOrganizationAccountsBySignatureId(OrgItemId, SignatureId);
            // An account reported for the signature but absent from _organizationUsers is dropped
            // here.
            _usersWithSignature = _organizationUsers
                .Where(u => accountsWithSignature.Contains(u.AccountId))
                .ToList();

            _groupAccounts = await Controller.GetEmailSignatureGroupAccounts(OrgItemId, SignatureId);

            // Получаем название сигнатуры
            var signature = await Controller.GetEmailSignatureById(SignatureId);
            // If no signature comes back, the name stays null.
            _signatureName = signature?.Name;

            await base.OnInitializedAsync();
            _isLoading = false;
        }

        private async Task SubmitAsync()
        {
            // The model must be rebuilt first so the submitted ids match the current table,
            // including adds and removals not yet saved.
            PopulateModel();
            await BackgroundActions.RunActionAsync(async () =>
            {
                await Controller.UpdateUsersWithSignature(_model);
            }, LocalizationHelper.Localize<UsersTab>(this, "Init.UpdateUsers"),
             LocalizationHelper.Localize<UsersTab>(this, "Success.UpdateUsers"),
             LocalizationHelper.Localize<UsersTab>(this, "Error.UpdateUsers"));
        }

        private void PopulateModel()
        {
            _model = new EmailSignatureUsersUi
            {
                OrgItemId = OrgItemId,
                SignatureId = SignatureId,
                AccountIds = _usersWithSignature.Select(u => u.AccountId).ToList(),
            };
        }

        private string BuildEditGroupPage(int groupId)
        {
            // Builds the link to the group edit page, with the group id passed as the Id query
            // parameter in invariant culture, so group 42 becomes "42".
            return UrlInfo.BuildUrl(Control.SpaceExchangeOnline_EmailSignatureGroupEdit, null, PackageId, OrgItemId, new QueryParams
            {
                [QueryParam.Id] = groupId.ToString(CultureInfo.InvariantCulture),
            });
        }

        /// <summary>
        /// Each selector item is disabled when its user is already in the working set, so only new
        /// users can be picked; a user with AccountId 5 shows as "DisplayName (UserPrincipalName)"
        /// with value "5".
        /// </summary>
        private Select2Item[] GetOrganizationUsers()
        {
            // Используем пользователей, которые уже загружены в OnInitializedAsync
            return _organizationUsers
                .Select(x => new Select2Item
                {
                    Value = x.AccountId.ToString(CultureInfo.InvariantCulture),
                    Text = $"{x.DisplayName} ({x.UserPrincipalName})",
                    Disabled = SelectItemShouldBeDisabled(x)
                })
                .ToArray();
        }

        private async Task RemoveSelectedUsersAsync()
        {
            if (await JsHelper.Confirm(JS, LocalizationHelper.Localize<UsersTab>(this, "Message.ConfirmRemoveUsers")))
            {
                // Runs only after the user confirms; selected rows leave the local list only, and
                // the change reaches the server only on submit.
                foreach (var user in _table.Selected)
                {
                    _usersWithSignature.Remove(user);
                }
                await RefreshTable();
            }
        }

        private async Task RemoveUserAsync(OrganizationUserUi user)
        {
            if (await JsHelper.Confirm(JS, LocalizationHelper.Localize<UsersTab>(this, "Message.ConfirmRemoveUser")))
            {
                _usersWithSignature.Remove(user);
                await RefreshTable();
            }
        }

        private async Task AddUsersAsync()
        {
            // Each picked id is mapped to the first organization user with that account id.
            var users = _accountIdsToAdd
                .Select(x => _organizationUsers.First(u => u.AccountId == x))
                .ToList();

            _usersWithSignature.AddRange(users);
            // Clearing the picked ids after adding keeps the same ids from being added again on
            // the next click.
            _accountIdsToAdd = Array.Empty<int>();
            await RefreshTable();
        }

        private async Task RefreshTable()
        {
            // _table may still be null, and in that case there is nothing to reload.
            if (_table != null)
            {
                await _table.Reload(true);
            }
        }

        private bool IsDefaultSignature(OrganizationUserUi user)
        {
            // True when the user's default signature is this tab's signature, for example
            // EmailSignatureId 7 with SignatureId 7.
            return user.EmailSignatureId == SignatureId;
        }

        private bool IsDefaultReplySignature(OrganizationUserUi user)
        {
            return user.EmailReplySignatureId == SignatureId;
        }

        private async Task SetDefaultSignatureAsync(OrganizationUserUi user)
        {
            try
            {
                await BackgroundActions.RunActionAsync(async () =>
                {
                    await Controller.SetDefaultSignature(OrgItemId, SignatureId, user.AccountId);
                }, LocalizationHelper.Localize<UsersTab>(this, "Init.SetDefaultSignature"),
                 LocalizationHelper.Localize<UsersTab>(this, "Success.SetDefaultSignature"), "");
                // The local user changes only after the call returns without throwing, so the
                // table shows the new default without reloading from the server; any exception
                // goes to the catch and is shown as a toast.
                user.EmailSignatureId = SignatureId;
                await RefreshTable();
            }
            catch (Exception ex)
            {
                await JsHelper.ToastError(JS, ex.Message);
            }
        }

        private async Task SetDefaultReplySignatureAsync(OrganizationUserUi user)
        {
            try
            {
                await BackgroundActions.RunActionAsync(async () =>
                {
                    await Controller.SetDefaultReplySignature(OrgItemId, SignatureId, user.AccountId);
                }, LocalizationHelper.Localize<UsersTab>(this, "Init.SetDefaultReplySignature"),
                 LocalizationHelper.Localize<UsersTab>(this, "Success.SetDefaultReplySignature"), "");
                // Same order as the default case: the reply signature id is set locally only after
                // the controller call has returned.
                user.EmailReplySignatureId = SignatureId;
                await RefreshTable();
            }
            catch (Exception ex)
            {
                await JsHelper.ToastError(JS, ex.Message);
            }
        }

        private bool SelectItemShouldBeDisabled(OrganizationUserUi user)
        {
            // Compares by account id rather than by reference, so a user counts as present even
            // when held as a different object.
            return _usersWithSignature.ToArray().Any(u => u.AccountId == user.AccountId);
        }
    }
}
