/*
 * Creates or edits one user of a website's secured folders. An empty name query value means a new
 * user; otherwise the user is loaded through the website controller and the group table is
 * refreshed, after which OnRefreshed ticks the rows matching the user's groups. SaveAsync requires
 * a password unless an existing user keeps their current one, copies the ticked groups into the
 * model, sends the update, shows a toast and returns to the website's secured folders tab.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.Websites.SecuredFolders
{
    [Route("/web/websites/add-edit-user")]
    [Layout(typeof(MainLayout))]
    public partial class AddEditUser
    {
        [Inject] IconsService Icon { get; set; } = default!;
        [Inject] NavigationManager Nav { get; set; } = default!;
        [Inject] IJSRuntime JS { get; set; } = default!;
        [Inject] IWebsiteController WebsiteController { get; set; } = default!;

        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int WebsiteId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "name")]
        public string? Name { get; set; }

        private Dto.Web.WebUserUi _model = new();
        private SimpleTable<Dto.Web.WebGroupUi>? _groupTable;
        private PasswordBlock? _passwordRef;
        private bool _editMode;
        private bool _isLoading;

        /// <summary>
        /// The setter calls StateHasChanged so the loading state re-renders while an await is still
        /// pending.
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                StateHasChanged();
            }
        }

        protected override async Task OnInitializedAsync()
        {
            await BindUser();
            await base.OnInitializedAsync();
        }

        private async Task BindUser()
        {
            // Only a missing or empty name selects the new-user path, which sets _editMode and
            // forces a password to be entered.
            if (string.IsNullOrEmpty(Name))
            {
                _editMode = true;
                _model.UseExistingPassword = false;
                return; // New user
            }

            _model = await WebsiteController.GetSecuredUser(WebsiteId, Name);
            // Before the first render the table reference may still be null, so the call is
            // skipped in that case.
            _groupTable?.Refresh();
        }

        private async Task OnRefreshed()
        {
            if (_groupTable is null)
            {
                return;
            }

            // Rows are matched by name, so a user whose groups are ["admins"] gets only the row
            // named "admins" ticked.
            await _groupTable.SelectWhere(x => _model.Groups.Exists(g => g == x.Name));
        }

        private string GetWebsitesPageUrl()
        {
            return UrlInfo.BuildUrl(Control.SpaceWebSites_EditItem);
        }

        /// <summary>
        /// Turning the option on clears any typed password, so it is not sent along with the model.
        /// </summary>
        private void UseExistingPasswordChanged(bool value)
        {
            _model.UseExistingPassword = value;
            if (value)
            {
                _model.Password = string.Empty;
            }
        }

        async Task SaveAsync()
        {
            #region Reset validation for password
            // A new user, or an existing user not keeping their password, must supply one; for
            // example, an existing user with the option on and an empty password passes. Otherwise
            // the field gets focus and nothing is saved.
            if ((_editMode || !_model.UseExistingPassword) && string.IsNullOrEmpty(_model.Password))
            {
                if (_passwordRef is not null)
                {
                    await _passwordRef.FocusAsync();
                }

                return;
            }
            #endregion

            // With no table, the groups become an empty list and replace the ones that were
            // loaded.
            _model.Groups = _groupTable?.Selected.Select(x => x.Name).ToList() ?? new();

            try
            {
                IsLoading = true;
                await WebsiteController.UpdateSecuredUser(WebsiteId, _model);
                await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "UpdateSecureUserSuccess"));

                // Redirect back to the website's folders tab
                RedirectBack();
            }
            catch (Exception ex)
            {
                // Show the error message and clear it after 5 seconds
                await ErrorHelper.ToastError(JS, ex);
            }
            finally
            {
                // Runs after success or failure, so the page never stays stuck in the loading
                // state.
                IsLoading = false;
            }
        }

        void RedirectBack()
        {
            // The return link carries the package id, the website id and tab=SecuredFolders.
            Nav.NavigateTo(UrlInfo.BuildUrl(
                Control.SpaceWebSites_EditItem,
                packageId: PackageId,
                queryParams: new()
                {
                    { QueryParam.Websites_ItemId, WebsiteId.ToString() },
                    { new("tab"), Dto.Web.WebsiteTabsUi.SecuredFolders.ToString() }
                }
            ));
        }
    }
}
