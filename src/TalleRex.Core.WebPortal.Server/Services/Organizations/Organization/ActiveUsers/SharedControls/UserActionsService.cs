/*
 * Builds and runs bulk actions on the user accounts selected in an organization. GetActionsList
 * starts from a fixed list of every action and removes, renames or disables entries according to
 * the package's groups and quotas, the caller's options, tenant features and the signed-in peer's
 * permissions. DoAction then sends the chosen action to one private handler per action type. Most
 * handlers call remote services through the proxy provider once per account and report the outcome
 * as a MessageEventArgs, usually built by PrepareMessageEventArgs, which picks the message type
 * from a key prefix or a negative result code and localizes the text and the per-account rows.
 * User Role assign and remove run in fixed-size chunks with detailed per-account outcomes, which
 * callers can also get directly from DoUserRoleBulkAction.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserVerification;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Connectors;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.EmailSecurity;
using TalleRex.Providers.Base.HostedSolution;
using ExchangeAccountType = TalleRex.Providers.Base.HostedSolution.ExchangeAccountType;
using TalleRex.Providers.Base.HostedSolution.Journaling;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.ResultObjects;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers.SharedControls;

/// <summary>
/// Besides the injected services, the only state kept between calls is the package context service
/// created in the constructor; every action reads its input from the options object it is given.
/// </summary>
public class UserActionsService : IScopedService
{
    private readonly IProxyProvider _proxies;
    private readonly IStringLocalizer<UserActionsService> _localize;
    private readonly AuthorizedUserProvider _authorizedUser;
    /// <summary>
    /// Built in the constructor rather than injected. GetActionsList, CheckO365UserQuotaAsync and
    /// ChangeUsersServiceLevelAsync read the cached package context through it by package id, and
    /// its Groups and Quotas decide which feature-based actions are offered and allowed.
    /// </summary>
    private readonly PackageContextService _packageContextService;
    private readonly PeerRoleService _peerRoleService;
    private readonly PhoneNumberFormattingHelper _phoneNumberFormattingHelper;
    private readonly ILogger<UserActionsService> _logger;
    /// <summary>
    /// Multiplier that turns the requested personal folder size into the integer sent to the
    /// scheduled folder task: a FolderLimitSize of 2.5 becomes 2560.
    /// </summary>
    const int OneGb = 1024;

    /// <summary>
    /// Number of accounts sent to the provider in one call of a User Role bulk action.
    /// </summary>
    public const int UserRolesBulkChunkSize = 25;

    /// <summary>
    /// PrepareMessageEventArgs inspects these prefixes to choose Error, Warning or Success. A key
    /// that starts with none of them produces a Success message, so every error key passed in must
    /// keep the "Error." prefix.
    /// </summary>
    private const string ErrorMessagePrefix = "Error.";
    private const string WarningMessagePrefix = "Warning.";
    private const string SuccessMessagePrefix = "Success.";

    public const string IncorrectFolderRegexPattern = @"Can't find mailbox folder ""[^\\]+\\(?<folder>.+)""\. Please make sure you typed the name correctly\.";
    /// <summary>
    /// Per-account status keys set by RemovePersonalFolderAsync. PrepareBulkResult treats only the
    /// success key and the missing-folder warning key as a clean outcome.
    /// </summary>
    public const string ERROR_GROUP_ACTION_PERSONAL_FOLDER = "Error.ERROR_GROUP_ACTION_PERSONAL_FOLDER";
    public const string SUCCESS_GROUP_ACTION_PERSONAL_FOLDER = "Success.SUCCESS_GROUP_ACTION_PERSONAL_FOLDER";
    public const string ERROR_ENABLE_PERSONAL_FOLDER_SPACE_LIMIT = "Error.ERROR_ENABLE_PERSONAL_FOLDER_SPACE_LIMIT";
    public const string ERROR_ENABLE_PERSONAL_FOLDER_NUMBER_LIMIT = "Error.ERROR_ENABLE_PERSONAL_FOLDER_NUMBER_LIMIT";
    /// <summary>
    /// Because of its "Warning." prefix, a folder that does not exist is not counted as a failure
    /// by PrepareBulkResult and does not make PrepareMessageEventArgs report an error.
    /// </summary>
    public const string WARNING_DISABLE_PERSONAL_FOLDER_NOT_EXIST = "Warning.ERROR_DISABLE_PERSONAL_FOLDER_NOT_EXIST";

    /// <summary>
    /// httpContextAccessor is not stored. It is only handed to the PackageContextService built
    /// here, so that service can resolve the package context for the current request.
    /// </summary>
    public UserActionsService(IProxyProvider proxies, IStringLocalizer<UserActionsService> localize, AuthorizedUserProvider authorizedUser, IHttpContextAccessor httpContextAccessor, PeerRoleService peerRoleService, PhoneNumberFormattingHelper phoneNumberFormattingHelper, ILogger<UserActionsService> logger)
    {
        _logger = logger;
        _proxies = proxies;
        _localize = localize;
        _authorizedUser = authorizedUser;
        _packageContextService = new(proxies, httpContextAccessor);
        _peerRoleService = peerRoleService;
        _phoneNumberFormattingHelper = phoneNumberFormattingHelper;
    }

    /// <summary>
    /// Order matters only where a later check reads the list. The integration and User Role checks
    /// call Exists first, so their remote lookups are skipped once an earlier rule has already
    /// removed those entries. Removing an action that is already gone leaves the list unchanged,
    /// which lets the overlapping rules below repeat removals without checks.
    /// </summary>
    public async Task<ActionsListResult> GetActionsList(ActionsListOptions options)
    {
        // Starts with every action in display order, each label taken from the localizer. No rule
        // below removes the first entry, Actions, so it is always in the result.
        var actions = new List<ListItemExt<UserActionTypes>>
        {
            new(UserActionTypes.Actions, _localize["Actions"]),
            new(UserActionTypes.Disable, _localize["Disable"]),
            new(UserActionTypes.DisableSignIn, _localize["DisableSignIn"]),
            new(UserActionTypes.Enable, _localize["Enable"]),
            new(UserActionTypes.SetServiceLevel, _localize["SetServiceLevel"]),
            new(UserActionTypes.SetVIP, _localize["SetVIP"]),
            new(UserActionTypes.UnsetVIP, _localize["UnsetVIP"]),
            new(UserActionTypes.SetMailboxPlan, _localize["SetMailboxPlan"]),
            new(UserActionTypes.SendBySMS, _localize["SendBySms"]),
            new(UserActionTypes.SendByEmail, _localize["SendByEmail"]),
            new(UserActionTypes.Journaling, _localize["Journaling"]),
            new(UserActionTypes.SyncO365, _localize["SyncO365"]),
            new(UserActionTypes.DeSyncO365, _localize["DeSyncO365"]),
            new(UserActionTypes.RevokeAllSessions, _localize["RevokeAllSessions"]),
            new(UserActionTypes.RemoveAllMobileDevices, _localize["RemoveAllMobileDevices"]),
            new(UserActionTypes.RemoveFromAllGroups, _localize["RemoveFromAllGroups"]),
            new(UserActionTypes.AssignO365License, _localize["AssignO365License"]),
            new(UserActionTypes.ChangeO365Licenses, _localize["ChangeO365Licenses"]),
            new(UserActionTypes.ChangeO365ServicePlans, _localize["ChangeO365ServicePlans"]),
            new(UserActionTypes.OrganizationLocation, _localize["OrganizationLocation"]),
            new(UserActionTypes.AddMailboxRule, _localize["AddMailboxRule"]),
            new(UserActionTypes.EnablePersonalFolder, _localize["EnablePersonalFolder"]),
            new(UserActionTypes.DisablePersonalFolder, _localize["DisablePersonalFolder"]),
            new(UserActionTypes.EnableEmailSecurity, _localize["EnableEmailSecurityUser"]),
            new(UserActionTypes.DisableEmailSecurity, _localize["DisableEmailSecurityUser"]),
            new(UserActionTypes.CancelPendingPasswordResetRequest, _localize["CancelPendingPasswordResetRequest"]),
            new(UserActionTypes.ConvertMailbox, _localize["ConvertMailbox"]),
            new(UserActionTypes.SetDisclaimers, _localize["SetDisclaimers"]),
            new(UserActionTypes.UnsetDisclaimers, _localize["UnsetDisclaimers"]),
            new(UserActionTypes.SendSetupInstructions, _localize["SendSetupInstructions"]),
            new(UserActionTypes.SetUpnAsDefaultDomain, _localize["SetUpnAsDefaultDomain"]),
            new(UserActionTypes.EnableEmailProtectionReport, _localize["EnableEmailProtectionReport"]),
            new(UserActionTypes.DisableEmailProtectionReport, _localize["DisableEmailProtectionReport"]),
            new(UserActionTypes.SetSignature, _localize["SetSignature"]),
            new(UserActionTypes.SetRiskyUsers, _localize["SetRiskyUsers"]),
            new(UserActionTypes.UnsetRiskyUsers, _localize["UnsetRiskyUsers"]),
            new(UserActionTypes.UsersVerification, _localize["UsersVerification"]),
            new(UserActionTypes.SetManager, _localize["SetManager"]),
            new(UserActionTypes.AssignIntegrationLicense, _localize["AssignIntegrationLicense"]),
            new(UserActionTypes.RevokeIntegrationLicense, _localize["RevokeIntegrationLicense"]),
            new(UserActionTypes.AssignUserRole, _localize["AssignUserRole"]),
            new(UserActionTypes.RemoveUserRole, _localize["RemoveUserRole"]),
            new(UserActionTypes.CheckUserRolesCompliance, _localize["CheckUserRolesCompliance"]),
            new(UserActionTypes.FixUserRolesIssues, _localize["FixUserRoleIssues"])
        };

        var result = new ActionsListResult();

        // Read once per call from the cache for the package. Its Groups dictionary gates feature
        // actions by group name and its Quotas dictionary gates the UPN action.
        var packageContext = await _packageContextService.GetCachedPackageContext(options.PackageId);

        // Actions List Service Level
        if (!packageContext.Groups.ContainsKey("Service Levels"))
        {
            // Without the Service Levels group, the service level action and both VIP actions are
            // dropped together.
            RemoveActionItem(UserActionTypes.SetServiceLevel, actions);
            RemoveActionItem(UserActionTypes.SetVIP, actions);
            RemoveActionItem(UserActionTypes.UnsetVIP, actions);
        }

        // Hiding mailbox actions also sets a flag on the result that tells the page to disable its
        // mailbox plan selector, in addition to removing the four mailbox actions.
        if (!options.ShowMailboxActions)
        {
            result.MailboxPlanSelectorDisabled = true;

            RemoveActionItem(UserActionTypes.SetMailboxPlan, actions);
            RemoveActionItem(UserActionTypes.Journaling, actions);
            RemoveActionItem(UserActionTypes.AddMailboxRule, actions);
            RemoveActionItem(UserActionTypes.ConvertMailbox, actions);
        }

        // Actions sync with o365
        if (!packageContext.Groups.ContainsKey("MicrosoftOnlineServices"))
        {
            // The MicrosoftOnlineServices group gates sync, desync, session revocation and mobile
            // device removal. SetSignature is also removed further down when this group is
            // missing.
            RemoveActionItem(UserActionTypes.SyncO365, actions);
            RemoveActionItem(UserActionTypes.DeSyncO365, actions);
            RemoveActionItem(UserActionTypes.RevokeAllSessions, actions);
            RemoveActionItem(UserActionTypes.RemoveAllMobileDevices, actions);
        }

        if (!packageContext.Groups.ContainsKey("CynedexCloudFolders"))
        {
            // The personal folder actions need the cloud folders group in the package. They can
            // also be removed later by the active-users option and by two separate permissions,
            // one for each action.
            RemoveActionItem(UserActionTypes.EnablePersonalFolder, actions);
            RemoveActionItem(UserActionTypes.DisablePersonalFolder, actions);
        }

        if (!options.ShowMailboxActions || !packageContext.Groups.ContainsKey("EmailSecurity"))
        {
            // Email security actions need both the mailbox option and the EmailSecurity group.
            RemoveActionItem(UserActionTypes.EnableEmailSecurity, actions);
            RemoveActionItem(UserActionTypes.DisableEmailSecurity, actions);
        }

        // This remote call is made on every request, even when the mailbox option or the
        // EmailSecurity group already rules out the report actions.
        var isDailyJournalEmailsSettingsEnabled = await _proxies.Servers.IsDailyJournalEmailsSettingsEnabledAsync(options.PackageId);
        if (!options.ShowMailboxActions || !packageContext.Groups.ContainsKey("EmailSecurity") || !isDailyJournalEmailsSettingsEnabled)
        {
            // The protection report actions stay only when mailbox actions are shown, the
            // EmailSecurity group exists and daily journal emails are enabled for the package. If
            // any one of these fails, both actions go and no default frequency is read.
            RemoveActionItem(UserActionTypes.EnableEmailProtectionReport, actions);
            RemoveActionItem(UserActionTypes.DisableEmailProtectionReport, actions);
        }
        else
        {
            // Reached only when the report actions are kept. The default frequency enum is sent as
            // its integer text so the page can preselect it, for example value 2 is sent as "2".
            var exchangeHelper = new ExchangeHelper(_proxies);
            //get the default value email protection frequency
            result.DdlEmailProtectionReportFrequencySelectedValue = ((int)await exchangeHelper.GetDefaultEmailSecurityRecipientProtectionReportFrequencyAsync(_peerRoleService, options.OrgItemId, options.PackageId)).ToString();
        }

        if (!options.ShowMailboxActions)
        {
            RemoveActionItem(UserActionTypes.SetDisclaimers, actions);
            RemoveActionItem(UserActionTypes.UnsetDisclaimers, actions);
        }

        // The UPN action stays only when the quota exists and its allocated value is exactly 1.
        // Any other value, including -1, removes it.
        if (!packageContext.Quotas.ContainsKey("HostedSolution.AllowChangeUPN") ||
            packageContext.Quotas["HostedSolution.AllowChangeUPN"].QuotaAllocatedValue != 1)
        {
            RemoveActionItem(UserActionTypes.SetUpnAsDefaultDomain, actions);
        }

        if (!options.ShowActiveUsersActions)
        {
            // Integration license actions belong to the active-users view and are removed when it
            // is not shown.
            RemoveActionItem(UserActionTypes.AssignIntegrationLicense, actions);
            RemoveActionItem(UserActionTypes.RevokeIntegrationLicense, actions);
        }

        // The organization is asked about enabled connections only while an integration action is
        // still listed, so the remote call is skipped when an earlier rule removed both.
        var isIntegrationAction = actions.Exists(a => a.Value is UserActionTypes.AssignIntegrationLicense or UserActionTypes.RevokeIntegrationLicense);
        if (isIntegrationAction && !(await _proxies.Connectors.HasEnabledConnectionsAsync(options.OrgItemId)))
        {
            RemoveActionItem(UserActionTypes.AssignIntegrationLicense, actions);
            RemoveActionItem(UserActionTypes.RevokeIntegrationLicense, actions);
        }

        // Assign and revoke check the same permission, with Execute access for assign and, below,
        // Delete access for revoke. A peer can therefore hold one of the two actions without the
        // other.
        var canAssignIntegrationLicense = await _peerRoleService.HasPerm(PeerPerm.Connectors_ActionAssignLicense, RoleAccessTypeUi.Execute);
        if (!canAssignIntegrationLicense)
        {
            RemoveActionItem(UserActionTypes.AssignIntegrationLicense, actions);
        }

        var canRemoveIntegrationLicense = await _peerRoleService.HasPerm(PeerPerm.Connectors_ActionAssignLicense, RoleAccessTypeUi.Delete);
        if (!canRemoveIntegrationLicense)
        {
            RemoveActionItem(UserActionTypes.RevokeIntegrationLicense, actions);
        }

        if (!options.ShowActiveUsersActions)
        {
            // All four User Role actions belong to the active-users view.
            RemoveActionItem(UserActionTypes.AssignUserRole, actions);
            RemoveActionItem(UserActionTypes.RemoveUserRole, actions);
            RemoveActionItem(UserActionTypes.CheckUserRolesCompliance, actions);
            RemoveActionItem(UserActionTypes.FixUserRolesIssues, actions);
        }

        // The organization is asked whether it has User Roles only while at least one User Role
        // action remains.
        var isUserRolesAction = actions.Exists(IsUserRolesAction);
        if (isUserRolesAction && !(await _proxies.Organizations.HasUserRolesAsync(options.OrgItemId)))
        {
            RemoveActionItem(UserActionTypes.AssignUserRole, actions);
            RemoveActionItem(UserActionTypes.RemoveUserRole, actions);
            RemoveActionItem(UserActionTypes.CheckUserRolesCompliance, actions);
            RemoveActionItem(UserActionTypes.FixUserRolesIssues, actions);
        }

        // One permission controls all four User Role actions.
        var canManageUsers = await _peerRoleService.HasPerm(PeerPerm.UserRoles_ViewActionUsers, RoleAccessTypeUi.Execute);
        if (!canManageUsers)
        {
            RemoveActionItem(UserActionTypes.AssignUserRole, actions);
            RemoveActionItem(UserActionTypes.RemoveUserRole, actions);
            RemoveActionItem(UserActionTypes.CheckUserRolesCompliance, actions);
            RemoveActionItem(UserActionTypes.FixUserRolesIssues, actions);
        }

        var userRolesNeedsUsersPermission = actions.Exists(a => a.Value == UserActionTypes.AssignUserRole) &&
                                            !await _peerRoleService.HasPerm(PeerPerm.Connectors_ActionAssignLicense, RoleAccessTypeUi.Execute);
        if (userRolesNeedsUsersPermission)
        {
            result.UserRolesNeedUsersPermission = true;
        }

        // On a read-only tenant the role actions can only record or forget assignments, and fixing issues is disabled.
        var userRolesReadOnlyTenant = actions.Exists(IsUserRolesAction) &&
                                      await IsReadOnlyTenantAsync(options.OrgItemId);
        // The read-only lookup runs only while a User Role action remains. Assign and remove keep
        // their positions but get new labels, and FixUserRolesIssues stays in the list with its
        // disabled flag set and the reason appended in parentheses.
        if (userRolesReadOnlyTenant)
        {
            result.UserRolesReadOnlyTenant = true;

            // RenameActionItem keeps the entry's position and disabled flag and ignores an entry
            // that is already gone.
            RenameActionItem(UserActionTypes.RemoveUserRole, actions, _localize["RemoveUserRoleForgetOnly"]);

            DisableActionItem(UserActionTypes.FixUserRolesIssues, actions, _localize["UserRolesFixReadOnlyTenant"]);

            RenameActionItem(UserActionTypes.AssignUserRole, actions, _localize["AssignUserRoleRecordOnly"]);
        }

        // A second group of removals tied to the active-users option. The personal folder and UPN
        // actions may already be gone by now; removing them again changes nothing.
        if (!options.ShowActiveUsersActions)
        {
            RemoveActionItem(UserActionTypes.AssignO365License, actions);
            RemoveActionItem(UserActionTypes.ChangeO365Licenses, actions);
            RemoveActionItem(UserActionTypes.ChangeO365ServicePlans, actions);
            RemoveActionItem(UserActionTypes.OrganizationLocation, actions);
            RemoveActionItem(UserActionTypes.EnablePersonalFolder, actions);
            RemoveActionItem(UserActionTypes.DisablePersonalFolder, actions);
            RemoveActionItem(UserActionTypes.CancelPendingPasswordResetRequest, actions);
            RemoveActionItem(UserActionTypes.SetUpnAsDefaultDomain, actions);
        }

        // SetSignature stays only when mailbox or signature actions are shown and the package has
        // the MicrosoftOnlineServices group. The signature permission check below can still remove
        // it.
        if ((!options.ShowMailboxActions && !options.ShowSetSignaturesActions) ||
            (!packageContext.Groups.ContainsKey("MicrosoftOnlineServices")))
        {
            RemoveActionItem(UserActionTypes.SetSignature, actions);
        }

        // Of the actions still listed, only OrganizationLocation depends on this permission.
        var addAndChangeActionsAllowed = await _peerRoleService.HasPerm(PeerPerm.Users_ActionChangeSettings,
            RoleAccessTypeUi.Execute);
        if (!addAndChangeActionsAllowed)
        {
            RemoveActionItem(UserActionTypes.OrganizationLocation, actions);
        }

        // One permission governs both personal folder actions: Execute access keeps the enable
        // action, and Delete access, checked next, keeps the disable action.
        var disableAndEnablePersonalFolderActionAllowed = await _peerRoleService.HasPerm(
            PeerPerm.Users_ActionDisplayAndEnableOrganizationPrivateFolders,
            RoleAccessTypeUi.Execute);
        if (!disableAndEnablePersonalFolderActionAllowed)
        {
            RemoveActionItem(UserActionTypes.EnablePersonalFolder, actions);
        }

        var disablePersonalFolderActionAllowed = await _peerRoleService.HasPerm(
            PeerPerm.Users_ActionDisplayAndEnableOrganizationPrivateFolders,
            RoleAccessTypeUi.Delete);

        if (!disablePersonalFolderActionAllowed)
        {
            RemoveActionItem(UserActionTypes.DisablePersonalFolder, actions);
        }

        var actionSetSignaturesAllowed = await _peerRoleService.HasPerm(PeerPerm.Users_ActionSetSignatures,
            RoleAccessTypeUi.Execute);

        if (!actionSetSignaturesAllowed)
        {
            RemoveActionItem(UserActionTypes.SetSignature, actions);
        }

        // Copied to an array after all rules have run, so later changes to the local list do not
        // reach the result.
        result.ActionsList = actions.ToArray();

        return result;
    }

    /// <summary>
    /// Removes the first entry with that action type. When there is none, FirstOrDefault yields
    /// null and List.Remove of null removes nothing, so callers can remove the same type more than
    /// once.
    /// </summary>
    private void RemoveActionItem(UserActionTypes actionType, ICollection<ListItemExt<UserActionTypes>> actions)
    {
        var action = actions.FirstOrDefault(a => a.Value == actionType);
        actions.Remove(action);
    }

    private void DisableActionItem(UserActionTypes actionType, IList<ListItemExt<UserActionTypes>> actions)
    {
        var action = actions.FirstOrDefault(a => a.Value == actionType);
        var index = actions.IndexOf(action);
        actions.Remove(action);
        actions.Insert(index, new ListItemExt<UserActionTypes>(actionType, action.Text + " (disabled)", true));
    }

    /// <summary>
    /// Matches the four User Role entries. Used with Exists so the User Role checks in
    /// GetActionsList run only while at least one of them is still listed.
    /// </summary>
    private static bool IsUserRolesAction(ListItemExt<UserActionTypes> action) =>
        action.Value is UserActionTypes.AssignUserRole or
                        UserActionTypes.RemoveUserRole or
                        UserActionTypes.CheckUserRolesCompliance or
                        UserActionTypes.FixUserRolesIssues;

    /// <summary>
    /// Replaces the entry at the same index with a new item that has the new text and the old
    /// disabled flag, so display order and disabled state survive. A missing entry is ignored.
    /// </summary>
    private static void RenameActionItem(UserActionTypes actionType, IList<ListItemExt<UserActionTypes>> actions, string text)
    {
        var action = actions.FirstOrDefault(a => a.Value == actionType);
        if (action is null)
        {
            return;
        }

        var index = actions.IndexOf(action);
        actions.RemoveAt(index);
        actions.Insert(index, new ListItemExt<UserActionTypes>(actionType, text, action.Disabled));
    }

    /// <summary>
    /// Uses the same replace-at-index pattern, but the new item is always disabled and the reason
    /// is appended to its old text: a label "Fix" with reason "R" becomes "Fix (R)". A missing
    /// entry is ignored.
    /// </summary>
    private static void DisableActionItem(UserActionTypes actionType, IList<ListItemExt<UserActionTypes>> actions, string reason)
    {
        var action = actions.FirstOrDefault(a => a.Value == actionType);
        if (action is null)
        {
            return;
        }

        var index = actions.IndexOf(action);
        actions.RemoveAt(index);
        actions.Insert(index, new ListItemExt<UserActionTypes>(actionType, action.Text + " (" + reason + ")", true));
    }

    /// <summary>
    /// A null settings object, or any exception other than cancellation, counts as not read-only.
    /// The full User Role labels are then offered and the failure is only logged as a warning.
    /// Cancellation still propagates to the caller.
    /// </summary>
    private async Task<bool> IsReadOnlyTenantAsync(int orgItemId)
    {
        try
        {
            var settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
            return settings?.AppPermissionsReadOnly ?? false;
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            _logger.LogWarning(ex, "Could not read the Microsoft 365 settings of organization {OrgItemId} to check the read-only flag for the User Roles actions", orgItemId);
            return false;
        }
    }

    /// <summary>
    /// Builds the license list for the assign dialog. allOffers keeps every offer value, exhausted
    /// or not, while offers keeps only offers with seats left and gives them display text. Both
    /// lists go to UserOffice365LicensesService helpers, which drop offers not available to the
    /// tenant and handle add-ons using the tenant's subscriptions, then append external licenses
    /// from the tenant's offers.
    /// </summary>
    public async Task<List<ListItem>> GetO365LicensesForAssign(int orgItemId)
    {
        var organizationStatistics = await _proxies.Organizations.GetOrganizationStatisticsByOrganizationAsync(orgItemId);

        // Quota names carry a "Mos.O." prefix; stripping it leaves the value used for the item,
        // which is also what AssignLicenseAsync later receives as the selected license.
        var allOffers = organizationStatistics.O365Offers
            .Select(z => new ListItem { Value = z.QuotaName.Replace("Mos.O.", "") })
            .ToList();

        var offers = organizationStatistics.O365Offers
            .Where(x => !x.QuotaExhausted)
            .Select(z =>
            {
                // A quota named "Mos.O.X" with description "Plan, seats" gives value "X" and text
                // "Plan " followed by the offer's extra display suffix.
                var offerSkuPartNumber = z.QuotaName.Replace("Mos.O.", "");

                return new ListItem
                {
                    Value = offerSkuPartNumber,
                    Text = z.QuotaDescription.Replace(", seats", "") + " " + new O365Offer(offerSkuPartNumber).DisplayNameExtraSuffix
                };
            })
            .ToList();

        // One remote call returns both the tenant's external offers and its subscriptions, which
        // the next two steps use.
        var externalOffersAndSubscriptions = await _proxies.MicrosoftOnline.GetExternalLicensesOffersForTenantAsync(orgItemId);

        // Filtering runs before external licenses are added, so the availability and add-on rules
        // apply only to the organization's own offers.
        offers = await UserOffice365LicensesService.RemoveNotAvailableLicensesAndExtractAddons(offers, allOffers, orgItemId, _proxies, externalOffersAndSubscriptions.Subscriptions);

        offers = UserOffice365LicensesService.AddExternalLicenses(null, orgItemId, offers, _proxies, externalOffersAndSubscriptions.Offers);

        return offers;
    }

    /// <summary>
    /// Sends SelectedAction to one handler. BusinessErrorException is rethrown so the caller sees
    /// the business error itself; any other exception becomes a generic localized error message
    /// with the exception attached. An action without a case, such as the Actions placeholder,
    /// falls to the default and returns the generic success message without changing anything.
    /// </summary>
    public async Task<MessageEventArgs> DoAction(DoActionOptions options)
    {
        try
        {
            switch (options.SelectedAction)
            {
                case UserActionTypes.Disable:
                // DisableSignIn takes the same path as Disable, with disable set to true; Enable
                // uses the same handler with false.
                case UserActionTypes.DisableSignIn: return await DisableOrganizationUserAsync(options, true);
                case UserActionTypes.Enable: return await DisableOrganizationUserAsync(options, false);
                case UserActionTypes.SetServiceLevel: return await ChangeUsersServiceLevelAsync(options);
                // The VIP actions go through the full general settings write, passing null for
                // disable and service level so those keep each account's current values.
                case UserActionTypes.SetVIP: return await ChangeUsersSettingsAsync(options, null, null, true);
                case UserActionTypes.UnsetVIP: return await ChangeUsersSettingsAsync(options, null, null, false);
                case UserActionTypes.SetMailboxPlan: return await SetMailboxPlanAsync(options);
                case UserActionTypes.SendByEmail: return await SendPasswordResetEmailsAsync(options);
				// The SMS action skips accounts without a mobile phone, while the email action
				// sends to every account.
				case UserActionTypes.SendBySMS: return await SendPasswordResetSmsAsync(options);
                case UserActionTypes.Journaling: return await SetJournalingAsync(options);
                case UserActionTypes.SyncO365: return await SetO365SyncAsync(options, true);
                case UserActionTypes.DeSyncO365: return await SetO365SyncAsync(options, false);
                case UserActionTypes.AssignO365License: return await AssignLicenseAsync(options);
                case UserActionTypes.AssignIntegrationLicense: return await SetIntegrationLicenseAsync(options, true);
                case UserActionTypes.RevokeIntegrationLicense: return await SetIntegrationLicenseAsync(options, false);
                // The flag here chooses only the message keys; DoUserRoleBulkAction itself reads
                // the direction from SelectedAction, which this switch keeps consistent.
                case UserActionTypes.AssignUserRole: return await SetUserRoleAsync(options, true);
                case UserActionTypes.RemoveUserRole: return await SetUserRoleAsync(options, false);
                case UserActionTypes.OrganizationLocation: return await SetOrganizationLocationAsync(options);
                case UserActionTypes.AddMailboxRule: return await AddMailBoxRuleAsync(options);
                case UserActionTypes.EnablePersonalFolder: return await CreatePersonalFolderAsync(options);
                case UserActionTypes.DisablePersonalFolder: return await RemovePersonalFolderAsync(options);
                case UserActionTypes.EnableEmailSecurity: return await SetEmailSecurityAsync(options, true);
                case UserActionTypes.DisableEmailSecurity: return await SetEmailSecurityAsync(options, false);
                case UserActionTypes.CancelPendingPasswordResetRequest: return await CancelPendingPasswordResetRequestAsync(options);
                case UserActionTypes.ConvertMailbox: return await ConvertMailboxAsync(options);
                case UserActionTypes.SetDisclaimers: return await SetDisclaimersAsync(options);
                case UserActionTypes.UnsetDisclaimers: return await UnsetDisclaimersAsync(options);
                case UserActionTypes.SendSetupInstructions: return await SendInstructionsAsync(options);
                case UserActionTypes.SetUpnAsDefaultDomain: return await SetUpnDefaultDomainAsync(options);
                case UserActionTypes.EnableEmailProtectionReport: return await SetDailyJournalEmailAsync(options, true);
                case UserActionTypes.DisableEmailProtectionReport: return await SetDailyJournalEmailAsync(options, false);
                case UserActionTypes.SetSignature: return await SetSignatureAsync(options);
                case UserActionTypes.SetRiskyUsers: return await SetRiskyUsersAsync(options);
                case UserActionTypes.UsersVerification: return await SendUsersVerificationRequestsAsync(options);
                case UserActionTypes.UnsetRiskyUsers: return await UnsetRiskyUsersAsync(options);
                case UserActionTypes.RevokeAllSessions: return await RevokeAllSessionsAsync(options);
                case UserActionTypes.RemoveAllMobileDevices: return await RemoveAllMobileDevicesAsync(options);
                case UserActionTypes.RemoveFromAllGroups: return await RemoveFromAllGroupsAsync(options);
                case UserActionTypes.SetManager: return await SetManagerAsync(options);
                default: return PrepareMessageEventArgs(string.Empty, null, null, null, 0);
            }
        }
        catch (BusinessErrorException)
        {
            // Rethrown unchanged so business errors reach the caller instead of being folded into
            // the generic message below.
            throw;
        }
        catch (Exception ex)
        {
            // Handlers that let an exception escape land here, so the user sees only the generic
            // error text and the exception travels on the message.
            return new MessageEventArgs(MessageType.Error, _localize["Error.ACTIONS_MESSAGE"]) { Exception = ex };
        }
    }

    /// <summary>
    /// Each account is tried even after an earlier one failed. Only BusinessErrorException is
    /// caught per account, with its first error message kept as the status key. Any other
    /// exception, including one from the account lookup before the try, ends the loop and reaches
    /// DoAction's generic error.
    /// </summary>
    private async Task<MessageEventArgs> RemoveFromAllGroupsAsync(DoActionOptions options)
    {
        var bulkResults = new List<BulkResult>();

        foreach (var accountId in options.AccountIds)
        {
            var account = await _proxies.Organizations.GetAccountByIdAsync(accountId);

            try
            {
                await _proxies.Organizations.RemoveFromAllGroupsAsync(options.OrgItemId, accountId);
            }
            catch (BusinessErrorException e)
            {
                // When the exception carries no errors, the status key is null.
                var first = e.Errors.FirstOrDefault()?.Message;

                bulkResults.Add(new BulkResult { AccountId = accountId, UserName = account.AccountName, StatusCode = first });
            }
        }

        if (bulkResults.Count > 0)
        {
            // Any failure makes the whole action an error with one row per failed account, each
            // status key replaced by its localized text. Accounts that succeeded get no row.
            return new MessageEventArgs(MessageType.Error, _localize["Error.RemoveFromAllGroups"])
            {
                BulkResults = bulkResults?.Select(m =>
                {
                    m.StatusCode = _localize[m.StatusCode];
                    return m;
                }).ToList()
            };
        }

        // With no failures, the empty key gives the generic success message.
        return PrepareMessageEventArgs(string.Empty);
    }

    /// <summary>
    /// Uses the same per-account pattern as RemoveFromAllGroupsAsync, calling the device disabling
    /// service for each account and collecting business errors into rows.
    /// </summary>
    private async Task<MessageEventArgs> RemoveAllMobileDevicesAsync(DoActionOptions options)
    {
        var bulkResults = new List<BulkResult>();

        foreach (var accountId in options.AccountIds)
        {
            var account = await _proxies.Organizations.GetAccountByIdAsync(accountId);

            try
            {
                await _proxies.Organizations.DisableUserDevicesAsync(options.OrgItemId, accountId);
            }
            catch (BusinessErrorException e)
            {
                var first = e.Errors.FirstOrDefault()?.Message;

                bulkResults.Add(new BulkResult { AccountId = accountId, UserName = account.AccountName, StatusCode = first });
            }
        }

        if (bulkResults.Count > 0)
        {
            return new MessageEventArgs(MessageType.Error, _localize["Error.RemoveAllMobileDevices"])
            {
                BulkResults = bulkResults?.Select(m =>
                {
                    m.StatusCode = _localize[m.StatusCode];
                    return m;
                }).ToList()
            };
        }

        return PrepareMessageEventArgs(string.Empty);
    }

    /// <summary>
    /// Uses the same per-account pattern as RemoveFromAllGroupsAsync, revoking all sessions of each
    /// account and collecting business errors into rows.
    /// </summary>
    private async Task<MessageEventArgs> RevokeAllSessionsAsync(DoActionOptions options)
    {
        var bulkResults = new List<BulkResult>();

        foreach (var accountId in options.AccountIds)
        {
            var account = await _proxies.Organizations.GetAccountByIdAsync(accountId);

            try
            {
                await _proxies.Organizations.RevokeAllUserSessionsAsync(options.OrgItemId, accountId);
            }
            catch (BusinessErrorException e)
            {
                var first = e.Errors.FirstOrDefault()?.Message;

                bulkResults.Add(new BulkResult { AccountId = accountId, UserName = account.AccountName, StatusCode = first });
            }
        }

        if (bulkResults.Count > 0)
        {
            return new MessageEventArgs(MessageType.Error, _localize["Error.RevokeAllSessions"])
            {
                BulkResults = bulkResults?.Select(m =>
                {
                    m.StatusCode = _localize[m.StatusCode];
                    return m;
                }).ToList()
            };
        }

        return PrepareMessageEventArgs(string.Empty);
    }

    /// <summary>
    /// Central builder for handler results. A negative resultCode overrides everything else and
    /// gives only the localized business error for that code, ignoring the key, the rows and the
    /// exception. Otherwise the message type comes from the key and the row status keys, and the
    /// text from the key or a generic message.
    /// </summary>
    private MessageEventArgs PrepareMessageEventArgs(string notLocalizedMessage, List<BulkResult> bulkResults = null,
        Exception messageException = null, string messageParameter = null, int resultCode = 0)
    {
        if (resultCode < 0) // error by service result code
        {
            return new MessageEventArgs(MessageType.Error, BusinessErrorCodes.Localize(resultCode));
        }

        // Error when the key or any row status starts with "Error.", Warning only when the key
        // itself starts with "Warning.", Success otherwise. So an empty key with a row
        // "Error.USER_VERIFICATION_EMAIL_NOT_SET" gives Error, while an empty key with only
        // "Warning." rows gives Success.
        var messageType = notLocalizedMessage.StartsWith(ErrorMessagePrefix) ||
                          (bulkResults != null &&
                           bulkResults.Any(r => r.StatusCode is not null && r.StatusCode.StartsWith(ErrorMessagePrefix)))
            ? MessageType.Error
            : notLocalizedMessage.StartsWith(WarningMessagePrefix)
                ? MessageType.Warning
                : MessageType.Success;

        // Used only when the key is empty. Success gets the generic success text; Error and
        // Warning both get the generic error text.
        var localizedMessage = messageType == MessageType.Success ? _localize["Success.ACTIONS_MESSAGE"] : _localize["Error.ACTIONS_MESSAGE"];

        // A non-empty key is localized and used as a format string with messageParameter as its
        // only argument. Text with {0} shows the parameter, and text without a placeholder ignores
        // it.
        var message = string.IsNullOrEmpty(notLocalizedMessage)
            ? localizedMessage
            : string.Format(_localize[notLocalizedMessage], messageParameter);

        // Row status keys are replaced by their localized text on the same objects the caller
        // passed in, so the caller's list changes too.
        return new MessageEventArgs(messageType, message)
        {
            BulkResults = bulkResults?.Select(m =>
            {
                m.StatusCode = _localize[m.StatusCode];
                return m;
            }).ToList(),
            Exception = messageException
        };
    }

    /// <summary>
    /// Before any change, every account is checked, and the action returns an error if one of them
    /// is not a Microsoft 365 account. Then each account gets its signatures set online and its
    /// stored signature updated. The first exception stops the loop, leaving earlier accounts
    /// changed.
    /// </summary>
    private async Task<MessageEventArgs> SetSignatureAsync(DoActionOptions options)
    {
        // Missing or non-positive ids become 0: a NewSignatureId of 5 stays 5, while null or -2
        // becomes 0. The same rule applies to the reply signature.
        var newSignatureId = options.NewSignatureId?.CompareTo(0) > 0 ? (int)options.NewSignatureId : 0;
        var replySignatureId = options.ReplySignatureId?.CompareTo(0) > 0 ? (int)options.ReplySignatureId : 0;

        foreach (var accountId in options.AccountIds)
        {
            var account = await _proxies.Organizations.GetAccountByIdAsync(accountId);
            if (!account.IsO365Account)
            {
                return PrepareMessageEventArgs("Error.NO_O365_MAILBOX");
            }
        }

        try
        {
            foreach (var accountId in options.AccountIds)
            {
                await _proxies.ExchangeOnline.SetMailBoxSignaturesByAccountIdAsync(options.OrgItemId, accountId,
                    newSignatureId, replySignatureId);

                await _proxies.Organizations.UpdateExchangeAccountEmailSignatureAsync(accountId, options.OrgItemId);
            }
        }
        catch (Exception exception)
        {
            return PrepareMessageEventArgs("Error.SET_SIGNATURE", null, exception);
        }


        return PrepareMessageEventArgs(string.Empty);
    }

    /// <summary>
    /// A missing or Disabled frequency returns success without any remote call, for both enable and
    /// disable. Otherwise the UI enum is mapped to the service enum by WebMapper and all accounts
    /// are sent in one call with the enabled flag.
    /// </summary>
    private async Task<MessageEventArgs> SetDailyJournalEmailAsync(DoActionOptions options,
        bool enabled)
    {
        if (options.ProtectionReportFrequencyEnum == null ||
            options.ProtectionReportFrequencyEnum == EmailSecurityRecipientProtectionReportFrequencyEnumUi.Disabled)
        {
            return PrepareMessageEventArgs(string.Empty);
        }

        var protectionReportFrequencyEnum = WebMapper.MapEnum<EmailSecurityRecipientProtectionReportFrequencyEnum>(options.ProtectionReportFrequencyEnum);
        await _proxies.ExchangeServer.SetDailyJournalEmailForMultipleUsersAsync(options.OrgItemId, options.AccountIds.ToArray(), enabled, protectionReportFrequencyEnum);

        return PrepareMessageEventArgs(string.Empty);
    }

    private async Task<MessageEventArgs> SetUpnDefaultDomainAsync(DoActionOptions options)
    {
        // Get organization domains
        var domains = await _proxies.Organizations.GetOrganizationDomainsAsync(options.OrgItemId);
        // Only a domain flagged as default is used. Without one, result code -1 makes
        // PrepareMessageEventArgs report the business error for -1 instead of the named key.
        var defaultDomain = domains.FirstOrDefault(d => d.IsDefault);
        if (defaultDomain == null)
        {
            return PrepareMessageEventArgs("Error.DEFAULT_DOMAIN_IS_NULL", null, null, null, -1);
        }

        // Get organization users
        foreach (var accountId in options.AccountIds)
        {
            var organizationAccount = await _proxies.Organizations.GetAccountByIdAsync(accountId);
            // Keeps the part before the first "@". A name of the form prefix@olddomain becomes
            // prefix@defaultdomain and is lowercased before it is sent, with the UPN set to
            // inherit.
            var currentPrefix = organizationAccount.UserPrincipalName?.Split('@').FirstOrDefault();
            if (string.IsNullOrEmpty(currentPrefix))
            {
                // Accounts with no UPN or an empty prefix are skipped without a message.
                continue;
            }

            var newUserPrincipalName = currentPrefix + "@" + defaultDomain.DomainName;
            try
            {
                var result = await _proxies.Organizations.SetUserPrincipalNameAsync(options.OrgItemId, organizationAccount.AccountId, newUserPrincipalName.ToLower(), InheritUPN.Inherit);
                // A negative service result stops at that account and reports its business error;
                // earlier accounts keep their new name.
                if (result < 0)
                {
                    return PrepareMessageEventArgs(string.Empty, null, null, null, result);
                }
            }
            catch (Exception exception)
            {
                return PrepareMessageEventArgs("Error.ORGANIZATION_SET_USER_USERPRINCIPALNAME", null, exception);
            }
        }

        return PrepareMessageEventArgs(string.Empty);
    }

    /// <summary>
    /// Accounts without a primary email are skipped. The first failure, whether a negative result
    /// or an exception, stops the loop and reports an error, leaving earlier letters already sent.
    /// </summary>
    private async Task<MessageEventArgs> SendInstructionsAsync(DoActionOptions options)
    {
        foreach (var accountId in options.AccountIds)
        {
            var account = await _proxies.Organizations.GetAccountByIdAsync(accountId);
            var email = account?.PrimaryEmailAddress ?? string.Empty;

            if (!string.IsNullOrEmpty(email))
            {
                try
                {
                    if (options.UseExchangeSetupInstruction)
                    {
                        var result = await _proxies.ExchangeServer.SendMailboxSetupInstructionsAsync(options.OrgItemId, accountId, false, email, string.Empty);
                        if (result < 0)
                        {
                            // The negative code is sent as a positive string for the error text's
                            // placeholder: -5 becomes "5".
                            var errorCode = Convert.ToString(result * -1);
                            const string error = "Error.EXCHANGE_LETTER_SEND";

                            return PrepareMessageEventArgs(error, null, null, errorCode);
                        }
                    }
                    else
                    {
                        await _proxies.Organizations.SendOrganizationUserSummuryLetterAsync(options.OrgItemId, accountId, false, email, string.Empty);
                    }
                }
                catch (Exception ex)
                {
                    // The error key follows the letter type, so a failure in either sending path
                    // names the kind of letter that failed.
                    var errorMessage = options.UseExchangeSetupInstruction ? "Error.EXCHANGE_LETTER_SEND" : "Error.ORGANIZATION_LETTER_SEND";

                    return PrepareMessageEventArgs(errorMessage, null, ex);
                }
            }
        }

        return PrepareMessageEventArgs(string.Empty);
    }

    /// <summary>
    /// Microsoft 365 accounts are removed from their current disclaimer, when one is set (id above
    /// 0). Other accounts get disclaimer id -1. A failure on one account does not stop the others,
    /// and any failure makes the action report an error.
    /// </summary>
    private async Task<MessageEventArgs> UnsetDisclaimersAsync(DoActionOptions options)
    {
        Exception error = null;
        foreach (var accountId in options.AccountIds)
        {
            try
            {
                var account = await _proxies.Organizations.GetAccountByIdAsync(accountId);
                if (account?.IsO365Account == true)
                {
                    // Asked per account, so only a disclaimer the account actually has is removed;
                    // an id of 0 or less means it has none and nothing is removed.
                    var o365DisclaimerId = await _proxies.ExchangeServer.GetExchangeAccountDisclaimerIdAsync(options.OrgItemId, accountId);
                    if (o365DisclaimerId > 0)
                    {
                        await _proxies.ExchangeOnline.RemoveDisclaimerMemberAsync(options.OrgItemId, accountId, o365DisclaimerId);
                    }

                    continue;
                }
                
                // Accounts that are not Microsoft 365 accounts, and accounts the lookup returned
                // as null, get their stored disclaimer id set to -1.
                await _proxies.ExchangeServer.SetExchangeAccountDisclaimerIdAsync(options.OrgItemId, accountId, -1);
            }
            catch (Exception ex)
            {
                error = ex;
            }
        }

        // Only the last exception is kept. Its "Error." key makes the message an error, with that
        // exception attached.
        return PrepareMessageEventArgs(error != null ? "Error.ACTIONS_MESSAGE" : string.Empty, null, error);
    }

    /// <summary>
    /// Without a disclaimer id nothing changes and success is returned. Microsoft 365 accounts are
    /// added as members of the disclaimer; other accounts, and null lookups, have the id stored
    /// directly. As with unsetting, every account is tried and only the last exception is kept.
    /// </summary>
    private async Task<MessageEventArgs> SetDisclaimersAsync(DoActionOptions options)
    {
        Exception error = null;
        if (!options.DisclaimerId.HasValue)
        {
            return PrepareMessageEventArgs(string.Empty);
        }

        foreach (var accountId in options.AccountIds)
        {
            try
            {
                var account = await _proxies.Organizations.GetAccountByIdAsync(accountId);
                if (account?.IsO365Account == true)
                {
                    await _proxies.ExchangeOnline.AddDisclaimerMemberAsync(options.OrgItemId, accountId, options.DisclaimerId.Value);
                    continue;
                }
                
                await _proxies.ExchangeServer.SetExchangeAccountDisclaimerIdAsync(options.OrgItemId, accountId, options.DisclaimerId.Value);
            }
            catch (Exception ex)
            {
                error = ex;
            }
        }

        return PrepareMessageEventArgs(error != null ? "Error.ACTIONS_MESSAGE" : string.Empty, null, error);
    }

    private async Task<MessageEventArgs> ConvertMailboxAsync(DoActionOptions options)
    {
        // result here means "reject": it is true when no mailbox type was given or when the quota
        // check fails.
        var result = !options.MailboxTypeId.HasValue;
        if (!result)
        {
            var quota = await CheckMailboxTypesQuota(options.AccountIds, options.MailboxTypeId.Value, options.OrgItemId);
            result = !quota;
        }
        
        if (result)
        {
            // A missing type and a failed quota both return result code -3109, which
            // PrepareMessageEventArgs reports as the localized business error for that code.
            return PrepareMessageEventArgs(string.Empty, null, null, null, -3109);
        }
        
        Exception error = null;
        // A failure on one account does not stop the others once the quota check has passed.
        foreach (var accountId in options.AccountIds)
        {
            try
            {
                await _proxies.ExchangeServer.SetMailboxTypeAsync(options.OrgItemId, accountId, options.MailboxTypeId.Value);
            }
            catch (Exception ex)
            {
                error = ex;
            }
        }

        return PrepareMessageEventArgs(error != null ? "Error.ACTIONS_MESSAGE" : string.Empty, null, error);
    }

    /// <summary>
    /// Every account is tried even after a failure, and only the last exception is reported.
    /// </summary>
    private async Task<MessageEventArgs> CancelPendingPasswordResetRequestAsync(DoActionOptions options)
    {
        Exception error = null;
        foreach (var accountId in options.AccountIds)
        {
            try
            {
                await _proxies.Organizations.RemoveAccountPasswordResetStateAsync(accountId, false);
            }
            catch (Exception ex)
            {
                error = ex;
            }
        }
        
        return PrepareMessageEventArgs(error != null ? "Error.ACTIONS_MESSAGE" : string.Empty, null, error);
    }

    /// <summary>
    /// One call covers all accounts. The success key's text tells the user the change will finish
    /// in a few minutes; an exception reaches DoAction's generic error.
    /// </summary>
    private async Task<MessageEventArgs> SetEmailSecurityAsync(DoActionOptions options, bool security)
    {
        await _proxies.ExchangeServer.SetEmailSecurityForMultipleUsersAsync(options.OrgItemId,
            options.AccountIds.ToArray(), security, true);

        return PrepareMessageEventArgs("Success.ACTIONS_MESSAGE_WILL_FINISH_IN_FEW_MINUTES");
    }

    /// <summary>
    /// Every account gets exactly one row: Warning when the folder does not exist, Error when
    /// deletion reports failure or throws, Success otherwise. The account lookup sits outside the
    /// try, so a failure there ends the whole action.
    /// </summary>
    private async Task<MessageEventArgs> RemovePersonalFolderAsync(DoActionOptions options)
    {
        var bulkResults = new List<BulkResult>();

        foreach (var accountId in options.AccountIds)
        {
            var userInfo = await _proxies.Organizations.GetAccountByIdAsync(accountId);

            var bulkResult = new BulkResult
            {
                AccountId = userInfo.AccountId,
                UserName = userInfo.AccountName
            };

            try
            {
                var personalFolder = await _proxies.CynedexCloudFolders.GetPersonalFolderAsync(options.OrgItemId, accountId, false);
                if (personalFolder == null)
                {
                    bulkResult.StatusCode = WARNING_DISABLE_PERSONAL_FOLDER_NOT_EXIST;
                }
                else
                {
                    var result = await _proxies.CynedexCloudFolders.DeletePersonalFolderAsync(options.OrgItemId, accountId, personalFolder.Name);
                    if (!result.IsSuccess)
                    {
                        bulkResult.StatusCode = ERROR_GROUP_ACTION_PERSONAL_FOLDER;
                    }
                }

                // Reached with an empty status only when the folder existed and deletion
                // succeeded.
                if (string.IsNullOrEmpty(bulkResult.StatusCode))
                {
                    bulkResult.StatusCode = SUCCESS_GROUP_ACTION_PERSONAL_FOLDER;
                }
            }
            catch
            {
                bulkResult.StatusCode = ERROR_GROUP_ACTION_PERSONAL_FOLDER;
            }

            bulkResults.Add(bulkResult);
        }

        // Any row other than success or missing folder gives -1. That negative code makes
        // PrepareMessageEventArgs return only the business error for -1, without the rows.
        // Otherwise the rows go back under a Success message.
        var result1 = PrepareBulkResult(ref bulkResults) ? 0 : -1;

        return PrepareMessageEventArgs(string.Empty, bulkResults, null, null, result1);
    }

    /// <summary>
    /// Returns true when every row has either the success key or the missing-folder warning key; an
    /// empty list also gives true.
    /// </summary>
    private bool PrepareBulkResult(ref List<BulkResult> results)
    {
        var hasOnlySuccessActions = true;
        foreach (var result in results)
        {
            if (result.StatusCode != SUCCESS_GROUP_ACTION_PERSONAL_FOLDER && result.StatusCode != WARNING_DISABLE_PERSONAL_FOLDER_NOT_EXIST)
            {
                hasOnlySuccessActions = false;
            }

            result.StatusCode = result.StatusCode;
        }

        return hasOnlySuccessActions;
    }

    /// <summary>
    /// Does not create folders itself. It schedules a one-time task on the package and gives it the
    /// size, quota type, account ids, item id, drive letter, initiator and remaining folder count
    /// and space as string parameters.
    /// </summary>
    private async Task<MessageEventArgs> CreatePersonalFolderAsync(DoActionOptions options)
    {
        // Truncated by the int cast: 1.7 gives 1740.8, which is stored as 1740.
        var folderSize = (int)(options.FolderLimitSize * OneGb);
        // The Office365 folder quota type maps to a hard quota and every other type to a soft one;
        // the task receives this as "True" or "False".
        var folderQuotaType = options.FolderQuotaType == FolderQuotaType.Office365 ? QuotaType.Hard : QuotaType.Soft;

        var organizationStatistics = await _proxies.Organizations.GetOrganizationStatisticsByOrganizationAsync(options.OrgItemId);

        // An allocated value of -1 means unlimited, and then the number of selected accounts is
        // passed as available. Otherwise allocated minus created is passed: 10 allocated and 7
        // created gives 3, even when 5 accounts are selected.
        var availableNumberFolders = organizationStatistics.AllocatedEnterpriseStoragePersonalFolders != -1
            ? organizationStatistics.AllocatedEnterpriseStoragePersonalFolders -
              organizationStatistics.CreatedEnterpriseStoragePersonalFolders
            : options.AccountIds.Count;

        // Space follows the same rule. With unlimited space, the requested size times the number
        // of accounts is passed, for example 1024 for two folders of 512.
        var availableSpace = organizationStatistics.AllocatedEnterpriseStoragePersonalFoldersSpaces != -1
            ? organizationStatistics.AllocatedEnterpriseStoragePersonalFoldersSpaces -
              organizationStatistics.UsedEnterpriseStoragePersonalFoldersSpaces
            : folderSize * options.AccountIds.Count;

        // The signed-in user's id is sent as the task's initiator.
        var user = await _authorizedUser.GetUser();
        var scheduleParameters = new ScheduleTaskParameterInfo[]
        {
            new()
            {
                TaskId = "SCHEDULE_TASK_CREATE_PERSONAL_FOLDER",
                DataType = ScheduleTaskParameterType.String,
                ParameterId = "FOLDER_SIZE",
                ParameterValue = folderSize.ToString()
            },
            new()
            {
                TaskId = "SCHEDULE_TASK_CREATE_PERSONAL_FOLDER",
                DataType = ScheduleTaskParameterType.Bool,
                ParameterId = "FOLDER_QUOTA_TYPE",
                ParameterValue = (folderQuotaType == QuotaType.Hard).ToString()
            },
            new()
            {
                TaskId = "SCHEDULE_TASK_CREATE_PERSONAL_FOLDER",
                DataType = ScheduleTaskParameterType.Int,
                ParameterId = "USER_IDS",
                ParameterValue = string.Join(",", options.AccountIds)
            },
            new()
            {
                TaskId = "SCHEDULE_TASK_CREATE_PERSONAL_FOLDER",
                DataType = ScheduleTaskParameterType.Int,
                ParameterId = "ITEM_ID",
                ParameterValue = options.OrgItemId.ToString()
            },
            new()
            {
                TaskId = "SCHEDULE_TASK_CREATE_PERSONAL_FOLDER",
                DataType = ScheduleTaskParameterType.String,
                ParameterId = "DRIVE_LETTER",
                ParameterValue = options.FolderDriveLetter
            },
            new()
            {
                TaskId = "SCHEDULE_TASK_CREATE_PERSONAL_FOLDER",
                DataType = ScheduleTaskParameterType.Int,
                ParameterId = "INITIATOR_ID",
                ParameterValue = user.UserId.ToString()
            },
            new()
            {
                TaskId = "SCHEDULE_TASK_CREATE_PERSONAL_FOLDER",
                DataType = ScheduleTaskParameterType.Int,
                ParameterId = "AVAILABLE_NUMBER_FOLDERS",
                ParameterValue = availableNumberFolders.ToString()
            },
            new()
            {
                TaskId = "SCHEDULE_TASK_CREATE_PERSONAL_FOLDER",
                DataType = ScheduleTaskParameterType.Int,
                ParameterId = "AVAILABLE_SPACE",
                ParameterValue = availableSpace.ToString(CultureInfo.InvariantCulture)
            }
        };

        // Starts one minute from now on the server clock. The returned schedule id is not used
        // further.
        var scheduleId = await _proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(new ScheduleInfo
        {
            PackageId = options.PackageId,
            TaskId = "SCHEDULE_TASK_CREATE_PERSONAL_FOLDER",
            ScheduleName = $"Create personal folder",
            ScheduleTypeId = "OneTime",
            FromTime = new DateTime(2000, 1, 1, 0, 0, 0),
            ToTime = new DateTime(2000, 1, 1, 23, 59, 59),
            Interval = 3600,
            StartTime = DateTime.Now.AddMinutes(1),
            MaxExecutionTime = int.MaxValue,
            PriorityId = "Normal",
            Enabled = true,
            MonthDay = 1,
            WeekDays = ScheduleWeekDays.Monday,
            HistoriesNumber = 0,
            Parameters = scheduleParameters,
            Status = ScheduleStatus.Planned
        });

        const string message = "Success.SCHEDULER_MESSAGE";
        // The task is scheduled in both cases. A negative available count, as with 10 allocated
        // and 12 created, replaces the scheduler message with the business error for -1.
        return availableNumberFolders >= 0 ? PrepareMessageEventArgs(message) : PrepareMessageEventArgs(message, null, null, null, -1);
    }

    /// <summary>
    /// A missing rule id or one below 1 returns success without changes. Each account is tried, all
    /// failures are gathered into one AggregateException, and the outer catch turns it into the
    /// "Error.ADD_RULE" message with that exception attached.
    /// </summary>
    private async Task<MessageEventArgs> AddMailBoxRuleAsync(DoActionOptions options)
    {
        try
        {
            if (!options.MailboxRuleId.HasValue || options.MailboxRuleId.Value < 1)
            {
                return PrepareMessageEventArgs(string.Empty);
            }

            var errors = new List<Exception>();
            foreach (var id in options.AccountIds)
            {
                try
                {
                    await _proxies.ExchangeServer.AssociateExchangeMailboxRulesAsync(id, new[] { options.MailboxRuleId.Value });

                }
                catch (Exception e)
                {
                    errors.Add(e);
                }
            }

            if (errors.Any())
            {
                throw new AggregateException(errors);
            }
        }
        catch (Exception ex)
        {
            return PrepareMessageEventArgs("Error.ADD_RULE", null, ex);
        }


        return PrepareMessageEventArgs(string.Empty);
    }

    private async Task<MessageEventArgs> SetOrganizationLocationAsync(DoActionOptions options)
    {
        // A negative location id means there is nothing to change and returns success. Otherwise
        // one background call receives all accounts with the current user's id, and the scheduler
        // message is returned right away.
        if (options.NewLocationId < 0)
        {
            return PrepareMessageEventArgs(string.Empty);
        }

        var user = await _authorizedUser.GetUser();

        await _proxies.Organizations.SetLocationForMultipleAccountsBackgroundAsync(options.OrgItemId, options.AccountIds.ToArray(), options.NewLocationId, user.UserId);

        const string message = "Success.SCHEDULER_MESSAGE";

        return PrepareMessageEventArgs(message);
    }

    private async Task<MessageEventArgs> AssignLicenseAsync(DoActionOptions options)
    {
        // A selected value containing ":" is sent as an add-on license; any other value is sent as
        // a plain offer.
        var license = new O365UserLicense
        {
            ItemId = options.OrgItemId,
            OfferId = options.NewLicenseSelectedValue,
            IsAddon = options.NewLicenseSelectedValue.Contains(":")
        };

        var user = await _authorizedUser.GetUser();

        var assignLicenseTaskId = await _proxies.MicrosoftOnline.RunAssignO365LicenseTaskAsync(
            options.OrgItemId, license, options.AccountIds.ToArray(), user).ConfigureAwait(true);

        // A non-negative task id means the task was started. A negative one is passed on as the
        // result code and reported as its business error.
        if (assignLicenseTaskId >= 0)
        {
            const string message = "Success.MOS_ASSIGN_O365_LICENSE_TASK";

            return PrepareMessageEventArgs(message);
        }

        return PrepareMessageEventArgs(string.Empty, null, null, null, assignLicenseTaskId);
    }

    private async Task<MessageEventArgs> SetIntegrationLicenseAsync(DoActionOptions options, bool assign)
    {
        // A missing connection id, an id of 0 or less, or an empty SKU returns success without any
        // provider call.
        if (options.IntegrationConnectionId is null or <= 0 || string.IsNullOrEmpty(options.IntegrationSku))
        {
            return PrepareMessageEventArgs(string.Empty);
        }

        var connectionId = options.IntegrationConnectionId.Value;
        var sku = options.IntegrationSku;
        var accountIds = options.AccountIds.ToArray();
        var results = assign
            ? await _proxies.Connectors.AssignUserLicensesBulkAsync(options.OrgItemId, accountIds, connectionId, sku)
            : await _proxies.Connectors.RevokeUserLicensesBulkAsync(options.OrgItemId, accountIds, connectionId, sku);

        // Only failed rows get an entry, and each needs one account lookup for its name, which
        // stays null when the account is not found.
        var failures = results.Where(r => !r.Success).ToList();
        var bulkResults = new List<BulkResult>();
        foreach (var failure in failures)
        {
            var account = await _proxies.Organizations.GetAccountByIdAsync(failure.AccountId);
            bulkResults.Add(new BulkResult
            {
                AccountId = failure.AccountId,
                UserName = account?.AccountName,
                StatusCode = failure.Message
            });
        }

        if (bulkResults.Count > 0)
        {
            // The provider's message is used as a resource key. IStringLocalizer returns the key
            // itself when no resource matches, so unknown messages show as they came.
            return new MessageEventArgs(MessageType.Error, _localize[assign ? "Error.AssignIntegrationLicense" : "Error.RevokeIntegrationLicense"])
            {
                BulkResults = bulkResults.Select(m =>
                {
                    m.StatusCode = _localize[m.StatusCode];
                    return m;
                }).ToList()
            };
        }

        return PrepareMessageEventArgs(assign ? "Success.AssignIntegrationLicense" : "Success.RevokeIntegrationLicense");
    }

    private async Task<MessageEventArgs> SetUserRoleAsync(DoActionOptions options, bool assign)
    {
        // A missing or non-positive role id returns success without a provider call.
        if (options.UserRoleId is null or <= 0)
        {
            return PrepareMessageEventArgs(string.Empty);
        }

        // Names are filled only after all chunks have run, and only for rows that need them.
        var result = await DoUserRoleBulkAction(options);
        await FillUserNamesAsync(options.OrgItemId, result.Users);

        var failures = result.Users.Where(u => !u.Success).ToList();
        if (failures.Count > 0)
        {
            // Only failing accounts are listed. These status texts are not passed through the
            // localizer: failed setting texts come from the provider as they are, and Message was
            // already localized by ToUserResult or DoUserRoleBulkAction.
            return new MessageEventArgs(MessageType.Error, _localize[assign ? "Error.AssignUserRole" : "Error.RemoveUserRole"])
            {
                // a User Role failure usually brings its own detail text, show that rather than a bare error
                BulkResults = failures.Select(u => new BulkResult
                {
                    AccountId = u.AccountId,
                    UserName = u.UserName,
                    StatusCode = u.Failed.Count > 0
                        ? string.Join("; ", u.Failed)
                        : u.Message
                }).ToList()
            };
        }

        return PrepareMessageEventArgs(assign ? "Success.AssignUserRole" : "Success.RemoveUserRole");
    }

    /// <summary>
    /// Runs a User Roles assign or remove across the selected accounts and returns every account's outcome.
    /// Accounts are processed in <see cref="UserRolesBulkChunkSize"/>-sized chunks.
    /// </summary>
    public async Task<UserRoleBulkActionResultUi> DoUserRoleBulkAction(DoActionOptions options)
    {
        // Only AssignUserRole and RemoveUserRole are accepted; any other action throws
        // ArgumentException.
        var assign = options.SelectedAction == UserActionTypes.AssignUserRole;
        if (!assign && options.SelectedAction != UserActionTypes.RemoveUserRole)
        {
            throw new ArgumentException("The action is not a User Role action.", nameof(options));
        }

        var result = new UserRoleBulkActionResultUi();
        // A missing or non-positive role id returns an empty result without calling the provider.
        if (options.UserRoleId is null or <= 0)
        {
            return result;
        }

        // This label is used only in log messages.
        var action = !assign ? "remove" : options.RecordOnly ? "record-only assign" : "assign";
        var userRoleId = options.UserRoleId.Value;

        // a user appears once even when the scope was submitted with an overlapping account list
        var accountIds = options.AccountIds.Where(id => id > 0).Distinct().ToArray();

        // after a mid pass provider failure the accounts already processed keep their outcome and the
        // remainder is reported as not processed
        var processed = 0;

        // Ids of 0 or less are dropped and duplicates kept once before chunking. For example, 60
        // distinct ids give chunks of 25, 25 and 10, each sent in one provider call.
        foreach (var chunk in accountIds.Chunk(UserRolesBulkChunkSize))
        {
            IList<UserRoleBulkResult> rows;
            try
            {
                // RecordOnly matters only for assign, and IncludeLicenses only for a full assign.
                rows = !assign
                    ? await _proxies.Organizations.UnassignUserRoleBulkAsync(options.OrgItemId, chunk, userRoleId)
                    : options.RecordOnly
                        ? await _proxies.Organizations.AssignUserRoleRecordOnlyAsync(options.OrgItemId, chunk, userRoleId)
                        : await _proxies.Organizations.AssignUserRoleBulkAsync(options.OrgItemId, chunk, userRoleId, options.IncludeLicenses);
            }
            catch (Exception ex) when (ex is not OperationCanceledException)
            {
                // the provider failed mid pass or before the run produced a result: log it and
                // surface the failure rather than inventing outcomes
                _logger.LogError(ex, "Bulk {Action} of User Role {UserRoleId} failed in organization {OrgItemId} for accounts {AccountIds} ({Processed} of {Total} users were already processed)",
                    action, userRoleId, options.OrgItemId, string.Join(",", chunk), processed, accountIds.Length);

                // A failure in the first chunk has no outcomes to keep, so it is rethrown to
                // DoAction, which shows the generic error. After at least one chunk, the failed
                // chunk and every later account are marked not processed: with 60 ids and a
                // failure in the second chunk, 25 accounts keep their outcome and 35 are not
                // processed.
                if (processed == 0)
                {
                    throw;
                }

                result.Users.AddRange(accountIds.Skip(processed).Select(id => new UserRoleBulkUserResultUi
                {
                    AccountId = id,
                    Success = false,
                    Message = _localize["Error.UserRolesNotProcessed"]
                }));
                break;
            }

            // A null row list and null rows are tolerated, and duplicate rows for one account keep
            // the first. Each account of the chunk then gets one result in chunk order; an account
            // with no row gets a null outcome, which ToUserResult counts as failed.
            var byAccount = (rows ?? new List<UserRoleBulkResult>())
                .Where(r => r != null)
                .GroupBy(r => r.AccountId)
                .ToDictionary(g => g.Key, g => g.First());

            foreach (var accountId in chunk)
            {
                byAccount.TryGetValue(accountId, out var outcome);
                result.Users.Add(ToUserResult(accountId, outcome, action, options.OrgItemId, userRoleId));
            }

            // Increased only after a chunk's outcomes are recorded, so the catch above can skip
            // exactly the accounts already reported.
            processed += chunk.Length;
        }

        return result;
    }

    /// <summary>
    /// Blank entries are dropped from the applied, failed and skipped lists. Success needs a row,
    /// the row's own Success flag and no remaining failed entry. A failure is logged, and gets the
    /// generic message only when there is no failed detail, so SetUserRoleAsync shows either the
    /// joined failed list or that message.
    /// </summary>
    private UserRoleBulkUserResultUi ToUserResult(
        int accountId,
        UserRoleBulkResult source,
        string action,
        int orgItemId,
        int userRoleId)
    {
        var failed = (source?.Failed ?? new List<string>()).Where(f => !string.IsNullOrWhiteSpace(f)).ToList();
        var user = new UserRoleBulkUserResultUi
        {
            AccountId = accountId,
            Success = source != null && source.Success && failed.Count == 0,
            Applied = (source?.Applied ?? new List<string>()).Where(a => !string.IsNullOrWhiteSpace(a)).ToList(),
            Failed = failed,
            Skipped = (source?.Skipped ?? new List<string>()).Where(s => !string.IsNullOrWhiteSpace(s)).ToList()
        };

        if (!user.Success)
        {
            _logger.LogWarning(
                "Bulk {Action} of User Role {UserRoleId} in organization {OrgItemId} did not succeed for account {AccountId}: {FailedCount} failed and {AppliedCount} applied settings. Detail: {Detail}",
                action, userRoleId, orgItemId, accountId, failed.Count, user.Applied.Count, failed.Count > 0 ? string.Join("; ", failed) : source?.Message);

            // when there is no own detail to show, fall back to a generic message
            if (failed.Count == 0)
            {
                user.Message = _localize["Error.UserRolesUser"];
            }
        }

        return user;
    }

    private async Task FillUserNamesAsync(int orgItemId, IEnumerable<UserRoleBulkUserResultUi> rows)
    {
        // Only failed rows and rows with skipped settings need a name, and the lookup is skipped
        // entirely when there are none.
        var needName = rows.Where(r => !r.Success || r.Skipped.Count > 0).ToList();
        if (needName.Count == 0)
        {
            return;
        }

        try
        {
            // One call fetches all accounts of the organization instead of one lookup per row.
            // Duplicate account ids keep the first. If the call fails, the failure is logged and
            // names stay empty, so the action is not failed.
            var accounts = await _proxies.Organizations.GetAllOrganizationAccountsAsync(orgItemId);
            var byId = new Dictionary<int, ExchangeAccount>();
            foreach (var account in accounts ?? Array.Empty<ExchangeAccount>())
            {
                byId.TryAdd(account.AccountId, account);
            }

            foreach (var row in needName)
            {
                if (byId.TryGetValue(row.AccountId, out var account))
                {
                    // The display name is preferred; when it is blank, the UPN is used, then the
                    // account name.
                    row.UserName = string.IsNullOrWhiteSpace(account.DisplayName) ? account.UserPrincipalName ?? account.AccountName : account.DisplayName;
                }
            }
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            _logger.LogWarning(ex, "Could not read the account names of organization {OrgItemId} for the User Roles bulk result", orgItemId);
        }
    }

    private async Task<MessageEventArgs> SetO365SyncAsync(DoActionOptions options, bool isSync)
    {
        // The quota is checked in both directions but only blocks sync; desync runs whatever the
        // result is.
        var quotaAccess = await CheckO365UserQuotaAsync(options.AccountIds, options);
        if (isSync && !quotaAccess)
        {
            // Sync that would exceed the Microsoft 365 user quota returns result code -3109 before
            // any task is started.
            return PrepareMessageEventArgs(string.Empty, null, null, null, -3109);
        }

        // The variable holds the sync task id. A non-negative id means the task was started; a
        // negative one is reported as its business error.
        var assignLicenseTaskId = await _proxies.MicrosoftOnline.RunSyncUsersWithO365TaskAsync(options.OrgItemId, options.AccountIds.ToArray(), isSync);

        if (assignLicenseTaskId >= 0)
        {
            const string message = "Success.MOS_SYNC_USERS_WITH_O365_TASK";

            return PrepareMessageEventArgs(message);
        }

        return PrepareMessageEventArgs(string.Empty, null, null, null, assignLicenseTaskId);
    }

    /// <summary>
    /// Returns false without the MicrosoftOnlineServices group and true when the quota is -1.
    /// Otherwise the selected accounts not yet in Microsoft 365 are added to the current count: 20 allocated,
    /// 18 used and 2 selected gives 20 ≥ 20, so true.
    /// </summary>
    private async Task<bool> CheckO365UserQuotaAsync(List<int> accountIds, DoActionOptions options)
    {
        var context = await _packageContextService.GetCachedPackageContext(options.PackageId);

        if (!context.Groups.ContainsKey("MicrosoftOnlineServices"))
        {
            return false;
        }

        var organizationStatistics = await _proxies.Organizations.GetOrganizationStatisticsAsync(options.OrgItemId);

        if (organizationStatistics.AllocatedO365Users == -1)
        {
            return true;
        }

        // Loads each account in turn, blocking on each call's Result, and counts only those that
        // are not yet Microsoft 365 accounts.
        var accounts = accountIds.Select(id => _proxies.Organizations.GetAccountByIdAsync(id).Result).ToList();
        var usersCount = accounts.Count(x => !x.IsO365Account);

        return organizationStatistics.AllocatedO365Users >= organizationStatistics.O365Users + usersCount;
    }

    private async Task<MessageEventArgs> SetJournalingAsync(DoActionOptions options)
    {
        // Without a rule id nothing changes. The first failure stops the loop and reports the
        // generic error; earlier accounts keep the rule.
        if (!options.JournalingRuleId.HasValue)
        {
            return PrepareMessageEventArgs(string.Empty);
        }

        try
        {
            foreach (var id in options.AccountIds)
            {
                await _proxies.ExchangeServer.SetExchangeAccountJournalingRuleIdAsync(options.OrgItemId, id, options.JournalingRuleId.Value, WebMapper.MapEnum<JournalingRuleScope>(options.JournalingRuleScope));
            }
        }
        catch (Exception e)
        {
            return PrepareMessageEventArgs("Error.ACTIONS_MESSAGE", null, e);
        }

        return PrepareMessageEventArgs(string.Empty);
    }

    private async Task<MessageEventArgs> SendPasswordResetSmsAsync(DoActionOptions options)
    {
        // Accounts with no mobile phone are skipped silently, and success is returned even when
        // every account was skipped.
        var accountsWithoutPhones = await GetAccountsWithoutPhoneAsync(options);

        foreach (var accountId in options.AccountIds.Except(accountsWithoutPhones.Select(x => x.AccountId)))
        {
            await _proxies.Organizations.SendResetUserPasswordLinkSmsAsync(options.OrgItemId, accountId, "Group action", null);
        }

        return PrepareMessageEventArgs(string.Empty);
    }

    /// <summary>
    /// Reads each account's general settings; a null or empty mobile phone puts the account in the
    /// list.
    /// </summary>
    private async Task<List<OrganizationUser>> GetAccountsWithoutPhoneAsync(DoActionOptions options)
    {
        var accounts = options.AccountIds;
        var accountsWithoutPhones = new List<OrganizationUser>();
        foreach (var accountId in accounts)
        {
            var account = await _proxies.Organizations.GetUserGeneralSettingsAsync(options.OrgItemId, accountId);
            if (string.IsNullOrEmpty(account.MobilePhone))
            {
                accountsWithoutPhones.Add(account);
            }
        }

        return accountsWithoutPhones;
    }

    private async Task<MessageEventArgs> SendPasswordResetEmailsAsync(DoActionOptions options)
    {
        // Sends one email per account with the "Group action" label. The first exception stops the
        // loop and reaches DoAction's generic error.
        foreach (var accountId in options.AccountIds)
        {
            await _proxies.Organizations.SendResetUserPasswordEmailAsync(options.OrgItemId, accountId, "Group action", null);
        }

        return PrepareMessageEventArgs(string.Empty);
    }

    private async Task<MessageEventArgs> SetMailboxPlanAsync(DoActionOptions options)
    {
        // Without a plan id nothing changes and success is returned.
        if (!options.MailboxPlanId.HasValue)
        {
            return PrepareMessageEventArgs(string.Empty, null, null, null, 0);
        }

        foreach (var accountId in options.AccountIds)
        {
            // Each mailbox is read first so its archiving plan and archiving flag are sent back
            // unchanged with the new plan.
            var account = await _proxies.ExchangeServer.GetAccountAsync(options.OrgItemId, accountId);
            await _proxies.ExchangeServer.SetExchangeMailboxPlanAsync(options.OrgItemId, accountId, options.MailboxPlanId.Value,
                account.ArchivingMailboxPlanId, account.EnableArchiving);
        }

        return PrepareMessageEventArgs(string.Empty);
    }

    /// <summary>
    /// An empty level name does nothing. An empty level id clears the level by setting id 0, with
    /// no quota check. A non-numeric id, or a level whose "ServiceLevel." quota is not in the
    /// package, also does nothing and reports success.
    /// </summary>
    private async Task<MessageEventArgs> ChangeUsersServiceLevelAsync(DoActionOptions options)
    {
        var levelName = options.NewServiceLevelName;
        if (string.IsNullOrEmpty(levelName))
        {
            return PrepareMessageEventArgs(string.Empty);
        }

        if (string.IsNullOrEmpty(options.NewServiceLevelId))
        {
            return await ChangeUsersServiceLevelsAsync(options.AccountIds, 0, options.OrgItemId);
        }

        if (!int.TryParse(options.NewServiceLevelId, out var levelId))
        {
            return PrepareMessageEventArgs(string.Empty);
        }

        var quotaName = "ServiceLevel." + levelName;

        var context = await _packageContextService.GetCachedPackageContext(options.PackageId);
        if (!context.Quotas.ContainsKey(quotaName))
        {
            return PrepareMessageEventArgs(string.Empty);
        }

        var accounts = options.AccountIds.Select(id => _proxies.Organizations.GetAccountByIdAsync(id).Result).ToList();
        // Only accounts not already at the level count against the quota: 5 selected with 2
        // already at it need 3 free places.
        var usersCount = accounts.Count - accounts.Count(x => x.LevelId == levelId);
        var organizationStatistics = await _proxies.Organizations.GetOrganizationStatisticsByOrganizationAsync(options.OrgItemId);
        if (!CheckServiceLevelQuota(levelName, organizationStatistics.ServiceLevels, usersCount))
        {
            // A failed quota check stops before any account is changed and reports the business
            // error for -1.
            return PrepareMessageEventArgs(string.Empty, null, null, null, -1);
        }

        return await ChangeUsersServiceLevelsAsync(options.AccountIds, levelId, options.OrgItemId);
    }

    /// <summary>
    /// A level missing from the statistics fails the check, and an allocated value of -1 always
    /// passes. Otherwise 10 allocated, 8 used and 3 new gives 10 &lt; 11, so it fails.
    /// </summary>
    private bool CheckServiceLevelQuota(string serviceLevelName, List<QuotaValueInfo> quotas, int itemCount)
    {
        var serviceLevelQuota = quotas.FirstOrDefault(q => q.QuotaName.Replace("ServiceLevel.", "") == serviceLevelName);
        if (serviceLevelQuota == null)
        {
            return false;
        }

        if (serviceLevelQuota.QuotaAllocatedValue == -1)
        {
            return true;
        }

        return serviceLevelQuota.QuotaAllocatedValue >=
               serviceLevelQuota.QuotaUsedValue + itemCount;
    }

    /// <summary>
    /// Stops at the first negative service result and reports it; earlier accounts keep the new
    /// level.
    /// </summary>
    protected async Task<MessageEventArgs> ChangeUsersServiceLevelsAsync(List<int> accountIds, int serviceLevelId, int orgItemId)
    {
        foreach (var accountId in accountIds)
        {
            var result1 = await _proxies.Organizations.SetUserServiceLevelAsync(orgItemId, accountId, serviceLevelId);
            if (result1 < 0)
            {
                return PrepareMessageEventArgs(string.Empty, null, null, null, result1);
            }
        }

        return PrepareMessageEventArgs(string.Empty, null, null, null, 0);
    }

    /// <summary>
    /// Options are converted by name through MapUiOptions, both for the preselected options and for
    /// the locked ones.
    /// </summary>
    public async Task<DisableUserDialogModelUi> GetDisableUserDialogModel(int orgItemId)
    {
        var template = await _proxies.Organizations.GetDisableUserOptionsTemplateAsync(orgItemId);

        return new DisableUserDialogModelUi
        {
            IsAdmin = template.IsAdmin,
            CanSetPassword = template.CanSetPassword,
            SelectedOptions = MapUiOptions(template.SelectedOptions),
            LockedOptions = MapUiOptions(template.LockedOptions)
        };
    }

    private async Task<MessageEventArgs> DisableOrganizationUserAsync(DoActionOptions options, bool disable)
    {
        // Enabling sends only DisableUser false. Disabling copies the ticket, reason and every
        // per-option flag from the request, so DisableUserOptionsUi must be set for a disable. The
        // same options object is sent for every account.
        var disableUserOptions = !disable
            ? new DisableUserOptions { DisableUser = false }
            : new DisableUserOptions
            {
                DisableUser = true,
                DisabledTicketNumber = options.DisabledTicketNumber,
                DisabledReason = options.DisabledReason,
                RemoveAllRules = options.DisableUserOptionsUi.RemoveAllRules,
                ResetPassword = options.DisableUserOptionsUi.ResetPassword,
                RemoveAllMobileDevices = options.DisableUserOptionsUi.RemoveAllMobileDevices,
                RemoveFromAllGroups = options.DisableUserOptionsUi.RemoveFromAllGroups,
                HideFromGlobalAddressList = options.DisableUserOptionsUi.HideFromGlobalAddressList,
                Password = options.DisableUserOptionsUi.Password,
                RevokeAllSessions = options.DisableUserOptionsUi.RevokeAllSessions,
                DisableOneDriveSharing = options.DisableUserOptionsUi.DisableOneDriveSharing,
                RemoveLicenses = options.DisableUserOptionsUi.RemoveLicenses,
                SuspendThirdPartyLicenses = options.DisableUserOptionsUi.SuspendThirdPartyLicenses
            };

        foreach (var accountId in options.AccountIds)
        {
            await _proxies.Organizations.DisableOrganizationUserAccountExtAsync(options.OrgItemId, accountId, disableUserOptions);
        }

        return PrepareMessageEventArgs(string.Empty);
    }

    private async Task<MessageEventArgs> SetRiskyUsersAsync(DoActionOptions options)
    {
        // One risk ticket is created per account with the shared reason from
        // SetRiskyUserOptionsUi, which must be set.
        foreach (var accountId in options.AccountIds)
        {
            await _proxies.MicrosoftOnline.CreateRiskTicketForOrganizationUserAsync(options.OrgItemId, accountId,
                options.SetRiskyUserOptionsUi.Reason);
        }

        return PrepareMessageEventArgs(string.Empty);
    }

    /// <summary>
    /// Builds a request model for each account from its settings and the shared options. Email
    /// requests need an email; every other request type needs both a mobile number and a country
    /// code. Missing data adds an error row and skips the account. Any error row makes the whole
    /// message an error while still listing every row.
    /// </summary>
    private async Task<MessageEventArgs> SendUsersVerificationRequestsAsync(DoActionOptions options)
    {
        var results = new List<BulkResult>();

        foreach (var accountId in options.AccountIds)
        {
            var user = await _proxies.Organizations.GetUserGeneralSettingsAsync(options.OrgItemId, accountId);
            var model = WebMapper.ToUserVerificationRequestModel(user);
            model.OrgItemId = options.OrgItemId;
            model.AccountId = accountId;
            model.Reason = options.UsersVerificationOptions.Reason;
            model.EnableSmsVerification = options.UsersVerificationOptions.EnableSmsVerification;
            model.RequestType = options.UsersVerificationOptions.RequestType;

            if (model.RequestType == UserRequestType.Email)
            {
                if (string.IsNullOrEmpty(model.Email))
                {
                    results.Add(new BulkResult
                    {
                        AccountId = accountId,
                        UserName = user.DisplayName,
                        StatusCode = "Error.USER_VERIFICATION_EMAIL_NOT_SET"
                    });
                }
                else
                {
                    await _proxies.Organizations.SendUserVerificationEmailAsync(options.OrgItemId, accountId,
                        model.Reason, model.Email, model.EnableSmsVerification, false);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(model.Mobile) || string.IsNullOrEmpty(model.CountryCode))
                {
                    results.Add(new BulkResult
                    {
                        AccountId = accountId,
                        UserName = user.DisplayName,
                        StatusCode = "Error.USER_VERIFICATION_MOBILE_NOT_SET"
                    });
                }
                else
                {
                    // The mobile number and country code are combined by the helper, and its
                    // result is the number sent.
                    var phoneE164 = await _phoneNumberFormattingHelper.FormatForStoring(model.Mobile, model.CountryCode);
                    var smsResult = await _proxies.Organizations.SendUserVerificationSmsAsync(model.OrgItemId, model.AccountId,
                        model.Reason, phoneE164, model.EnableSmsVerification, false);
                    if (!smsResult.IsSuccess)
                    {
                        // A failed SMS gives a row with "Error." plus the first error code, so
                        // PrepareMessageEventArgs can localize it and treat it as an error.
                        results.Add(new BulkResult
                        {
                            AccountId = accountId,
                            UserName = user.DisplayName,
                            StatusCode = ErrorMessagePrefix + smsResult.ErrorCodes[0]
                        });
                    }
                }
            }
        }

        return PrepareMessageEventArgs(string.Empty, results);
    }

    private async Task<MessageEventArgs> UnsetRiskyUsersAsync(DoActionOptions options)
    {
        foreach (var accountId in options.AccountIds)
        {
            await _proxies.MicrosoftOnline.CloseRiskTicketForOrganizationUserAsync(options.OrgItemId, accountId);
        }

        return PrepareMessageEventArgs(string.Empty);
    }

    /// <summary>
    /// Writes back every general setting of each account with its current values, replacing only
    /// the disabled flag, service level and VIP flag when their arguments are not null. When
    /// disable is given, the Microsoft 365 sign-in is set to the opposite first. The manager is
    /// passed by account name, or empty when there is none. The first negative result stops the
    /// loop.
    /// </summary>
    private async Task<MessageEventArgs> ChangeUsersSettingsAsync(DoActionOptions options, bool? disable, int? serviceLevelId, bool? isVip)
    {
        foreach (var accountId in options.AccountIds)
        {
            var user = await _proxies.Organizations.GetUserGeneralSettingsAsync(options.OrgItemId, accountId);

            if (disable != null)
            {
                await _proxies.MicrosoftOnline.SetO365UserEnablingAsync(options.OrgItemId, accountId, !(bool)disable);
            }

            var result = await _proxies.Organizations.SetUserGeneralSettingsAsync(options.OrgItemId, accountId,
                user.DisplayName,
                string.Empty,
                user.AlternateEmailAddress,
                false,
                disable ?? user.Disabled,
                user.Locked,
                user.ExcludedFromIUReport,
                user.FirstName,
                user.Initials,
                user.LastName,
                user.Address,
                user.City,
                user.State,
                user.Zip,
                user.Country,
                user.JobTitle,
                user.Company,
                user.Department,
                user.Office,
                user.Manager != null ? user.Manager.AccountName : string.Empty,
                user.BusinessPhone,
                user.Fax,
                user.HomePhone,
                user.MobilePhone,
                user.Extension1,
                user.DirectPhone,
                user.Extension2,
                user.Pager,
                user.WebPage,
                user.Notes,
                user.ExternalEmail,
                user.SubscriberNumber,
                serviceLevelId ?? user.LevelId,
                isVip ?? user.IsVIP,
                user.UserMustChangePassword,
                user.PasswordNeverExpires,
                user.OrganizationLocationId,
                user.TwoFactorProvider,
                user.ExcludeFromMailchimpSync,
                user.DeviceProfileOverride,
                user.AutoRenewPassword,
                user.SavePasswordToVault,
                user.ExcludeFromUsersWithoutManagerReport,
                user.ExcludeFromMFACompliance,
                user.ExclusionReasonMFACompliance,
                user.ExclusionReasonMFAComplianceUpdatedBy,
                user.ExcludeFromMFAEnforcement,
                user.ExcludeFromBlockLegacyAuthentication,
                user.IgnoreOversizedMailboxCondition);

            if (result < 0)
            {
                return PrepareMessageEventArgs(string.Empty, null, null, null, result);
            }
        }

        return PrepareMessageEventArgs(string.Empty);
    }

    private async Task<MessageEventArgs> SetManagerAsync(DoActionOptions options)
    {
        // A missing manager id is sent as 0. All accounts go in one call.
        await _proxies.Organizations.SetUsersManagerAsync(options.OrgItemId, options.AccountIds.ToArray(),
            options.ManagerId.GetValueOrDefault());

        return PrepareMessageEventArgs(string.Empty);
    }

    /// <summary>
    /// Counts only accounts whose type would change. For user mailboxes, 10 allocated, 8 created
    /// and 4 selected of which 1 already is a user mailbox gives 10 &lt; 11, so false. Room and
    /// equipment share the resource quota, -1 allocated means unlimited, and an unknown type id
    /// returns false.
    /// </summary>
    private async Task<bool> CheckMailboxTypesQuota(List<int> accountIds, int accountTypeId, int orgItemId)
    {
        var statistics = await _proxies.ExchangeServer.GetOrganizationStatisticsAsync(orgItemId);

        var users = new List<OrganizationUser>();
        foreach (var id in accountIds)
        {
            users.Add(await _proxies.Organizations.GetAccountByIdAsync(id));
        }

        var usersCount = users.Count;

        switch (accountTypeId)
        {
            case (int)ExchangeAccountType.UserMailbox:
                if (statistics.AllocatedMailboxes == -1) return true;

                usersCount -= users.Count(x => x.AccountType == ExchangeAccountType.UserMailbox);
                return statistics.AllocatedMailboxes >= statistics.CreatedMailboxes + usersCount;
            case (int)ExchangeAccountType.Equipment:
            case (int)ExchangeAccountType.Room:
                if (statistics.AllocatedResourceMailboxes == -1) return true;

                usersCount -= users.Count(x => x.AccountType == ExchangeAccountType.Room || x.AccountType == ExchangeAccountType.Equipment);
                return statistics.AllocatedResourceMailboxes >= statistics.CreatedResourceMailboxes + usersCount;
            case (int)ExchangeAccountType.SharedMailbox:
                if (statistics.AllocatedSharedMailboxes == -1) return true;

                usersCount -= users.Count(x => x.AccountType == ExchangeAccountType.SharedMailbox);
                return statistics.AllocatedSharedMailboxes >= statistics.CreatedSharedMailboxes + usersCount;
            default:
                return false;
        }
    }

    /// <summary>
    /// Converts by enum member name, so every DisableUserOption name must also exist in
    /// DisableUserOptionUi or Enum.Parse throws. A null array gives an empty list.
    /// </summary>
    internal static List<DisableUserOptionUi> MapUiOptions(DisableUserOption[] options)
    {
        return (options ?? Array.Empty<DisableUserOption>())
            .Select(option => Enum.Parse<DisableUserOptionUi>(option.ToString()))
            .ToList();
    }
}
