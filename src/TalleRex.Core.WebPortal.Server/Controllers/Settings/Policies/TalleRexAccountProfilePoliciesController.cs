/*
 * Exposes authorized POST endpoints for customer, reseller and peer account profile policies, each
 * kept as user settings under its own key. Getters read either the user's settings or, through
 * GetUserHostSettings, the host settings under the same key. Saving writes the incoming model
 * unchanged with CurrentControl and then returns a fresh read. The reseller save first compares
 * three flags with the stored values and writes an audit entry before saving. The parameterless
 * boolean endpoints return the users proxy's answers as they are.
 */
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.EnterpriseServer.Base.Users;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies
{
    [ApiController]
    [Route("api/Settings/Policies/[controller]/[action]")]
    [Authorize]
    public class TalleRexAccountProfilePoliciesController : ControllerBaseExt, ITalleRexAccountProfilePoliciesController
    {
        /// <summary>
        /// Handles all policy reads and writes in this controller; audit entries and the boolean
        /// flags go through Proxies.
        /// </summary>
        private readonly UserSettingsService _userSettingsService;

        /// <summary>
        /// Passed to every UpdateUserSettings call here.
        /// </summary>
        private static Control CurrentControl =>
            Control.UserAccountPolicySettings_EditSettings;

        public TalleRexAccountProfilePoliciesController(
            IProxyProvider proxies,
            AuthorizedUserProvider authorizedUser,
            UserSettingsService userSettingsService
        ) : base(proxies, authorizedUser)
        {
            _userSettingsService = userSettingsService;
        }

        [HttpPost]
        public async Task<AccountProfilePolicyUi> GetCustomerAccountProfilePolicySettings(int userId)
        {
            var settings = await _userSettingsService
                .GetUserSettings<AccountProfilePolicyUi>(userId, UserSettings.TALLEREX_CUSTOMER_ACCOUNT_PROFILE_POLICY);

            return settings;
        }

        [HttpPost]
        public async Task<AccountProfilePolicyUi> GetCustomerAccountProfilePolicyHostSettings(int userId)
        {
            // Same key as GetCustomerAccountProfilePolicySettings, but read through
            // GetUserHostSettings instead of GetUserSettings.
            var settings = await _userSettingsService
                .GetUserHostSettings<AccountProfilePolicyUi>(userId, UserSettings.TALLEREX_CUSTOMER_ACCOUNT_PROFILE_POLICY);

            return settings;
        }

        [HttpPost]
        public async Task<AccountProfilePolicyUi> SaveCustomerAccountProfilePolicySettings(int userId, AccountProfilePolicyUi policyModel)
        {
            // The incoming model is stored as sent, with no merge with previously stored values.
            await _userSettingsService.UpdateUserSettings(userId,
                UserSettings.TALLEREX_CUSTOMER_ACCOUNT_PROFILE_POLICY, policyModel,
                CurrentControl);
            return await GetCustomerAccountProfilePolicySettings(userId);
        }

        [HttpPost]
        public async Task<ResellerPolicyUi> GetResellerAccountProfilePolicySettings(int userId)
        {
            // The reseller key is read as ResellerPolicyUi here, while the host-settings getter
            // below reads the same key as AccountProfilePolicyUi.
            var settings = await _userSettingsService
                .GetUserSettings<ResellerPolicyUi>(userId, UserSettings.TALLEREX_RESELLER_ACCOUNT_PROFILE_POLICY);

            return settings;
        }

        [HttpPost]
        public async Task<AccountProfilePolicyUi> GetResellerAccountProfilePolicyHostSettings(int userId)
        {
            var settings = await _userSettingsService
                .GetUserHostSettings<AccountProfilePolicyUi>(userId, UserSettings.TALLEREX_RESELLER_ACCOUNT_PROFILE_POLICY);

            return settings;
        }

        [HttpPost]
        public async Task<ResellerPolicyUi> SaveResellerAccountProfilePolicySettings(int userId, ResellerPolicyUi policyModel)
        {
            // The stored values are loaded before anything is written, so the comparison below is
            // against the state before this save.
            var currentSettings = await _userSettingsService.GetUserSettings<ResellerPolicyUi>(userId, UserSettings.TALLEREX_RESELLER_ACCOUNT_PROFILE_POLICY);
            
            // The audit entry names the signed-in user from GetUser, not the user whose policy is
            // being changed.
            var authorizedUser = await AuthorizedUser.GetUser();
            var changes = new List<string>();
            
            // Each differing flag adds one entry. For example, stored false and sent true gives
            // "Allow Reseller to edit template: False -> True".
            if (currentSettings.AllowResellerToEditTemplate != policyModel.AllowResellerToEditTemplate)
            {
                changes.Add($"Allow Reseller to edit template: {currentSettings.AllowResellerToEditTemplate} -> {policyModel.AllowResellerToEditTemplate}");
            }
            if (currentSettings.AllowResellerToCreateCustomPlans != policyModel.AllowResellerToCreateCustomPlans)
            {
                changes.Add($"Allow Reseller to create custom plans: {currentSettings.AllowResellerToCreateCustomPlans} -> {policyModel.AllowResellerToCreateCustomPlans}");
            }
            if (currentSettings.AllowCustomerCreation != policyModel.AllowCustomerCreation)
            {
                changes.Add($"Allow Customer Creation: {currentSettings.AllowCustomerCreation} -> {policyModel.AllowCustomerCreation}");
            }
            
            // Entries are joined with "; ". With two changed flags the text reads "Allow Reseller
            // to edit template: False -> True; Allow Customer Creation: True -> False".
            if (changes.Count > 0)
            {
                var changesList = string.Join("; ", changes);
                
                await Proxies.AuditLog.WriteInfoAsync(
                    "SETTINGS",
                    "UPDATE_RESELLER_POLICY",
                    "Reseller Policy Settings",
                    $"User: {authorizedUser.Username}, UserID: {authorizedUser.UserId}, Changes: {changesList}"
                );
            }
            else
            {
                // An audit entry is written even when none of the three flags differ, marked
                // NoChanges. Changes to other fields are not listed in either branch.
                await Proxies.AuditLog.WriteInfoAsync(
                    "SETTINGS",
                    "UPDATE_RESELLER_POLICY",
                    "Reseller Policy Settings",
                    $"User: {authorizedUser.Username}, UserID: {authorizedUser.UserId}, NoChanges: true"
                );
            }
            
            // The write comes after the audit call, so if the audit call throws, the policy is not
            // saved.
            await _userSettingsService.UpdateUserSettings(userId,
                UserSettings.TALLEREX_RESELLER_ACCOUNT_PROFILE_POLICY, policyModel,
                CurrentControl);
            
            // Returns the re-read stored value rather than the submitted model.
            return await GetResellerAccountProfilePolicySettings(userId);
        }

        [HttpPost]
        public async Task<PeerAccountProfilePolicyUi> GetPeerAccountProfilePolicySettings(int userId)
        {
            // The settings key for peers is obtained per user from the server, whereas saving
            // always writes to TALLEREX_PEER_ACCOUNT_PROFILE_POLICY.
            var settings = await _userSettingsService.GetUserSettings<PeerAccountProfilePolicyUi>(
                userId, await Proxies.Users.GetPeerPolicyAsync(userId));

            return settings;
        }

        [HttpPost]
        public async Task<PeerAccountProfilePolicyUi> SavePeerAccountProfilePolicySettings(int userId, PeerAccountProfilePolicyUi policyModel)
        {
            await _userSettingsService.UpdateUserSettings(userId,
                UserSettings.TALLEREX_PEER_ACCOUNT_PROFILE_POLICY, policyModel,
                CurrentControl);
            // The re-read uses the key resolved by GetPeerPolicyAsync, so the returned value shows
            // this save only when that key is TALLEREX_PEER_ACCOUNT_PROFILE_POLICY.
            return await GetPeerAccountProfilePolicySettings(userId);
        }
        
        /// <summary>
        /// This and the following flag endpoints take no user id and return the users proxy's
        /// result unchanged.
        /// </summary>
        [HttpPost]
        public async Task<bool> IsHostingPlansHiddenForResellers()
        {
            return await Proxies.Users.IsHostingPlansHiddenForResellersAsync();
        }
        
        [HttpPost]
        public async Task<bool> IsPeerRolesHiddenForResellers()
        {
            return await Proxies.Users.IsPeerRolesHiddenForResellersAsync();
        }
        [HttpPost]
        public async Task<bool> IsHostingAddOnsHiddenForResellers()
        {
            return await Proxies.Users.IsHostingAddOnsHiddenForResellersAsync();
        }
        [HttpPost]
        public async Task<bool> IsSpaceAddOnsQuotaOverrideHiddenForResellers()
        {
            return await Proxies.Users.IsSpaceAddOnsQuotaOverrideHiddenForResellersAsync();
        }
        [HttpPost]
        public async Task<bool> IsListChildCustomersInParentCustomerLists()
        {
            return await Proxies.Users.IsListChildCustomersInParentCustomerListsAsync();
        }
    }
}
