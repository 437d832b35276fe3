/*
 * Code-behind for a Blazor authentication-settings panel that edits a shared
 * AzureSecuritySettingsUi model. On initialization it loads the organization's global
 * administrators into dropdown items. If Exchange Online exists for the package, it then reads the
 * modern-authentication state into the model. Whether or not loading succeeds, the finally block
 * marks the component loaded and notifies the parent through OnLoaded. Excluded-user selections
 * are written straight back into the model.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components
{
    public partial class AuthenticationSettings
    {
        [Inject]
        private IExchangeOnlineSharedController ExchangeOnlineSharedController { get; set; } = null!;

        [Inject]
        private IOrganizationSharedController OrganizationSharedController { get; set; } = null!;

        [Inject]
        private IAzureSecuritySettingsController AzureSecuritySettingsController { get; set; } = null!;

        [Inject]
        private IStringLocalizer<AuthenticationSettings> L { get; set; } = null!;

        [Parameter, EditorRequired]
        public required AzureSecuritySettingsUi Model { get; set; }

        [Parameter, EditorRequired]
        public int PackageId { get; set; }

        [Parameter, EditorRequired]
        public int UserId { get; set; }

        [Parameter, EditorRequired]
        public int OrgItemId { get; set; }

        [Parameter]
        public EventCallback<bool> OnLoaded { get; set; }

        [Parameter]
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Starts empty so the dropdown can render before the administrator lookup finishes, and
        /// stays empty if that lookup throws.
        /// </summary>
        private DropdownSelectorItem<string>[] _globalAdministratorItems = [];
        private bool _isLoaded;

        /// <summary>
        /// Rebuilt from the localizer on every access; SortedDictionary orders the entries by enum
        /// value, not by label.
        /// </summary>
        private SortedDictionary<AzureSecurityLocationsType, string> LocationsTypesDictionary => new()
        {
            [AzureSecurityLocationsType.All] = L["LocationsTypeAll"],
            [AzureSecurityLocationsType.Selected] = L["LocationsTypeSelected"],
            [AzureSecurityLocationsType.NoneLocation] = L["LocationsTypeNone"]
        };

        /// <summary>
        /// Same localized entries minus NoneLocation, for choices where "none" is not allowed.
        /// </summary>
        private SortedDictionary<AzureSecurityLocationsType, string> LocationsTypesWithoutNoneDictionary => new(LocationsTypesDictionary
            .Where(x => x.Key != AzureSecurityLocationsType.NoneLocation)
            .ToDictionary(kvp => kvp.Key, kvp => kvp.Value));

        protected override async Task OnInitializedAsync()
        {
            try
            {
                var accounts = await OrganizationSharedController.GetOrganizationGlobalAdministratorUsers(OrgItemId);
                // The value is the Azure object id. The label appends the principal name in
                // parentheses when present, so "Admin" with "u1" gives "Admin (u1)", and an empty
                // principal name gives "Admin " with a trailing space.
                _globalAdministratorItems = accounts.Select(item => new DropdownSelectorItem<string>(
                    item.AzureObjectId,
                    $"{item.DisplayName} {(string.IsNullOrEmpty(item.UserPrincipalName) ? string.Empty : $"({item.UserPrincipalName})")}")).ToArray();
                // Runs after the administrator load, so a failure there skips the
                // modern-authentication check as well.
                await BindO365ModernAuthentication();
            }
            finally
            {
                // Set in finally so the loaded state and the parent callback happen even when a
                // controller call throws.
                _isLoaded = true;

                if (OnLoaded.HasDelegate)
                {
                    await OnLoaded.InvokeAsync();
                }
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Copies the list into a new array, so the model never holds the selector's list instance.
        /// </summary>
        private void OnExcludeUsersChanged(IReadOnlyList<string> values) =>
            Model.EmsSettingsBlockLegacyAuthenticationExcludeUsers = values.ToArray();

        private async Task BindO365ModernAuthentication()
        {
            // Without Exchange Online the visibility flag stays at whatever the model already
            // held.
            if (!await ExchangeOnlineSharedController.IsExchangeOnlineExists(PackageId))
            {
                return;
            }

            try
            {
                Model.EmsSettingsEnableO365ModernAuthentication =
                    await AzureSecuritySettingsController.IsOrganizationModernAuthenticationEnabled(OrgItemId);
                // Set only after the read succeeds; any exception is swallowed and leaves the flag
                // unchanged.
                Model.EmsSettingsO365ModernAuthenticationVisible = true;
            }
            catch
            {
            }
        }
    }
}
