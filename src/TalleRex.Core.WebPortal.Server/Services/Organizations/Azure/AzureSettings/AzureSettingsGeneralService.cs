/*
 * Serves the Azure / Microsoft 365 settings page for one organization. It builds an
 * AzureSettingsModel from the stored OrganizationO365Settings and from live calls through the
 * proxy provider, then writes user edits back. It also drives the tenant-admin OAuth flows,
 * creates or attaches tenants, and manages the tenant application's permission scope. It runs
 * health checks and repairs for the BPRT bulk token. A full bind is BindAzureSettingsStep1 with a
 * null model followed by BindAzureSettingsStep2 on the result, because Step2 depends on
 * IsNewTenantMode and IsApplicationExists set by Step1. The service keeps no mutable state of its
 * own; every method re-reads settings through the proxies, so concurrent saves are
 * last-writer-wins.
 */
using Microsoft.Extensions.Logging;
using TalleRex.Base.Extensions;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services.Package;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Azure;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.ResultObjects;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using TalleRex.Base.Access;
using TalleRex.EnterpriseServer.Base.Azure;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Azure.AzureSettings
{
	/// <summary>
	/// A scoped service whose public methods are called per request; the model passed in is both
	/// input from the client and the object returned with refreshed flags.
	/// </summary>
	public class AzureSettingsGeneralService : IScopedService
	{
		/// <summary>
		/// Gateway to every remote service used here (organizations, Microsoft Online, SharePoint,
		/// packages, users, Windows agent); all reads and writes of stored settings go through it.
		/// </summary>
		private readonly IProxyProvider _proxies;
		/// <summary>
		/// Used only by Step2 for a short-lived cached read of the organization's O365 settings.
		/// </summary>
		private readonly TalleRex.Base.Common.CacheService _cacheService;
		private readonly PackageContextService _packageContextService;
		private readonly PackageQuotasService _packageQuotasService;
		private readonly CustomerAgreementService _customerAgreementService;
		private readonly AuthorizedUserProvider _authorizedUser;
		private readonly PeerRoleService _peerRoleService;
		private readonly ILogger<AzureSettingsGeneralService> _logger;

		public AzureSettingsGeneralService(IProxyProvider proxies, TalleRex.Base.Common.CacheService cacheService, PackageContextService packageContextService, PackageQuotasService packageQuotasService, CustomerAgreementService customerAgreementService, AuthorizedUserProvider authorizedUser, PeerRoleService peerRoleService, ILogger<AzureSettingsGeneralService> logger)
		{
			_logger = logger;
			_proxies = proxies;
			_cacheService = cacheService;
			_packageContextService = packageContextService;
			_packageQuotasService = packageQuotasService;
			_customerAgreementService = customerAgreementService;
			_authorizedUser = authorizedUser;
			_peerRoleService = peerRoleService;
		}

		/// <summary>
		/// Turns the single access mask returned for the TenantAdminRelationships permission into
		/// three flags, each tested with its own HasFlag, so a mask combining several bits sets
		/// several flags. IsAdminAccount is true only when the account type equals AnyPeer.
		/// </summary>
		private async Task FillAccessFlags(AzureSettingsModel model)
		{
			var user = await _authorizedUser.GetUser();
			var mode = await _peerRoleService.GetPermAccess(user, PeerPerm.TenantAdminRelationships);
			model.CanViewAdminRelationships = mode.HasFlag(RoleAccessTypeUi.View);
			model.CanEditAdminRelationships = mode.HasFlag(RoleAccessTypeUi.Edit);
			model.CanCreateAdminRelationships = mode.HasFlag(RoleAccessTypeUi.Create);
			model.IsAdminAccount = (await _authorizedUser.GetAccountType(user)) == PeerPermContext.AnyPeer;
		}

		/// <summary>
		/// Asks the role service directly instead of reading the model flag, so a value posted by
		/// the client cannot grant creation rights.
		/// </summary>
		private async Task<bool> CanCreateAdminRelationships() =>
			await _peerRoleService.HasPerm(PeerPerm.TenantAdminRelationships, RoleAccessTypeUi.Create);

		/// <summary>
		/// A null model means a first load: a fresh model is created and filled from stored
		/// settings. A non-null model is a postback; its client values are kept and only the
		/// computed flags below are refreshed. The steps run in order: access flags first, because
		/// the GDAP checks are gated on CanViewAdminRelationships. Application existence comes
		/// next, because both the compliance check and the Global Admin check read
		/// IsApplicationExists.
		/// </summary>
		public async Task<AzureSettingsModel> BindAzureSettingsStep1(
			int orgItemId,
			int packageId,
			AzureSettingsModel model,
			UserRoleUi? loggedUserRole,
			int? loggedUserEffectiveUserId)
		{
			// Read directly on every call, not through the cache that Step2 uses.
			var settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
			if (model == null)
			{
				model = new AzureSettingsModel() { IsOpening = true };
				await BindSettings(model, packageId, settings, loggedUserRole);
				// Visibility depends on the package quota for Azure subscriptions combined with
				// the organization's stored Azure settings; the budget fields are filled only when
				// visible.
				model.AzureBudgetVisible = AzureBudgetSection.IsVisible(await _packageQuotasService.CheckQuota(packageId, "Mos.EnableAzureSubscriptions"), settings.OrganizationAzureSettings);
				if (model.AzureBudgetVisible)
				{
					AzureBudgetSection.FillModel(model, settings.OrganizationAzureSettings);
				}
			}
			await FillAccessFlags(model);
			await CheckApplicationExistence(orgItemId, model);
			await CheckAppPermissionsCompliance(model, orgItemId);
			if (model.CanViewAdminRelationships)
			{
				await CheckGdapGlobalAdminRoleExistence(orgItemId, model, settings);
			}

			model.ExcludeFromServerAdminReportVisible = loggedUserRole == UserRoleUi.Administrator;
			// Both resource groups must be present and enabled in the package; the && skips the
			// second lookup when the first is false.
			model.OtherSettingsVisible =
				await GroupsContains("Exchange", packageId) &&
				await GroupsContains("MicrosoftOnlineServices", packageId);
			model.IsP2LicenseExists = await _proxies.MicrosoftOnline.CheckAzurePremiumP2LicenseAsync(orgItemId);
			// Without a P2 license the PIM eligible group list is not loaded and the model keeps
			// whatever value it already had.
			if (model.IsP2LicenseExists)
			{
				model.PimEligibleGroupsIds = (await _proxies.MicrosoftOnline.GetPimEligibleGroupsForOrgAsync(orgItemId))
					.Select(g => g.GroupId).ToArray();
			}
			await GetAdminRelationship(orgItemId, model, settings);
			await GetPimData(orgItemId, model);
			model.IsDeltaLinkFailed = await _proxies.MicrosoftOnline.CheckDeltaLinkFailedAsync(orgItemId);

			if (model.CanViewAdminRelationships)
			{
				// A null result is replaced by an empty array, so the FirstOrDefault below yields
				// null instead of throwing.
				model.AvailableGdapPolicyNames = await _proxies.MicrosoftOnline.GetGdapPolicyNamesAsync() ?? Array.Empty<string>();
			}

			// A user without Create permission cannot keep automatic GDAP setup switched on,
			// whatever the client posted.
			if (model.IsNewTenantMode && !model.CanCreateAdminRelationships)
			{
				model.NewTenant.SetGdapAutomatically = false;
			}

			// Default the GDAP policy to the first configured policy.
			if (model.IsNewTenantMode && string.IsNullOrEmpty(model.NewTenant.DefaultGdapPolicyName))
			{
				// With no configured policies the default name stays null.
				model.NewTenant.DefaultGdapPolicyName = model.AvailableGdapPolicyNames.FirstOrDefault();
			}

			return model;
		}

		/// <summary>
		/// Sets IsApplicationExists from a live check. A BusinessErrorException whose messages
		/// contain the text "Forbidden" or "BadRequest" is taken to mean the app cannot be checked,
		/// not that the check failed. Such a case gives exists=false with unverifiable=true, and
		/// any other exception propagates to the caller.
		/// </summary>
		private async Task CheckApplicationExistence(int orgItemId, AzureSettingsModel model)
		{
			try
			{
				model.IsApplicationExists = await _proxies.MicrosoftOnline.CheckApplicationExistenceAsync(orgItemId);
				model.IsApplicationExistenceUnverifiable = false;
			}
			catch (BusinessErrorException bex) when (bex.Errors.Any(er => er.Message.Contains(nameof(System.Net.HttpStatusCode.Forbidden))) ||
				bex.Errors.Any(er => er.Message.Contains(nameof(System.Net.HttpStatusCode.BadRequest))))
			{
				model.IsApplicationExists = false;
				model.IsApplicationExistenceUnverifiable = true;
			}
		}

		/// <summary>
		/// Checks whether the Global Admin role assignment already exists in the customer's Entra ID.
		/// </summary>
		private async Task CheckGdapGlobalAdminRoleExistence(int orgItemId, AzureSettingsModel model, OrganizationO365Settings settings)
		{
			// External tenants, organizations without a tenant app client id, and missing apps are
			// skipped; GdapGlobalAdminRoleExists then keeps its prior value.
			if (settings.IsExternalTenantBool || string.IsNullOrEmpty(settings.TenantApplicationClientId) || !model.IsApplicationExists)
			{
				return;
			}

			var relationships = await _proxies.MicrosoftOnline.GetDelegatedAdminRelationshipsForOrgAsync(orgItemId);
			// Picks the newest relationship whose status is "active" in any letter case; MaxBy
			// returns null on an empty sequence, which leaves the flag unchanged.
			var relationship = relationships
				.Where(r => string.Equals(r.Status, "active", StringComparison.OrdinalIgnoreCase))
				.MaxBy(r => r.CreatedDateTime);

			if (relationship != null)
			{
				// The role name is matched exactly and case-sensitively.
				model.GdapGlobalAdminRoleExists =
					relationship.AccessDetails.UnifiedRoles.FirstOrDefault(r => r.RoleName == "Global Administrator") != null;
			}
		}

		/// <summary>
		/// Both lists are reloaded on every bind, one call per item type, overwriting whatever the
		/// model held.
		/// </summary>
		private async Task GetPimData(int orgItemId, AzureSettingsModel model)
		{
			//O365 tenant groups
			model.PimAuthorizationRequiredGroupsIds = (await _proxies.MicrosoftOnline.GetAuthorizationRequiredPimItemsAsync(orgItemId, PimAccessItemType.Group))
					.Select(i => i.AccessItemId).ToArray();

			//O365 tenant roles
			model.PimAuthorizationRequiredRolesIds = (await _proxies.MicrosoftOnline.GetAuthorizationRequiredPimItemsAsync(orgItemId, PimAccessItemType.DirectoryRole))
					.Select(i => i.AccessItemId).ToArray();
		}

		/// <summary>
		/// When the organization has a tenant application client id (any non-null value, including
		/// an empty string), both GDAP flags are forced true and no remote call is made. Otherwise
		/// the relationship data is loaded only for users who may view it.
		/// </summary>
		private async Task GetAdminRelationship(int orgItemId, AzureSettingsModel model, OrganizationO365Settings settings)
		{
			if (settings?.TenantApplicationClientId != null) // GDAP variant
			{
				model.GdapAccessAssignmentsExists = true;
				model.PolicyMatchRelationshipExists = true;
				return;
			}

			if (!model.CanViewAdminRelationships)
			{
				return;
			}

			// The property pattern is true only when settings is non-null and CustomerDeniesGdap
			// is false.
			if (settings is { CustomerDeniesGdap: false })
			{
				model.PolicyMatchRelationshipExists = await _proxies.MicrosoftOnline.PolicyMatchRelationshipExistsAsync(orgItemId);
			}

			var relationships = await _proxies.MicrosoftOnline.GetDelegatedAdminRelationshipsForOrgAsync(orgItemId);
			if (relationships != null && relationships.Any())
			{
				// Only relationships whose display name contains the CSP partner name, ignoring
				// case, are considered; the newest by creation time wins.
				var relationship = relationships
					.Where(r => r.DisplayName.Contains(model.CspPartnerName, StringComparison.InvariantCultureIgnoreCase))
					.MaxBy(r => r.CreatedDateTime);
				if (relationship != null)
				{
					model.AdminRelationship = WebMapper.ToDelegatedAdminRelationshipUi(relationship);
					var access = await _proxies.MicrosoftOnline.GetAccessAssignmentsAsync(relationship.Id);
					// The flag is true only when the chosen relationship has at least one access
					// assignment.
					model.GdapAccessAssignmentsExists = access != null && access.Any();
				}
			}
		}

		/// <summary>
		/// Expects the model produced by Step1. ProfileInfo is reset first, so in new-tenant mode
		/// the early return hands back an empty profile for the create form.
		/// </summary>
		public async Task<AzureSettingsModel> BindAzureSettingsStep2(
			int orgItemId,
			int packageId,
			AzureSettingsModel model,
			UserRoleUi? loggedUserRole,
			int? loggedUserEffectiveUserId)
		{
			model.ProfileInfo = new TenantProfileUi();

			if (model.IsNewTenantMode)
			{
				return model;
			}

			await CheckAppPermissionsCompliance(model, orgItemId);

			// The 5-second cache lets Step1 and Step2 of one bind share a single read.
			// Settings changed within that window may be served stale.
			var settings = await _cacheService.GetOrCreateAbsoluteAsync($"OrganizationO365Settings_{orgItemId}", TimeSpan.FromSeconds(5), async () =>
			{
				var settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
				return settings;
			});

			// Profile loading is best-effort: any exception is swallowed, and a null conversion
			// result keeps the empty profile created above.
			if (settings.TenantId.HasValue)
			{
				try
				{
					var profileInfo = await _proxies.MicrosoftOnline.O365GetProfileByTenantIdAsync(orgItemId, settings.TenantId.Value);
					model.ProfileInfo = profileInfo.Value.ToTenantProfileUi() ?? model.ProfileInfo;
				}
				catch
				{
				}
			}
			// Runs on every Step2 bind, and its failures are swallowed inside the helper.
			await AssignRequiredRolesIfNotExists(orgItemId);
			try
			{
				// The retention value has a floor of 30 days: a reported 7 becomes 30, 90 stays
				// 90, and any failure to read it also gives 30.
				model.OneDriveRetentionDays = await _proxies.SharePointOnline.GetSharePointOneDriveRetentionDaysAsync(orgItemId);
				if (model.OneDriveRetentionDays < 30)
				{
					model.OneDriveRetentionDays = 30;
				}
			}
			catch
			{
				model.OneDriveRetentionDays = 30;
			}
			model.OneDriveRetentionDaysVisible = settings.TenantId.HasValue;
			// Requires a non-null effective user id; see CheckIsDirectPartner.
			bool isDirectPartner = await CheckIsDirectPartner(loggedUserEffectiveUserId);
			// The profile is treated as external when the stored tenant is external or the partner
			// is not a Direct CSP partner.
			model.ProfileInfo.IsExternalTenant = settings.IsExternalTenantBool || isDirectPartner == false;

			//check state field
			if (!settings.IsExternalTenantBool && isDirectPartner)
			{
				model.ProfileInfo.Address.StateSelectorRequired = true;
			}
			bool azureSubscriptionsEnabled = await _packageQuotasService.CheckQuota(packageId, "Mos.EnableAzureSubscriptions");
			var isCustomersExists = await _proxies.MicrosoftOnline.CheckCustomerAgreementsExistanseAsync(orgItemId);
			// Both visibility flags get the same value: true only when Azure subscriptions are
			// enabled for the package and customer agreements exist.
			model.EnableSendingConsumedReportVisible = azureSubscriptionsEnabled & isCustomersExists;
			model.DisableBudgetNotificationsVisible = azureSubscriptionsEnabled & isCustomersExists;

			// The stored Azure values are copied only when the Azure settings object exists;
			// otherwise the model keeps its current values.
			if (settings.OrganizationAzureSettings != null)
			{
				model.EnableSendingConsumedReport = settings.OrganizationAzureSettings.SendConsumptionReport;
				model.DisableBudgetNotifications = settings.OrganizationAzureSettings.DisableBudgetNotifications;
				model.BudgetAlertEmail = settings.OrganizationAzureSettings.BudgetAlertEmail;
			}

			return model;
		}

		/// <summary>
		/// Casts the nullable id to int, so a null id throws InvalidOperationException; callers
		/// must pass a value.
		/// </summary>
		private async Task<bool> CheckIsDirectPartner(int? loggedUserEffectiveUserId)
		{
			return await _proxies.MicrosoftOnline.GetCloudSolutionPartnerTypeAsync((int)loggedUserEffectiveUserId) == CloudSolutionPartnerType.Direct;
		}

		/// <summary>
		/// Reads the cached package context and matches the group key case-insensitively; a group
		/// that exists but is disabled counts as absent.
		/// </summary>
		protected async Task<bool> GroupsContains(string resourceGroup, int packageId)
		{
			var cntx = await _packageContextService.GetCachedPackageContext(packageId);
			return cntx.Groups.Any(c => c.Key.EqualsCI(resourceGroup) && c.Value.Enabled);
		}

		/// <summary>
		/// A stored TenantId of null means no tenant is linked yet; the model switches to
		/// new-tenant mode and none of the other fields are copied.
		/// </summary>
		private async Task BindSettings(AzureSettingsModel model, int packageId, TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings, UserRoleUi? userRole)
		{
			if (settings.TenantId == null) //create tenant mode
			{
				model.IsNewTenantMode = true;
				return;
			}
			model.AdminServicesVisible = true;

			// FederatedVisible and GuestsRedirectUrlVisible are always opposites, both derived
			// from IsExternalTenant.
			model.FederatedVisible = IsExternalTenant(settings);
			model.Federated = settings.FederatedDomain;
			model.ExcludeFromServerAdminReport = settings.ExcludeFromServerAdminReport;
			model.DisableMissingUsersAutoImport = settings.DisableMissingUsersAutoImport;
			model.EnableMissingNotification = settings.EnableMissingUsersNotifications;
			model.NotDisableExchangeOnline = settings.NotDisableExchangeOnlineWhenExchangeOnPrimiseExists;
			model.AddressesToNotify = settings.EmailAddressesToNotify;

			model.GuestsRedirectUrlVisible = !IsExternalTenant(settings);
			model.GuestsRedirectPageContent = settings.GuestUsersRedirectPage;

			// The default redirect page comes from the branding policy of the package owner, not
			// of the logged-in user. The assignment at 315 supersedes the one at 310, falling back
			// to that default when the stored page is null or empty.
			var package = await _proxies.Packages.GetPackageAsync(packageId);
			var branding = await _proxies.Users.GetUserSettingsAsync(package.UserId, UserSettings.BRANDING_POLICY);
			string redirectPageContentDefault = branding[UserSettings.BRANDING_POLICY_GUESTS_REDIRECT_PAGE];
			model.GuestsRedirectPageContent = settings.GuestUsersRedirectPage.IsNullOrEmptyThen(redirectPageContentDefault);

			// The "D" format gives the hyphenated 36-character GUID text that
			// SaveAzureSettingsAsync parses back with Guid.Parse.
			model.TenantId = settings.TenantId.Value.ToString("D", CultureInfo.InvariantCulture);
			model.TenantAppId = settings.TenantApplicationClientId;
			model.O365ImmutableIdSync = settings.SyncImmutableId;
			model.IsTenantOnPremiseSyncEnabled = settings.IsTenantOnPremiseSyncEnabled;
			model.O365PasswordSync = settings.SyncPasswords;
			model.FullQuotaSubscription = settings.FullQuotaSubscription;
			// Full-quota, unbind and credential-regeneration controls are shown only to
			// administrators.
			model.FullQuotaSubscriptionVisible = userRole == UserRoleUi.Administrator;
			model.UnbindCustomerIdVisible = userRole == UserRoleUi.Administrator;
			model.RegenerateApiCredVisible = userRole == UserRoleUi.Administrator;
			model.AppPermissionsReadOnly = settings.AppPermissionsReadOnly;
			model.AppPermissionsAllowUserManagement = settings.AppPermissionsAllowUserManagement;
			model.SyncAdminUnits = settings.SyncAdministrativeUnits;
			model.CustomerDeniesGdap = settings.CustomerDeniesGdap;
			model.DefaultGdapPolicyName = settings.DefaultGdapPolicyName;
			model.EntraIdDeviceSyncDisabled = settings.EntraIdDeviceSyncDisabled;

			if (settings.TenantApplicationClientId.IsNullOrEmpty())
			{
				model.RegisterApiVisible = true;
			}

			// The UI projection marks the token as "use existing" when the stored flag is set or a
			// stored token value is present, while the value itself is withheld.
			model.AzureBulkToken = settings.AzureBulkToken != null ? new AzureSettingsModelBulkTokenUi
			{
				BulkToken = null, // never expose the token value to the UI
				UseExistingBulkToken = settings.AzureBulkToken.UseExistingToken || !string.IsNullOrEmpty(settings.AzureBulkToken.Token),
				BulkTokenExpirationDate = settings.AzureBulkToken.ExpirationDate,
				PackageUserUpn = settings.AzureBulkToken.PackageUserUpn
			} : null;
			if (model.AzureBulkToken != null)
			{
				// Computes the token status from the stored version-prefix flag, since the UI copy
				// has no token text.
				PopulateBprtTokenStatus(model.AzureBulkToken, settings.AzureBulkToken?.TokenHasVersionPrefix);
			}
		}

		/// <summary>
		/// A missing IsExternalTenant value counts as not external.
		/// </summary>
		private static bool IsExternalTenant(OrganizationO365Settings settings)
		{
			if (settings.IsExternalTenant.HasValue)
			{
				return settings.IsExternalTenant.Value;
			}

			return false;
		}

		/// <summary>
		/// Added to test tenant app role assign on the fly (without re-creating app)
		/// </summary>
		private async Task AssignRequiredRolesIfNotExists(int orgItemId)
		{
			try
			{
				await _proxies.MicrosoftOnline.AssignRequiredRolesIfNotExistsAsync(orgItemId);
			}
			catch (Exception)
			{
				// no exception throw if not consent to assign role
			}
		}

		/// <summary>
		/// The null check runs synchronously before the async body starts, so a null model throws
		/// ArgumentNullException at the call instead of surfacing through the returned task.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "<Pending>")]
		public Task<AzureSettingsModel> SaveAzureSettings(
			  AzureSettingsModel model,
			  int orgItemId,
			  int? effectiveUserId,
			  int packageId,
			  int userId,
			  UserRoleUi? loggedUserRole,
			  Uri basePortalUrl)
		{
			ArgumentNullException.ThrowIfNull(model);

			return SaveAzureSettingsAsync(model, orgItemId, effectiveUserId, packageId, loggedUserRole, basePortalUrl);
		}

		/// <summary>
		/// When the UI keeps "Use existing" checked we skip sending the token back to the server.
		/// If the stored organization has no token either, nothing would ever be saved – refuse the
		/// request with a clear message instead of silently succeeding.
		/// </summary>
		private async Task EnsureBprtTokenIsStoredWhenKept(AzureSettingsModel model, int orgItemId)
		{
			var tokenUi = model.AzureBulkToken;
			if (tokenUi == null || !tokenUi.UseExistingBulkToken || !string.IsNullOrEmpty(tokenUi.BulkToken))
			{
				return; // nothing being kept or a new token was explicitly provided
			}

			// Re-reads the stored settings because the model never carries the stored token;
			// BindSettings always sends it as null.
			var stored = (await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId)).AzureBulkToken;
			if (stored != null && (stored.UseExistingToken || !string.IsNullOrEmpty(stored.Token)))
			{
				return; // a token is already stored, keeping it is valid
			}

			throw new ApiException(new[]
			{
				new ApiError
				{
					Caption = "BPRT token is missing",
					Message = "No BPRT token is stored yet. Turn off \"Use existing\" to enter a token, or click Generate Token."
				}
			});
		}

		/// <summary>
		/// Persists the organization's O365 settings, including the BPRT token. The model arrives with
		/// BulkToken != null only when a new token was provided; when "Use existing" is kept the
		/// stored token is left untouched.
		/// </summary>
		private async Task<AzureSettingsModel> SaveAzureSettingsAsync(
			 AzureSettingsModel model,
			 int orgItemId,
			 int? effectiveUserId,
			 int packageId,
			 UserRoleUi? loggedUserRole,
			 Uri basePortalUrl)
		{
			model.SaveResultMessage = string.Empty;
			model.SaveResultMessageWarning = null;
			var profile = model.ProfileInfo.ToO365Profile();

			if (!model.IsNewTenantMode)
			{
				await EnsureBprtTokenIsStoredWhenKept(model, orgItemId);

				// TenantId must be GUID text; Guid.Parse throws FormatException otherwise.
				ResultObject res = await _proxies.MicrosoftOnline.O365UpdateProfileAsync(orgItemId, Guid.Parse(model.TenantId, CultureInfo.InvariantCulture), profile);
				// A fresh read keeps stored fields that the model does not carry; only the fields
				// assigned below change.
				var settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
				settings.SyncImmutableId = model.O365ImmutableIdSync;
				settings.SyncPasswords = model.O365PasswordSync;
				settings.SyncAdministrativeUnits = model.SyncAdminUnits;
				settings.FederatedDomain = model.Federated;
				settings.CustomerDeniesGdap = model.CustomerDeniesGdap;
				settings.DefaultGdapPolicyName = model.DefaultGdapPolicyName;
				settings.EntraIdDeviceSyncDisabled = model.EntraIdDeviceSyncDisabled;
				if (model.AzureBulkToken != null)
				{
					if (!model.AzureBulkToken.UseExistingBulkToken)
					{
						// A newly entered token is trimmed, and a null value becomes an empty
						// string.
						model.AzureBulkToken.BulkToken = (model.AzureBulkToken.BulkToken ?? string.Empty).Trim();
					}
					// A new token is checked for its prefix directly; a kept token uses the prefix
					// flag recorded with the stored one.
					PopulateBprtTokenStatus(model.AzureBulkToken, settings.AzureBulkToken?.TokenHasVersionPrefix);
				}
				// A null UI token clears the stored token object. A missing expiration is stored
				// as DateTime.MinValue, which PopulateBprtTokenStatus later treats as no date.
				settings.AzureBulkToken = model.AzureBulkToken != null ? new OrganizationO365SettingsAzureBulkToken
				{
					ExpirationDate = model.AzureBulkToken.BulkTokenExpirationDate ?? DateTime.MinValue,
					// When "Use existing" is checked the token field is cleared so the stored token is kept.
					Token = model.AzureBulkToken.UseExistingBulkToken ? null : model.AzureBulkToken.BulkToken,
					UseExistingToken = model.AzureBulkToken.UseExistingBulkToken,
					PackageUserUpn = model.AzureBulkToken.PackageUserUpn
				} : null;
				SetNotificationAndOtherData(settings, model);

				// Azure budget / spending limit
				bool azureBudgetVisible = AzureBudgetSection.IsVisible(
					await _packageQuotasService.CheckQuota(packageId, "Mos.EnableAzureSubscriptions"),
					settings.OrganizationAzureSettings);
				AzureBudgetSection.ApplyValues(settings.OrganizationAzureSettings, model, azureBudgetVisible);

				// effectiveUserId must be non-null for this cast.
				CloudSolutionPartnerType partnerType = await _proxies.MicrosoftOnline.GetCloudSolutionPartnerTypeAsync((int)effectiveUserId);
				// Non-administrators cannot change FullQuotaSubscription. Their posted value is
				// replaced by the stored one, so SetFullQuotaSubscriptions sees no transition.
				if (loggedUserRole != UserRoleUi.Administrator)
				{
					model.FullQuotaSubscription = settings.FullQuotaSubscription;
				}
				// Must run before the assignment on 483, because it compares the stored (old)
				// value with the model value to detect a change.
				if (partnerType == CloudSolutionPartnerType.Direct && !IsExternalTenant(settings))
				{
					await SetFullQuotaSubscriptions(model, orgItemId, settings);
				}
				settings.FullQuotaSubscription = model.FullQuotaSubscription;

				await _proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, settings);

				// The full list of eligible groups is sent on every save.
				await _proxies.MicrosoftOnline.UpdatePimEligibleGroupsForOrgAsync(orgItemId, model.PimEligibleGroupsIds.Select(g => new PimEligibleEntraGroup { GroupId = g }).ToArray());

				// Groups and directory roles are combined into one array, each item tagged with
				// its type and the organization id.
				var orgItems = model.PimAuthorizationRequiredGroupsIds.Select(g =>
					new TalleRex.EnterpriseServer.Base.Azure.PimAuthorizationRequiredItem { AccessItemId = g, AccessItemType = TalleRex.EnterpriseServer.Base.Azure.PimAccessItemType.Group, OrgItemId = orgItemId }
					).Union(
						model.PimAuthorizationRequiredRolesIds.Select(g =>
						new TalleRex.EnterpriseServer.Base.Azure.PimAuthorizationRequiredItem { AccessItemId = g, AccessItemType = TalleRex.EnterpriseServer.Base.Azure.PimAccessItemType.DirectoryRole, OrgItemId = orgItemId })
					).ToArray();
				await _proxies.MicrosoftOnline.UpdateAuthorizationRequiredPimItemsAsync(orgItemId, orgItems);

				if (azureBudgetVisible)
				{
					await SyncAzureBudgetAfterSave(model, orgItemId);
				}
			}
			else
			{
				// The create permission is re-checked on the server before automatic GDAP setup is
				// allowed.
				if (model.NewTenant.SetGdapAutomatically && !await CanCreateAdminRelationships())
				{
					model.NewTenant.SetGdapAutomatically = false;
				}

				// A new-tenant mode other than the two handled here falls through and returns the
				// model without saving anything.
				if (model.NewTenant.NewTenantMode == NewTenantMode.CreateNewTenant)
				{
					return await CreateCustomer(model, orgItemId, packageId, loggedUserRole, effectiveUserId, basePortalUrl);
				}
				else if (model.NewTenant.NewTenantMode == NewTenantMode.AttachExistingTenant)
				{
					return await AttachExistingTenant(model, orgItemId, packageId, loggedUserRole, effectiveUserId);
				}
			}

			// The response never carries the token text. A token that was just entered shows up as
			// "use existing" with BulkToken null, so the next save keeps the stored token instead
			// of clearing it.
			if (model.AzureBulkToken != null)
			{
				model.AzureBulkToken.UseExistingBulkToken = model.AzureBulkToken.UseExistingBulkToken || !string.IsNullOrEmpty(model.AzureBulkToken.BulkToken);
				model.AzureBulkToken.BulkToken = null;
			}
			return model;
		}

		/// <summary>
		/// A failed budget push does not fail the save. Exceptions are logged, and either an
		/// exception or an unsuccessful result becomes a localized warning on
		/// SaveResultMessageWarning.
		/// </summary>
		private async Task SyncAzureBudgetAfterSave(AzureSettingsModel model, int orgItemId)
		{
			ResultObject result = null;
			Exception exception = null;
			// Immediate push onto the linked Azure Subscription.
			try
			{
				result = await _proxies.MicrosoftOnline.SyncAzureCustomerBudgetAsync(orgItemId);
			}
			catch (Exception ex)
			{
				exception = ex;
				_logger.LogError(ex, "Azure budget sync after saving Azure Settings failed for org {OrgItemId}", orgItemId);
			}
			var failureReason = AzureBudgetSection.GetWarningReason(result, exception, LocalizationHelper.Localize(this, "MOS_SYNC_AZURE_BUDGET"));
			if (failureReason != null)
			{
				model.SaveResultMessageWarning = LocalizationHelper.LocalizeFormat(this, "AZURE_BUDGET_NOT_SENT", failureReason);
			}
		}

		/// <summary>
		/// Acts only when a flag changes or a tenant-admin refresh token is supplied. Scope
		/// mapping: ReadOnly with user management gives ReadOnlyWithUserManagement, ReadOnly alone
		/// gives ReadOnly, and not ReadOnly gives Default whatever the user-management flag says.
		/// Permissions are removed before the new scope is added. The flags are stored only after
		/// all remote calls succeed, so an exception leaves the stored flags at their old values.
		/// </summary>
		public async Task SaveAppPermissionsSettings(bool appPermissionsReadOnly, bool appPermissionsAllowUserManagement, int orgItemId, string accessTokenRefreshToken = null)
		{
			var settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);

			if (settings.AppPermissionsReadOnly != appPermissionsReadOnly || settings.AppPermissionsAllowUserManagement != appPermissionsAllowUserManagement || accessTokenRefreshToken != null)
			{
				var scope = appPermissionsReadOnly ?
					appPermissionsAllowUserManagement ?
						TenantAppPermissionsScope.ReadOnlyWithUserManagement :
						TenantAppPermissionsScope.ReadOnly :
					TenantAppPermissionsScope.Default;

				if (accessTokenRefreshToken == null)
				{
					await _proxies.MicrosoftOnline.RemoveApplicationApiPermissionsAsync(orgItemId);
					await _proxies.MicrosoftOnline.AddApplicationApiPermissionsAsync(orgItemId, scope);

					// Read-only mode deletes the app's roles and disables Intune deployment of the
					// Windows agent; otherwise the roles are assigned.
					if (appPermissionsReadOnly)
					{
						await _proxies.MicrosoftOnline.DeleteRolesForTenantApplicationAsync(orgItemId);
						await _proxies.WindowsAgent.SetWindowsAgentIntuneDeploySettingsAsync(orgItemId, new WindowsAgentIntuneDeploySettingsView { Enabled = false });
					}
					else
					{
						await _proxies.MicrosoftOnline.AssignRolesForTenantApplicationAsync(orgItemId);
					}
				}
				else
				{
					// With a refresh token, the same sequence runs through the
					// on-behalf-of-tenant-admin variants.
					await _proxies.MicrosoftOnline.RemoveApplicationApiPermissionsOnBehalfOfTenantAdminAsync(orgItemId, accessTokenRefreshToken);
					await _proxies.MicrosoftOnline.AddApplicationApiPermissionsOnBehalfOfTenantAdminAsync(orgItemId, scope, accessTokenRefreshToken);
					if (appPermissionsReadOnly)
					{
						await _proxies.MicrosoftOnline.DeleteRolesForTenantApplicationOnBehalfOfTenantAdminAsync(orgItemId, accessTokenRefreshToken);
						await _proxies.WindowsAgent.SetWindowsAgentIntuneDeploySettingsAsync(orgItemId, new WindowsAgentIntuneDeploySettingsView { Enabled = false });
					}
					else
					{
						await _proxies.MicrosoftOnline.AssignRolesForTenantApplicationOnBehalfOfTenantAdminAsync(orgItemId, accessTokenRefreshToken);
					}
				}

				settings.AppPermissionsReadOnly = appPermissionsReadOnly;
				settings.AppPermissionsAllowUserManagement = appPermissionsAllowUserManagement;
				await _proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, settings);
			}
		}

		/// <summary>
		/// A missing application is always non-compliant. Otherwise an Unknown scope is
		/// non-compliant, and the stored flags must match the scope exactly. For example,
		/// ReadOnly=true with AllowUserManagement=false and scope ReadOnlyWithUserManagement is
		/// non-compliant.
		/// </summary>
		public async Task CheckAppPermissionsCompliance(AzureSettingsModel model, int orgItemId)
		{
			if (!model.IsApplicationExists)
			{
				model.AppPermissionsNotCompliant = true;
				return;
			}

			TenantAppPermissionsScope permissionScope = await _proxies.MicrosoftOnline.GetApiPermissionsScopeAsync(orgItemId);

			model.AppPermissionsNotCompliant =
				(permissionScope == TenantAppPermissionsScope.Unknown) ||
				(!model.AppPermissionsReadOnly && (permissionScope != TenantAppPermissionsScope.Default)) ||
				(model.AppPermissionsReadOnly && !model.AppPermissionsAllowUserManagement && (permissionScope != TenantAppPermissionsScope.ReadOnly)) ||
				(model.AppPermissionsReadOnly && model.AppPermissionsAllowUserManagement && (permissionScope != TenantAppPermissionsScope.ReadOnlyWithUserManagement));
		}

		/// <summary>
		/// Only a transition between stored and posted values starts a task. false→true sets full
		/// quota and true→false unsets it. Equal values do nothing and leave SaveResultMessage
		/// empty.
		/// </summary>
		private async Task SetFullQuotaSubscriptions(AzureSettingsModel model, int orgItemId, OrganizationO365Settings settings)
		{
			var isFullQuotaSubscriptionWasSet = settings.FullQuotaSubscription == false && model.FullQuotaSubscription == true;
			var isFullQuotaSubscriptionWasUnset = settings.FullQuotaSubscription == true && model.FullQuotaSubscription == false;

			if (isFullQuotaSubscriptionWasSet)
			{
				await _proxies.MicrosoftOnline.SetFullQuotaSubscriptionsAsync(orgItemId);
				model.SaveResultMessage = LocalizationHelper.Localize(this, "MOS_UPDATE_CUSTOMER_AND_START_SET_FULL_QUOTA_TASK");
			}
			else if (isFullQuotaSubscriptionWasUnset)
			{
				await _proxies.MicrosoftOnline.UnsetFullQuotaSubscriptionsAsync(orgItemId);
				model.SaveResultMessage = LocalizationHelper.Localize(this, "MOS_UPDATE_CUSTOMER_AND_START_UNSET_FULL_QUOTA_TASK");
			}
		}

		public async Task<string> GetAuthProcessStartUrl(AzureSettingsModel model,
			string mode,
			int orgItemId,
			int userId,
			string portalUrl,
			int packageId)
		{
			// The nonce is a random value from 0 to int.MaxValue - 1.
			var nonce = RandomNumberGenerator.GetInt32(int.MaxValue);
			var settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);

			string tenantId = mode == AzureSettingsModel.AttachMode ? model.NewTenant.TenantId : settings.TenantId?.ToString("D");
			string adminUserName = mode == AzureSettingsModel.AttachMode ? model.NewTenant.AdminUpn.AdminName.Trim() + "@" + model.NewTenant.AdminUpn.AdminCustomer.Trim() + ".onmicrosoft.com" : "";

			var azureSettings = await _proxies.Users.GetUserSettingsAsync(userId, UserSettings.AZURE_POLICY);
			// The client id comes from the Azure policy settings of the given user.
			string partnerAppClientId = azureSettings[UserSettings.AZURE_AUTHORIZE_POLICY_CYNEDEX_APP_CLIENT_ID];

			var externalLoginSettings = await _proxies.Users.GetUserSettingsAsync(userId, UserSettings.EXTERNAL_LOGIN_CORE_PORTAL);
			// An empty setting means no SSO; any other value must be "true" or "false" in any
			// letter case, or bool.Parse throws FormatException.
			bool useSso = !string.IsNullOrEmpty(externalLoginSettings[UserSettings.EXTERNAL_LOGIN_MS_USE_SSO_LOGIN])
				&& bool.Parse(externalLoginSettings[UserSettings.EXTERNAL_LOGIN_MS_USE_SSO_LOGIN]);
			var redirectUrl = GetRedirectAddress(portalUrl);
			var loginHintParameter = "";
			string promptParameter;
			// Prompt choice: attach forces a fresh login with the admin UPN as hint. SSO uses
			// prompt=none with the user's email as hint when one exists, and everything else asks
			// the user to select an account.
			if (mode == AzureSettingsModel.AttachMode)
			{
				promptParameter = "&prompt=login";
				loginHintParameter = "&login_hint=" + Uri.EscapeDataString(adminUserName);
			}
			else
			{
				if (useSso)
				{
					promptParameter = "&prompt=none";
					var user = await _proxies.Users.GetUserByIdAsync(userId);
					if (!string.IsNullOrEmpty(user?.Email))
					{
						loginHintParameter = "&login_hint=" + Uri.EscapeDataString(user.Email);
					}
				}
				else
				{
					promptParameter = "&prompt=select_account";
				}
			}

			// The state carries the org, package, mode, tenant, admin and user separated by '|',
			// and is URL-encoded as a whole. A '|' in any of those values would shift the fields.
			var redirectUri = OAuth2Utils.GetOAuthBaseUrl(tenantId) + "?client_id="
					+ partnerAppClientId + "&response_type=code&redirect_uri="
					+ redirectUrl + "&response_mode=form_post&scope=" + Scope + "&state=" + Uri.EscapeDataString($"{orgItemId}|{packageId}|{mode}|{tenantId}|{adminUserName}|{userId}") + $"&nonce={nonce}" + loginHintParameter + promptParameter;
			return redirectUri;
		}

		/// <summary>
		/// Template whose host prefix GetRedirectAddress replaces with the portal address.
		/// </summary>
		private const string RedirectAddressLocal = "http://localhost/api/TenantAdminOAuthV2/";
		public const string Scope = "offline_access https://graph.microsoft.com/Directory.AccessAsUser.All";
		private const string DefaultTenantAdminName = "admin";

		public static string GetRedirectAddress(string portalAddress)
		{
			return RedirectAddressLocal.Replace("http://localhost", portalAddress, StringComparison.InvariantCultureIgnoreCase);
		}

		private static string GetTenantAdminAttachedUserName(AzureSettingsModel model)
		{
			return DefaultTenantAdminName + "@" + model.NewTenant.FreeTenantDomain;
		}

		/// <summary>
		/// FreeTenantId must be GUID text, or Guid.Parse throws. Settings are written only when the
		/// customer exists; otherwise nothing is saved. In both cases the model is rebound from
		/// stored settings.
		/// </summary>
		private async Task<AzureSettingsModel> AttachExistingTenant(
			AzureSettingsModel model,
			int orgItemId,
			int packageId,
			UserRoleUi? loggedUserRoleUi,
			int? loggedUserEffectiveUserId)
		{
			BoolResult existance = await _proxies.MicrosoftOnline.O365CustomerExistAsync(orgItemId, Guid.Parse(model.NewTenant.FreeTenantId, CultureInfo.InvariantCulture));

			if (existance.IsSuccess)
			{
				// The settings object is built from scratch with only the tenant id, not read from
				// the store, and then given the fields set below.
				var settings = NewO365Settings(model, model.NewTenant.FreeTenantId);
				settings.Username = GetTenantAdminAttachedUserName(model);
				settings.SyncImmutableId = true;
				settings.SyncPasswords = true;
				settings.AdminServiceLevel = model.NewTenant.AdminServiceLevel.LevelId;
				settings.AdminLocationId = model.NewTenant.AdminLocationId;
				settings.DefaultGdapPolicyName = model.NewTenant.DefaultGdapPolicyName;

				await _proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, settings);

				if (model.NewTenant.SetGdapAutomatically)
				{
					// A relationship is created only when none with policy-match roles exists,
					// passing no portal URL and password id 0.
					bool hasPolicyMatchRoles = await _proxies.MicrosoftOnline.RelationshipWithPolicyMatchRolesExistsAsync(orgItemId);

					if (!hasPolicyMatchRoles)
					{
						await CreateAdminRelationships(orgItemId, null, 0);
					}
				}
			}

			var resultModel = await FullBindModelAzureSettingsModel(orgItemId, packageId, loggedUserRoleUi, loggedUserEffectiveUserId);

			return resultModel;
		}

		/// <summary>
		/// The steps run in this order: store the chosen GDAP policy, create the customer, store
		/// the new tenant settings, optionally start GDAP, then rebind. A failed creation throws an
		/// ApiException carrying both error codes and info messages.
		/// </summary>
		private async Task<AzureSettingsModel> CreateCustomer(
			AzureSettingsModel model,
			int orgItemId,
			int packageId,
			UserRoleUi? loggedUserRoleUi,
			int? loggedUserEffectiveUserId,
			Uri basePortalUrl)
		{
			var createCustomer = new O365CreateCustomer()
			{
				Domain = model.NewTenant.AdminUpn.AdminCustomer,
				UserName = model.NewTenant.AdminUpn.AdminName,
				Profile = model.ProfileInfo.ToO365Profile(),
			};

			if (!string.IsNullOrWhiteSpace(model.NewTenant.DefaultGdapPolicyName))
			{
				// persist the chosen policy now so it exists when the async GDAP setup runs after
				// the (possibly interrupted) customer creation postback
				var settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId) ?? new OrganizationO365Settings();
				settings.DefaultGdapPolicyName = model.NewTenant.DefaultGdapPolicyName;
				await _proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, settings);
			}

			O365CustomerCreateResult createResult = await _proxies.MicrosoftOnline.O365CreateCustomerAsync(
				orgItemId,
				createCustomer);
			// The generated password is copied onto the model whether or not creation succeeded.
			model.NewTenant.Password = createResult.Password;

			if (createResult.IsSuccess)
			{
				// Stores settings for the new tenant, including the DefaultGdapPolicyName already
				// saved above.
				await NewO365Settings(createResult, model, orgItemId);

				if (model.NewTenant.SetGdapAutomatically)
				{
					await CreateAdminRelationships(orgItemId, basePortalUrl, createResult.PasswordId);
				}

				var resultModel = await FullBindModelAzureSettingsModel(orgItemId, packageId, loggedUserRoleUi, loggedUserEffectiveUserId);

				return resultModel;
			}
			else
			{
				throw new ApiException(createResult.ErrorCodes.Select(e => new ApiError() { Message = e })
					.Union(createResult.InfoMessages.Select(i => new ApiError() { Message = i })).ToArray());
			}
		}

		/// <summary>
		/// Three dependent calls in sequence: create the relationship, then request approval and
		/// send the invitation, both of which use its id.
		/// </summary>
		private async Task CreateAdminRelationships(int orgItemId, Uri basePortalUrl, int passwordId)
		{
			var relationship = await _proxies.MicrosoftOnline.CreateDelegatedAdminRelationshipAsync(orgItemId, string.Empty);
			await _proxies.MicrosoftOnline.CreateAdminRelationshipApprovalRequestAsync(relationship.Id);
			await _proxies.MicrosoftOnline.SendAdminRelationshipInvitationExtraAsync(orgItemId, relationship.Id, basePortalUrl, passwordId);
		}

		/// <summary>
		/// Passing a null model forces Step1 to rebuild from stored settings, discarding the posted
		/// model; Step2 then completes that fresh model.
		/// </summary>
		private async Task<AzureSettingsModel> FullBindModelAzureSettingsModel(
			int orgItemId,
			int packageId,
			UserRoleUi? loggedUserRoleUi,
			int? loggedUserEffectiveUserId)
		{
			AzureSettingsModel resultModel;
			resultModel = await BindAzureSettingsStep1(orgItemId, packageId, null, loggedUserRoleUi, loggedUserEffectiveUserId);
			resultModel = await BindAzureSettingsStep2(orgItemId, packageId, resultModel, loggedUserRoleUi, loggedUserEffectiveUserId);
			return resultModel;
		}

		private async Task TryToSendCloudAgreement(AzureSettingsModel model, int orgItemId, int packageId, string portalUrl)
		{
			try
			{
				await SendCloudAgreement(model, orgItemId, packageId, portalUrl);
			}
			catch
			{
				// no exception thrown in case of sending error (support will have to detect cases of customers that didn't receive the agreement)
			}
		}

		/// <summary>
		/// The customer agreement is bound only after the messages are sent without an exception.
		/// </summary>
		private async Task SendCloudAgreement(AzureSettingsModel model, int orgItemId, int packageId, string portalUrl)
		{
			await _proxies.MicrosoftOnline.SendMSCloudAgreementMessagesAsync(orgItemId, portalUrl, model.CustomerAgreement.EmailForSendCustomerAgreement);
			await _customerAgreementService.BindCustomerAgreement(orgItemId, packageId, model.CustomerAgreement);
		}

		private async Task<O365RegisterNewApiClientResult> RegisterNewApiClient(int orgItemId)
		{
			O365RegisterNewApiClientResult result = await _proxies.MicrosoftOnline.O365RegisterNewApiClientAsync(orgItemId);
			return result;
		}

		/// <summary>
		/// Stores settings for a newly created tenant. The tenant id comes from the create result,
		/// and the admin user name is admin@{customer}.onmicrosoft.com.
		/// </summary>
		private async Task NewO365Settings(O365CustomerCreateResult createResult, AzureSettingsModel model, int orgItemId)
		{
			OrganizationO365Settings settings = NewO365Settings(model);

			string tenantAdminName = GetTenantGeneralAdminUsername(model);

			settings.Username = tenantAdminName;
			settings.TenantId = createResult.TenantId;
			settings.AdminServiceLevel = model.NewTenant.AdminServiceLevel.LevelId;
			settings.AdminLocationId = model.NewTenant.AdminLocationId;
			settings.SyncImmutableId = true;
			settings.SyncPasswords = true;
			SetNotificationAndOtherData(settings, model);
			settings.DefaultGdapPolicyName = model.NewTenant.DefaultGdapPolicyName;

			await _proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, settings);
		}

		private static string GetTenantGeneralAdminUsername(AzureSettingsModel model)
		{
			return DefaultTenantAdminName + "@" + model.NewTenant.AdminUpn.AdminCustomer?.Trim() + ".onmicrosoft.com";
		}

		/// <summary>
		/// An explicit tenantId wins and must be GUID text, since new Guid throws FormatException
		/// otherwise. Without it, the model's FreeTenantId is used only when it is non-null, not
		/// the empty GUID, and parses as a GUID. When both are missing the settings get no
		/// TenantId.
		/// </summary>
		public static OrganizationO365Settings NewO365Settings(AzureSettingsModel model, string tenantId = null)
		{
			OrganizationO365Settings settings = new OrganizationO365Settings();

			if ((tenantId == null) && (model != null))
			{
				if (model.NewTenant.FreeTenantId != null && !model.NewTenant.FreeTenantId.EqualsCI(Guid.Empty.ToString("D", CultureInfo.InvariantCulture)) && Guid.TryParse(model.NewTenant.FreeTenantId, CultureInfo.InvariantCulture, out Guid tenantGuid))
				{
					settings.TenantId = tenantGuid;
				}
			}
			else if (tenantId != null)
			{
				settings.TenantId = new Guid(tenantId);
			}
			return settings;
		}

		/// <summary>
		/// Copies the notification, report and guest-page fields from the model. The Azure
		/// notification fields are copied only when the settings already have an Azure settings
		/// object.
		/// </summary>
		private void SetNotificationAndOtherData(OrganizationO365Settings settings, AzureSettingsModel model)
		{
			settings.EnableMissingUsersNotifications = model.EnableMissingNotification;
			settings.EmailAddressesToNotify = model.AddressesToNotify;
			settings.ExcludeFromServerAdminReport = model.ExcludeFromServerAdminReport;
			settings.DisableMissingUsersAutoImport = model.DisableMissingUsersAutoImport;
			settings.NotDisableExchangeOnlineWhenExchangeOnPrimiseExists = model.NotDisableExchangeOnline;
			settings.GuestUsersRedirectPage = model.GuestsRedirectPageContent;
			if (settings.OrganizationAzureSettings != null)
			{
				settings.OrganizationAzureSettings.SendConsumptionReport = model.EnableSendingConsumedReport;
				settings.OrganizationAzureSettings.DisableBudgetNotifications = model.DisableBudgetNotifications;
				settings.OrganizationAzureSettings.BudgetAlertEmail = model.BudgetAlertEmail;
			}
		}

		/// <summary>
		/// Completes the OAuth flow started by GetAuthProcessStartUrl. It redeems the code with the
		/// same redirect address, then dispatches on mode. Regenerate mode redeems without a tenant
		/// id. An unrecognized mode only redeems the token and succeeds. The app-permission modes
		/// report failure by throwing from SaveAppPermissionsSettings instead of through result.
		/// </summary>
		public async Task AuthProcessFinish(string authCode, string mode, int orgItemId, string tenantIdFromRequest, string baseUrl,
			string tenantAdmin, int packageId, UserRoleUi? userRoleId, int? effectiveUserId)
		{
			if (string.IsNullOrEmpty(authCode))
			{
				throw new ApiException(LocalizationHelper.Localize(this, "AuthCodeIsEmpty"));
			}

			string tenantAdminRefreshToken = await _proxies.MicrosoftOnline
				.GetTenantAdminRefreshTokenAsync(
					orgItemId,
					mode == AzureSettingsModel.RegenerateMode ? string.Empty : tenantIdFromRequest,
					authCode,
					GetRedirectAddress(baseUrl));

			var result = new ResultObject()
			{
				IsSuccess = true
			};

			if (mode == AzureSettingsModel.RegenerateMode)
			{
				result = await _proxies.MicrosoftOnline.AdjustTenantApplicationAsync(orgItemId, tenantAdminRefreshToken);
			}
			else if (mode == AzureSettingsModel.AttachMode)
			{
				result = await AttachExternalCustomer(tenantAdminRefreshToken, tenantIdFromRequest, tenantAdmin, orgItemId);
			}
			else if (mode == AzureSettingsModel.AppPermissionsReadOnlyOnMode)
			{
				await SaveAppPermissionsSettings(true, false, orgItemId, tenantAdminRefreshToken);
			}
			else if (mode == AzureSettingsModel.AppPermissionsReadOnlyOffMode)
			{
				await SaveAppPermissionsSettings(false, false, orgItemId, tenantAdminRefreshToken);
			}
			else if (mode == AzureSettingsModel.AppPermissionsAllowUserManagementOnMode)
			{
				await SaveAppPermissionsSettings(true, true, orgItemId, tenantAdminRefreshToken);
			}

			if (!result.IsSuccess)
			{
				// Error codes are joined with a leading space each, e.g. ["A","B"] gives " A B".
				string msg = result.ErrorCodes.Aggregate("", (s, s1) => s + " " + s1);

				throw new ApiException(msg);
			}
		}

		/// <summary>
		/// Stores settings marking the tenant as external before adjusting the app, waits, then
		/// syncs domains. A failure result from either call returns early. Any exception becomes a
		/// failed ResultObject, so this method never throws.
		/// </summary>
		private async Task<ResultObject> AttachExternalCustomer(string tenantAdminRefreshToken, string tenantId, string tenantAdmin, int orgItemId)
		{
			var result = new ResultObject()
			{
				IsSuccess = true
			};

			try
			{
				OrganizationO365Settings settings = NewO365Settings(null, tenantId);
				settings.Username = tenantAdmin;
				settings.SyncImmutableId = true;
				settings.SyncPasswords = true;
				settings.IsExternalTenant = true;
				await _proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, settings);

				// first and second requests have to be separate - there can be unable to resolve tenant error on second request
				result = await _proxies.MicrosoftOnline.AdjustTenantApplicationAsync(orgItemId, tenantAdminRefreshToken);
				if (!result.IsSuccess)
				{
					return result;
				}

				// A fixed 10-second pause separates the app adjustment from the domain sync.
				await Task.Delay(10000);
				result = await _proxies.MicrosoftOnline.SyncOrgDomainsWithO365DomainsAsync(orgItemId);
				if (!result.IsSuccess)
				{
					return result;
				}
			}
			catch (Exception ex)
			{
				result.IsSuccess = false;
				result.AddError(ex.Message, ex);
			}

			return result;
		}

		/// <summary>
		/// The read-only scope follows the stored AllowUserManagement flag. Permissions are removed
		/// and re-added, credentials regenerated, and the method then waits 10 seconds. Neither the
		/// model nor the stored flags are changed.
		/// </summary>
		public async Task<AzureSettingsModel> RegenerateTenantAppReadOnly(AzureSettingsModel model, int orgItemId)
		{
			OrganizationO365Settings settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);

			TenantAppPermissionsScope scope = settings.AppPermissionsAllowUserManagement
				? TenantAppPermissionsScope.ReadOnlyWithUserManagement
				: TenantAppPermissionsScope.ReadOnly;

			await _proxies.MicrosoftOnline.RemoveApplicationApiPermissionsAsync(orgItemId);
			await _proxies.MicrosoftOnline.AddApplicationApiPermissionsAsync(orgItemId, scope);
			await _proxies.MicrosoftOnline.RegenerateApplicationCredentialsAsync(orgItemId);

			await Task.Delay(10000);

			return model;
		}

		/// <summary>
		/// The null check runs synchronously so ArgumentNullException is thrown at the call, not
		/// through the task.
		/// </summary>
		public Task<AzureSettingsModel> RegenerateTenantApp(AzureSettingsModel model, int orgItemId)
		{
			if (model == null)
			{
				throw new ArgumentNullException(nameof(model));
			}

			return RegenerateTenantAppAsync(model, orgItemId);
		}

		private async Task<AzureSettingsModel> RegenerateTenantAppAsync(AzureSettingsModel model, int orgItemId)
		{
			var result = await _proxies.MicrosoftOnline.RegenerateO365ApiClientCredentialAsync(orgItemId);
			// Settings are read after regeneration so the model picks up the new client id.
			var settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);

			if (result.IsSuccess)
			{
				model.TenantAppId = settings.TenantApplicationClientId;
				model.IsApplicationExists = true;
				// A successful regeneration resets read-only mode to false in both the store and
				// the model, and any info messages become a space-joined warning.
				settings.AppPermissionsReadOnly = false;
				await _proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, settings);
				model.AppPermissionsReadOnly = false;
				if (result.InfoMessages is { Count: > 0 })
				{
					model.RegenerateResultMessageWarning = string.Join(" ", result.InfoMessages);
				}
			}
			else
			{
				throw new ApiException(string.Join(" ", result.ErrorCodes), null);
			}

			return model;
		}

		/// <summary>
		/// Returns true when the partner is not Direct or the stored tenant is external, the same
		/// rule Step2 uses for ProfileInfo.IsExternalTenant.
		/// </summary>
		public async Task<bool> CheckIsExternalTenant(int orgItemId, int? loggedUserEffectiveUserId)
		{
			OrganizationO365Settings o365Settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
			bool isDirectPartner = await CheckIsDirectPartner(loggedUserEffectiveUserId);
			if (isDirectPartner == false || IsExternalTenant(o365Settings))
			{
				return true;
			}

			return false;
		}

		public async Task RegisterTenantApp(int orgItemId)
		{
			var result = await _proxies.MicrosoftOnline.O365RegisterNewApiClientAsync(orgItemId);
			if (!result.IsSuccess)
			{
				throw new ApiException(result.ErrorCodes.Aggregate("", (s, s1) => s + " " + s1), null);
			}
		}

		/// <summary>
		/// A null email is sent as an empty string.
		/// </summary>
		public async Task CreateCustomerPostProcessing(int orgItemId, string emailForSendCustomerAgreement, string portalAddress, int userId)
		{
			await _proxies.MicrosoftOnline.CreateCustomerPostProcessingAsync(emailForSendCustomerAgreement ?? string.Empty, orgItemId, portalAddress, userId);
		}

		/// <summary>
		/// A supplied token is checked directly for its prefix. Otherwise the stored prefix flag is
		/// used, but only when the token is kept and the flag is known; with neither, the status is
		/// left untouched. A missing prefix ends evaluation. An expiration at or before
		/// DateTime.MinValue counts as no date. For example, a save with no expiration stores
		/// MinValue, which comes back as NoExpiration. Other dates compare against UtcNow: past
		/// gives Expired, otherwise Valid.
		/// </summary>
		internal static void PopulateBprtTokenStatus(AzureSettingsModelBulkTokenUi tokenUi, bool? storedHasVersionPrefix)
		{
			bool hasVersionPrefix;
			if (!string.IsNullOrEmpty(tokenUi.BulkToken))
			{
				hasVersionPrefix = OrganizationO365SettingsAzureBulkToken.HasVersionPrefix(tokenUi.BulkToken);
			}
			else if (tokenUi.UseExistingBulkToken && storedHasVersionPrefix.HasValue)
			{
				hasVersionPrefix = storedHasVersionPrefix.Value;
			}
			else
			{
				// No token to evaluate (not provided, and none stored on the server).
				return;
			}

			if (!hasVersionPrefix)
			{
				tokenUi.TokenStatus = "MissingVersionPrefix";
				tokenUi.TokenStatusMessage = "Token is missing the version prefix (e.g. \"1.\"). " +
					"Paste the full token including the number prefix.";
				return;
			}

			if (tokenUi.BulkTokenExpirationDate != null && tokenUi.BulkTokenExpirationDate.Value <= DateTime.MinValue)
			{
				tokenUi.BulkTokenExpirationDate = null;
			}

			if (tokenUi.BulkTokenExpirationDate != null)
			{
				if (tokenUi.BulkTokenExpirationDate.Value < DateTime.UtcNow)
				{
					tokenUi.TokenStatus = "Expired";
					tokenUi.TokenStatusMessage = $"Token expired on {tokenUi.BulkTokenExpirationDate.Value:yyyy-MM-dd}";
				}
				else
				{
					tokenUi.TokenStatus = "Valid";
					tokenUi.TokenStatusMessage = $"Token valid until {tokenUi.BulkTokenExpirationDate.Value:yyyy-MM-dd}";
				}
			}
			else
			{
				tokenUi.TokenStatus = "NoExpiration";
				tokenUi.TokenStatusMessage = "Enter the token expiration date and save to track validity.";
			}
		}

		/// <summary>
		/// Builds an authorization-code URL for the organization's own tenant application, using
		/// the resource parameter and forcing consent. Both the stored tenant id and the app client
		/// id are required.
		/// </summary>
		public async Task<string> GetBprtAuthStartUrl(int orgItemId, int packageId, int userId, string portalUrl)
		{
			var settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);

			string tenantId = settings.TenantId?.ToString("D", CultureInfo.InvariantCulture);
			string clientId = settings.TenantApplicationClientId;

			if (string.IsNullOrEmpty(tenantId) || string.IsNullOrEmpty(clientId))
			{
				throw new ApiException(new[]
				{
					new ApiError { Caption = "Tenant application is not configured for this organization." }
				});
			}

			string bprtPortalUrl = portalUrl.TrimEnd('/');
			var redirectUri = $"{bprtPortalUrl}/api/TenantAppOAuth";
			string resource = "urn:ms-drs:enterpriseregistration.windows.net";
			// The state is "bprt" followed by organization, package and user ids separated by '|'.
			string state = $"bprt|{orgItemId}|{packageId}|{userId}";

			return $"https://login.microsoftonline.com/{tenantId}/oauth2/authorize" +
				$"?client_id={Uri.EscapeDataString(clientId)}&response_type=code" +
				$"&redirect_uri={Uri.EscapeDataString(redirectUri)}" +
				$"&resource={Uri.EscapeDataString(resource)}" +
				$"&response_mode=form_post&state={Uri.EscapeDataString(state)}" +
				$"&prompt=consent";
		}

		/// <summary>
		/// Runs mailbox/OneDrive precondition checks for the BPRT azure provisioning tool.
		/// </summary>
		public async Task<AzureSettingsModelBulkTokenUi> RunBprtHealthChecksAsync(int orgItemId)
		{
			var settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
			var result = new AzureSettingsModelBulkTokenUi();

			// Without a stored token, only the status fields are set and none of the tenant checks
			// run.
			if (settings?.AzureBulkToken == null)
			{
				result.UseExistingBulkToken = false;
				result.TokenStatus = "InvalidFormat";
				result.TokenStatusMessage = "No BPRT token configured";
				return result;
			}

			result.BulkToken = null;
			result.UseExistingBulkToken = settings.AzureBulkToken.UseExistingToken || !string.IsNullOrEmpty(settings.AzureBulkToken.Token);
			result.BulkTokenExpirationDate = settings.AzureBulkToken.ExpirationDate;
			result.PackageUserUpn = settings.AzureBulkToken.PackageUserUpn;
			PopulateBprtTokenStatus(result, settings.AzureBulkToken.TokenHasVersionPrefix);

			// In migration mode the package user lives in the target tenant, so the destination org is used for checks
			int targetOrgItemId = await ResolveTargetOrgItemIdAsync(orgItemId);
			// T2T mode is true exactly when migration resolved to a different organization; all
			// later checks query that target organization.
			result.IsT2TMode = (targetOrgItemId != orgItemId);

			OrganizationO365Settings targetSettings = result.IsT2TMode
				? await _proxies.Organizations.GetOrganizationO365SettingsAsync(targetOrgItemId)
				: settings;

			result.TargetTenantDomain = targetSettings?.TenantDefaultDomain;

			if (!string.IsNullOrEmpty(settings.AzureBulkToken.PackageUserUpn))
			{
				string upnDomain = settings.AzureBulkToken.PackageUserUpn.Split('@').LastOrDefault();
				if (!string.IsNullOrEmpty(upnDomain))
				{
					var orgDomains = await _proxies.Organizations.GetOrganizationDomainsAsync(targetOrgItemId);
					// A null domain list counts as not found and flags a mismatch.
					bool domainFound = orgDomains?.Any(d => string.Equals(d.DomainName, upnDomain, StringComparison.OrdinalIgnoreCase)) == true;
					if (!domainFound)
					{
						result.TokenTenantMismatch = true;
						result.TokenTenantMismatchMessage = $"Package user domain '{upnDomain}' does not match any domain on target tenant";
					}
				}
			}

			// Check WCD app consent status
			try
			{
				// Each check sits in its own try block, so a failure marks only that check as
				// Error and the rest still run.
				bool wcdConsented = await _proxies.MicrosoftOnline.IsServicePrincipalConsentedAsync(targetOrgItemId, "de0853a1-ab20-47bd-990b-71ad5077ac7b");
				result.WcdAppConsented = wcdConsented;
				result.WcdAppConsentStatus = wcdConsented ? "OK" : "NotConsented";
			}
			catch (Exception)
			{
				result.WcdAppConsentStatus = "Error";
			}

			// Check Device Join Quota
			try
			{
				var policy = await _proxies.MicrosoftOnline.GetADDDeviceRegistrationServicePolicyAsync(targetOrgItemId);

				if (policy != null)
				{
					result.DeviceJoinQuota = policy.MaximumDevicesPerUser;
					// Only an unlimited quota (int.MaxValue) counts as OK; any finite limit such
					// as 50 is a Warning. RepairDeviceJoinQuotaAsync sets exactly int.MaxValue.
					result.DeviceJoinQuotaStatus = policy.MaximumDevicesPerUser >= int.MaxValue ? "OK" : "Warning";

					// Join rights are evaluated only when a package user UPN is configured.
					if (!string.IsNullOrEmpty(settings.AzureBulkToken.PackageUserUpn))
					{
						switch (policy.AllowedToAzureAdJoin)
						{
							case DeviceRegistrationServicePolicyScopeEnum.All:
								result.DeviceJoinRightsStatus = "OK";
								result.DeviceJoinRightsMessage = "All users are allowed to join devices";
								break;
							case DeviceRegistrationServicePolicyScopeEnum.None:
								result.DeviceJoinRightsStatus = "Error";
								result.DeviceJoinRightsMessage = "No users are allowed to join devices — BPRT enrollment will fail";
								break;
							case DeviceRegistrationServicePolicyScopeEnum.Some:
								// For Some, the UPN is matched case-insensitively against the
								// allowed users; group membership is not resolved, so allowed
								// groups only produce a Warning.
								bool inUserList = policy.Users?.Contains(settings.AzureBulkToken.PackageUserUpn, StringComparer.OrdinalIgnoreCase) == true;
								if (inUserList)
								{
									result.DeviceJoinRightsStatus = "OK";
									result.DeviceJoinRightsMessage = "Package user is in the allowed users list";
								}
								else if (policy.Groups?.Any() == true)
								{
									result.DeviceJoinRightsStatus = "Warning";
									result.DeviceJoinRightsMessage = $"Package user not directly listed. {policy.Groups.Count} group(s) allowed — verify group membership manually.";
								}
								else
								{
									result.DeviceJoinRightsStatus = "Error";
									result.DeviceJoinRightsMessage = "Package user is not in the allowed users list and no groups are configured";
								}
								break;
						}
					}
				}
			}
			catch (Exception)
			{
				result.DeviceJoinQuotaStatus = "Error";
			}

			// Check conditional access policies that block BPRT (Device Registration resource)
			if (!string.IsNullOrEmpty(settings.AzureBulkToken.PackageUserUpn))
			{
				try
				{
					string packageUserObjectId = await _proxies.MicrosoftOnline.GetO365UserAzureObjectIdAsync(targetOrgItemId, settings.AzureBulkToken.PackageUserUpn);
					// Without an object id the policy check is skipped and CaPolicyResults stays
					// unset.
					if (!string.IsNullOrEmpty(packageUserObjectId))
					{
						var allPolicies = await _proxies.MicrosoftOnline.GetAllConditionalAccessPoliciesAsync(targetOrgItemId);
						var caResults = new List<BprtCaPolicyCheckResult>();

						if (allPolicies != null)
						{
							foreach (var policy in allPolicies)
							{
								// Only enabled policies are considered.
								if (policy.State != AadConditionalAccessPolicyState.enabled)
									continue;

								// An exclusion does not skip the policy; it is recorded so the
								// repair can skip policies that already exclude the user.
								bool userExcluded = policy.ExcludeUsers?.Contains(packageUserObjectId, StringComparer.OrdinalIgnoreCase) == true;
								// A policy applies when its include list holds "All" or "all"
								// exactly, or the user's object id in any case; only user-level
								// includes are considered.
								bool applicable = policy.IncludeUsers?.Contains("All") == true ||
												  policy.IncludeUsers?.Contains("all") == true ||
												  policy.IncludeUsers?.Contains(packageUserObjectId, StringComparer.OrdinalIgnoreCase) == true;

								if (!applicable)
									continue;

								// Policy requires MFA
								if (policy.BuiltInControls?.Contains(AadConditionalAccessGrantControl.mfa) == true)
								{
									caResults.Add(new BprtCaPolicyCheckResult
									{
										PolicyId = policy.Id,
										PolicyName = policy.DisplayName,
										Issue = "RequiresMFA",
										UserExcluded = userExcluded
									});
								}

								// Policy blocks legacy authentication (exchangeActiveSync or other client apps)
								if (policy.BuiltInControls?.Contains(AadConditionalAccessGrantControl.block) == true &&
									policy.ClientAppTypes?.Any() == true &&
									(policy.ClientAppTypes.Contains("exchangeActiveSync") || policy.ClientAppTypes.Contains("other")))
								{
									caResults.Add(new BprtCaPolicyCheckResult
									{
										PolicyId = policy.Id,
										PolicyName = policy.DisplayName,
										Issue = "BlocksLegacyAuth",
										UserExcluded = userExcluded
									});
								}
							}
						}

						result.CaPolicyResults = caResults.ToArray();
					}
				}
				catch (Exception)
				{
					// non-fatal, CA check failure should not block other health checks
				}
			}

			return result;
		}

		/// <summary>
		/// In migration mode with a destination set, the destination organization is returned;
		/// otherwise the given id is returned unchanged.
		/// </summary>
		private async Task<int> ResolveTargetOrgItemIdAsync(int orgItemId)
		{
			var generalSettings = await _proxies.Organizations.GetOrganizationGeneralSettingsAsync(orgItemId);
			if (generalSettings?.OrgMigrationModeEnabled == true && generalSettings.OrgMigrationModeDestinationOrgItemId.HasValue)
			{
				return generalSettings.OrgMigrationModeDestinationOrgItemId.Value;
			}
			return orgItemId;
		}

		/// <summary>
		/// Validates the UPN and resolves its object id in the target organization before anything
		/// changes. It then reruns the health checks to find offending policies. A policy listed
		/// for both issues receives two exclusion calls.
		/// </summary>
		public async Task RepairBprtCaPolicyExclusionsAsync(int orgItemId)
		{
			int targetOrgItemId = await ResolveTargetOrgItemIdAsync(orgItemId);
			OrganizationO365Settings settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
			if (settings?.AzureBulkToken == null || string.IsNullOrEmpty(settings.AzureBulkToken.PackageUserUpn))
				throw new ApiException(new[] { new ApiError { Caption = "Package User UPN is not configured" } });

			string packageUserObjectId = await _proxies.MicrosoftOnline.GetO365UserAzureObjectIdAsync(targetOrgItemId, settings.AzureBulkToken.PackageUserUpn);
			if (string.IsNullOrEmpty(packageUserObjectId))
				throw new ApiException(new[] { new ApiError { Caption = $"Could not resolve user '{settings.AzureBulkToken.PackageUserUpn}' in Entra ID" } });

			var checkResult = await RunBprtHealthChecksAsync(orgItemId);
			// Missing results count as none, and already-excluded policies or entries without an
			// id are skipped.
			var policiesToFix = (checkResult.CaPolicyResults ?? Array.Empty<BprtCaPolicyCheckResult>())
				.Where(p => !p.UserExcluded && !string.IsNullOrEmpty(p.PolicyId)).ToArray();

			foreach (var policy in policiesToFix)
			{
				await _proxies.MicrosoftOnline.ExcludeUserFromConditionalAccessPolicyAsync(targetOrgItemId, policy.PolicyId, packageUserObjectId);
			}
		}

		public async Task RepairDeviceJoinQuotaAsync(int orgItemId)
		{
			int targetOrgItemId = await ResolveTargetOrgItemIdAsync(orgItemId);
			await _proxies.MicrosoftOnline.SetDeviceRegistrationQuotaAsync(targetOrgItemId, int.MaxValue);
		}

		public async Task RepairWcdAppConsentAsync(int orgItemId)
		{
			int targetOrgItemId = await ResolveTargetOrgItemIdAsync(orgItemId);
			await _proxies.MicrosoftOnline.ProvisionWcdBulkEnrollmentConsentAsync(targetOrgItemId);
		}

		/// <summary>
		/// Requires a stored token that is kept or has a value. The package is generated for the
		/// given organization, not the migration target.
		/// </summary>
		public async Task<byte[]> DownloadBprtProvisioningPackageAsync(int orgItemId)
		{
			var settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
			if (settings?.AzureBulkToken == null || (!settings.AzureBulkToken.UseExistingToken && string.IsNullOrEmpty(settings.AzureBulkToken.Token)))
				throw new ApiException(new[] { new ApiError { Caption = "No BPRT token is configured for this organization" } });

			byte[] result = await _proxies.MicrosoftOnline.GenerateJoinAadProvisioningPackageAsync(orgItemId);
			return result;
		}
	}
}
