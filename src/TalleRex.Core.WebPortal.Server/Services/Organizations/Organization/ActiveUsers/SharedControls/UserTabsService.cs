/*
 * Decides which tabs appear on the page for one user account, and in what order, by combining
 * account data, the signed-in operator, the package's resource groups and quotas, organization and
 * Microsoft 365 settings, and role permissions. GetUserTabs loads its inputs in two concurrent
 * batches and then appends tabs in a fixed sequence, so the array it returns keeps that sequence.
 * The small static helpers each check one condition and append one tab to the shared list.
 * Optional Microsoft 365 lookups go through GetOptionalTabData, which logs the error and returns a
 * fallback. The Integrations and Voice helpers catch their own failures and leave their tab out.
 */
using System.Globalization;
using TalleRex.Base.Access;
using TalleRex.Base.Extensions;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers.SharedControls;

/// <summary>
/// Builds the tab menu of the Active Users page dynamically, based on the settings of the organization, package context and user.
/// </summary>
public class UserTabsService : IScopedService
{
	/// <summary>
	/// Gateway to the remote services. Every account, setting, mailbox, OneDrive, connector and PBX
	/// lookup in this class goes through it.
	/// </summary>
	private readonly IProxyProvider _proxies;
	private readonly PackageContextService _packageContextService;
	private readonly PeerRoleService _peerRoleService;
	private readonly AuthorizedUserProvider _authorizedUserProvider;
	private readonly ILogger<UserTabsService> _logger;

	public UserTabsService(
		IProxyProvider proxies,
		PackageContextService packageContextService,
		AuthorizedUserProvider authorizedUserProvider,
		PeerRoleService peerRoleService,
		ILogger<UserTabsService> logger
	)
	{
		_proxies = proxies;
		_packageContextService = packageContextService;
		_peerRoleService = peerRoleService;
		_authorizedUserProvider = authorizedUserProvider;
		_logger = logger;
	}

	/// <summary>
	/// Returns the tabs for accountId. The Overview tab is always first, and the Mailboxes tab is
	/// the only one flagged to float right. Failures in the five initial loads, the bot and package
	/// settings, the setup letter, the permission checks or the Intune offer check all propagate
	/// and fail the whole request.
	/// </summary>
	public async Task<TabItemUi[]> GetUserTabs(int packageId, int orgItemId, int accountId)
	{
		// Kick off the initial I/O in parallel.
		var userTask = _proxies.Organizations.GetAccountByIdAsync(accountId);
		// This is the operator viewing the page, not the account being shown. Its UserId keys the
		// bot policy and package settings lookups further down.
		var currentUserTask = _authorizedUserProvider.GetUser();
		var packageContextTask = _packageContextService.GetCachedPackageContext(packageId);
		var settingsTask = _proxies.Organizations.GetOrganizationGeneralSettingsAsync(orgItemId);
		var o365SettingsTask = _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);

		// All five tasks have finished after this line, so the awaits below only unwrap their
		// results. If any of them faulted, WhenAll rethrows and no tabs are built.
		await Task.WhenAll(userTask, currentUserTask, packageContextTask, settingsTask, o365SettingsTask);

		var user = await userTask;
		var currentUser = await currentUserTask;
		var packageContext = await packageContextTask;
		var settings = await settingsTask;
		var o365Settings = await o365SettingsTask;

		// Every tab URL carries the account id in invariant-culture form, so an id such as 1234 is
		// never written with a culture-specific group separator.
		var tabsList = new List<TabItemUi>
		{
			new()
			{
				Text = LocalizationHelper.Localize(UserTabType.OverviewGeneral),
				Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_EditUser, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
				Key = UserTabType.OverviewGeneral.ToString()
			}
		};

		// When the Addresses tab is added, it always comes second, directly after Overview.
		AddUserAddressesTab(packageId, orgItemId, accountId, settings, packageContext, tabsList);

		var isMosEnabled = packageContext.Groups.ContainsKey(WebMapper.ToStringValue(ResourceGroupsUi.MicrosoftOnlineServices));
		// Both parts are required. If TenantId is set but TenantApplicationClientId is empty, this
		// is false, and every Microsoft 365-dependent tab below is skipped.
		var isO365SetUp = o365Settings.TenantId is not null && !o365Settings.TenantApplicationClientId.IsNullOrEmpty();

		var isEnterpriseStorageEnabled = packageContext.Groups.ContainsKey(WebMapper.ToStringValue(ResourceGroupsUi.CynedexCloudFolders));
		var isExchangeEnabled = packageContext.Groups.ContainsKey(WebMapper.ToStringValue(ResourceGroupsUi.Exchange));

		// The bot policy and the Telrivan package setting are read for the signed-in operator, not
		// for the account being shown. Both calls have no fallback.
		var botPolicyTask = _proxies.Users.GetUserSettingsAsync(currentUser.UserId, UserSettings.BOT_POLICY);

		// The result may be null, which is handled below by leaving customer-level bot support
		// disabled.
		var packageSettingsTask = _proxies.Packages.GetPackageSettingsRecordAsync(currentUser.UserId, packageId, "Telrivan");
		// Only whether this returns null matters. A non-null letter later enables the Setup tab.
		var setupLetterTask = _proxies.Organizations.GetOrganizationUserSummuryLetterAsync(orgItemId, accountId, false, false, false);

		// Start permission checks concurrently (do not await here).
		var auditLogPermTask = _peerRoleService.HasPerm(PeerPerm.AuditLogAccess);
		var documentsPermTask = _peerRoleService.HasPerm(PeerPerm.DocumentsAccess);
		var notesPermTask = _peerRoleService.HasPerm(PeerPerm.NotesAccess);
		var passwordsPermTask = _peerRoleService.HasPerm(PeerPerm.PasswordsAccess);
		var photosPermTask = _peerRoleService.HasPerm(PeerPerm.PhotosAccess);
		var personalFolderPermTask = _peerRoleService.HasPerm(PeerPerm.PersonalFolderAccess);
		var memberOfPermTask = _peerRoleService.HasPerm(PeerPerm.MemberOfAccess);
		var o365LicensesPermTask = _peerRoleService.HasPerm(PeerPerm.O365LicensesAccess);
		// Unlike the other checks, this one asks specifically for Read access on the Entra roles
		// permission.
		var entraRolesPermTask = _peerRoleService.HasPerm(PeerPerm.EntraRolesAccess, RoleAccessTypeUi.Read);
		// Its own failures are caught and turned into false, so an error in this check cannot fail
		// the request.
		var hasUserRolesTask = HasUserRolesAsync(orgItemId, accountId);
		var userRolesPermTask = _peerRoleService.HasPerm(PeerPerm.UserRolesAccess);
		var integrationsPermTask = _peerRoleService.HasPerm(PeerPerm.IntegrationsAccess);

		// Already-completed placeholders let the WhenAll below list every task unconditionally.
		// When Microsoft 365 is not both enabled and set up, these null/false defaults keep the
		// related tabs out.
		var mailboxTypeTask = Task.FromResult<string>(null);
		var azurePremiumP2Task = Task.FromResult(false);
		var oneDriveHasStorageTask = Task.FromResult(false);
		var appDeployPermTask = Task.FromResult(false);
		var hasIntuneOfferTask = Task.FromResult(false);

		// The non-short-circuit & gives the same result as && here, because both operands are
		// already computed booleans.
		if (isMosEnabled & isO365SetUp)
		{
			// The mailbox type is fetched only in pure read-only mode, because that is the only
			// case in which hasOnlineMailbox is derived from it.
			if (IsPureReadOnly(o365Settings))
			{
				// Wrapped so a single lookup failure cannot fail the whole request.
				mailboxTypeTask = GetOptionalTabData(
					() => GetMailboxTypeOrNullAsync(orgItemId, user.UserPrincipalName),
					null,
					orgItemId,
					"mailbox");
			}

			// If this lookup fails, the fallback of false selects the plain Entra Roles tab
			// instead of the PIM variant.
			azurePremiumP2Task = GetOptionalTabData(
				() => _proxies.MicrosoftOnline.CheckAzurePremiumP2LicenseAsync(orgItemId),
				false,
				orgItemId,
				"Premium P2 license");

			// If this lookup fails, the fallback of false means no OneDrive tab is shown.
			oneDriveHasStorageTask = GetOptionalTabData(
				() => GetOneDriveHasStorageAsync(orgItemId, user.UserPrincipalName),
				false,
				orgItemId,
				"OneDrive");

			// These two calls are not wrapped in GetOptionalTabData, so a failure in either one
			// fails the whole request.
			appDeployPermTask = _peerRoleService.HasPerm(PeerPerm.AppDeploymentAccess);
			hasIntuneOfferTask = _proxies.Organizations.OrgHasOfferWithIntuneResourceGroupAsync(orgItemId);
		}

		// This is the single wait point for the second batch. After it, each await below is
		// immediate and only reads a result.
		await Task.WhenAll(
			botPolicyTask,
			packageSettingsTask,
			setupLetterTask,
			mailboxTypeTask,
			azurePremiumP2Task,
			oneDriveHasStorageTask,
			appDeployPermTask,
			hasIntuneOfferTask,
			auditLogPermTask,
			documentsPermTask,
			notesPermTask,
			passwordsPermTask,
			photosPermTask,
			personalFolderPermTask,
			memberOfPermTask,
			o365LicensesPermTask,
			entraRolesPermTask,
			hasUserRolesTask,
			userRolesPermTask,
			integrationsPermTask
		);

		// In pure read-only mode the mailbox type decides: anything other than `Archive` is an online mailbox.
		var mailboxType = await mailboxTypeTask;
		// A null type means no mailbox or a failed lookup, and gives false. Outside pure read-only
		// mode, the user's own flags decide. For example, an O365 account whose AccountType counts
		// as an online mailbox gives true only if Microsoft 365 is both enabled and set up.
		var hasOnlineMailbox = IsPureReadOnly(o365Settings)
			? mailboxType is not null && !mailboxType.Equals("archive", StringComparison.CurrentCultureIgnoreCase)
			: (isMosEnabled & isO365SetUp && user.IsO365Account && user.AccountType.IsOnlineMailboxType());

		// Inside this block, tabs are added in a fixed order: Microsoft 365, then Entra Roles,
		// then OneDrive.
		if (isMosEnabled & isO365SetUp)
		{
			var o365LicensesPerm = await o365LicensesPermTask;
			if (o365LicensesPerm)
			{
				AddMicrosoft365Tab(packageId, orgItemId, accountId, tabsList);
			}

			var entraRolesPerm = await entraRolesPermTask;
			if (entraRolesPerm)
			{
				// The Premium P2 result chooses between the plain Entra Roles tab and the PIM tab,
				// which opens on eligible assignments.
				AddEntraRolesTab(packageId, orgItemId, accountId, tabsList, await azurePremiumP2Task);
			}

			AddOneDriveTab(packageId, orgItemId, accountId, user, tabsList, await oneDriveHasStorageTask);
		}

		var personalFolderPerm = await personalFolderPermTask;
		if (personalFolderPerm)
		{
			AddPersonalFoldersTab(packageId, orgItemId, accountId, isEnterpriseStorageEnabled, packageContext, tabsList);
		}

		AddRdsCollectionsTab(packageId, orgItemId, accountId, packageContext, tabsList);
		// The setup letter only serves as a presence test here, and its content is not used.
		AddOrganizationUserSetupTab(packageId, orgItemId, accountId, tabsList, await setupLetterTask is not null);

		var memberOfPerm = await memberOfPermTask;
		if (memberOfPerm)
		{
			AddMemberOf(packageId, orgItemId, accountId, packageContext, user, tabsList);
		}

		// Archives is appended before Mailboxes. The Archives check also accepts an online
		// mailbox, whereas Mailboxes needs Exchange together with a Mailbox account type.
		AddArchivesTab(packageId, orgItemId, accountId, tabsList, isExchangeEnabled, hasOnlineMailbox, user);
		AddMailboxesTabs(packageId, orgItemId, accountId, user, tabsList, isMosEnabled, isO365SetUp, isExchangeEnabled, o365Settings);

		var notesPerm = await notesPermTask;
		if (notesPerm)
		{
			AddUSerViewNotesTab(packageId, orgItemId, accountId, packageContext, tabsList);
		}

		var photosPerm = await photosPermTask;
		if (photosPerm)
		{
			AddUserViewPhotosTab(packageId, orgItemId, accountId, packageContext, tabsList, currentUser);
		}

		var passwordsPerm = await passwordsPermTask;
		if (passwordsPerm)
		{
			AppPasswordsTab(packageId, orgItemId, accountId, packageContext, tabsList, currentUser);
		}

		var documentsPerm = await documentsPermTask;
		if (documentsPerm)
		{
			AddDocumentsTab(packageId, orgItemId, accountId, packageContext, tabsList, currentUser);
		}

		var botPolicy = await botPolicyTask;
		// A missing setting value falls back to "false". Any value must parse as a boolean ("true"
		// or "false", case-insensitive), otherwise bool.Parse throws and the request fails.
		var isBotPolicyEnabled = bool.Parse(botPolicy[UserSettings.BOT_POLICY_ENABLED] ?? "false");
		// The quota's allocated value is converted to a boolean. For a numeric value, zero gives
		// false and any other value, including a negative one, gives true.
		var isBotQuotaEnabled = Convert.ToBoolean(packageContext.Quotas["Bot.*"].QuotaAllocatedValue);

		var packageSettings = await packageSettingsTask;
		// With no package settings record, customer-level bot support stays disabled.
		var isBotCustomerLevelEnabled = false;
		if (packageSettings != null)
		{
			isBotCustomerLevelEnabled = packageSettings.GetBool("Telrivan");
		}

		// The Bot Settings tab appears only when the policy, the quota and the customer-level
		// setting are all enabled.
		AddBotSettingsTab(packageId, orgItemId, accountId, isBotPolicyEnabled, isBotQuotaEnabled, isBotCustomerLevelEnabled, tabsList);

		var auditLogPerm = await auditLogPermTask;
		if (auditLogPerm)
		{
			AddAuditLogTab(packageId, orgItemId, accountId, tabsList);
		}

		// This check is stricter than IsPureReadOnly: any read-only app permissions hide the tab,
		// even when user management is allowed.
		if (isMosEnabled & isO365SetUp && !o365Settings.AppPermissionsReadOnly)
		{
			EntraAuthMethodsTab(packageId, orgItemId, accountId, tabsList);
		}

		if (isMosEnabled & isO365SetUp)
		{
			// Risk History depends only on Microsoft 365 being enabled and set up, not on the
			// read-only settings.
			AddRiskHistoryTab(packageId, orgItemId, accountId, tabsList);
		}

		// Outside the Microsoft 365 block, both tasks are completed placeholders that return
		// false, so this condition cannot pass.
		if (isMosEnabled & isO365SetUp && await appDeployPermTask && await hasIntuneOfferTask && !o365Settings.AppPermissionsReadOnly)
		{
			AddAppDeploymentTab(packageId, orgItemId, accountId, tabsList);
		}

		var hasUserRoles = await hasUserRolesTask;
		// The tab needs both conditions: the organization defines User Roles, and the operator
		// holds the User Roles permission.
		if (hasUserRoles && await userRolesPermTask)
		{
			AddUserRolesTab(packageId, orgItemId, accountId, tabsList);
		}

		// The Voice tab runs its own gated remote check after every other tab has been added, so
		// when present it comes after them.
		await AddVoiceTabAsync(packageId, orgItemId, accountId, packageContext, tabsList);

		var integrationsPerm = await integrationsPermTask;
		if (integrationsPerm)
		{
			// Integrations is the last tab that can be appended. Its connector lookup runs only
			// when the operator holds the permission.
			await AddIntegrationsTabAsync(packageId, orgItemId, accountId, tabsList);
		}

		return tabsList.ToArray();
	}

	/// <summary>
	/// The User Roles tab is only available if the organization itself defines User Roles. When the check
	/// fails, the tab is left out.
	/// </summary>
	private async Task<bool> HasUserRolesAsync(int orgItemId, int accountId)
	{
		// accountId is used only in the warning message. The check itself is per organization.
		try
		{
			return await _proxies.Organizations.HasUserRolesAsync(orgItemId);
		}
		catch (Exception ex) when (ex is not OperationCanceledException)
		{
			// Cancellation is excluded from this catch, so a cancelled request still propagates
			// instead of just hiding the tab.
			_logger.LogWarning(ex, "Unable to check whether organization {OrgItemId} defines User Roles while building the tabs of account {AccountId}; the User Roles tab is left out", orgItemId, accountId);

			return false;
		}
	}

	private static void AddUserRolesTab(int packageId, int orgItemId, int accountId, ICollection<TabItemUi> tabsList)
	{
		tabsList.Add(new()
		{
			Text = LocalizationHelper.Localize(UserTabType.UserRoles),
			Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_UserRoles, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
			Key = UserTabType.UserRoles.ToString()
		});
	}

	/// <summary>
	/// Appends the Integrations tab only when the organization has at least one enabled connector.
	/// </summary>
	private async Task AddIntegrationsTabAsync(int packageId, int orgItemId, int accountId, ICollection<TabItemUi> tabsList)
	{
		bool hasEnabled;
		try
		{
			hasEnabled = await _proxies.Connectors.HasEnabledConnectionsAsync(orgItemId);
		}
		catch
		{
			// Any exception from the connector lookup, including cancellation, leaves the tab out
			// and is not logged.
			return;
		}

		if (!hasEnabled)
		{
			// Tenant has no connectors configured yet — don't show an empty tab.
			return;
		}

		tabsList.Add(new()
		{
			Text = LocalizationHelper.Localize(UserTabType.IntegrationDevices),
			Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_UserIntegrations, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
			Key = UserTabType.IntegrationDevices.ToString()
		});
	}

	/// <summary>
	/// Three gates must all pass, in order of cost: the package has the Pbx resource group, the
	/// package has the PBX.Tenants quota, and the organization is linked to a PBX tenant. Only the
	/// last gate makes a remote call.
	/// </summary>
	private async Task AddVoiceTabAsync(int packageId, int orgItemId, int accountId, PackageContext packageContext, ICollection<TabItemUi> tabsList)
	{
		if (!packageContext.Groups.ContainsKey(WebMapper.ToStringValue(ResourceGroupsUi.Pbx)))
		{
			return;
		}

		// Fail fast on quota check — skip the RPC entirely when the package has no pbx quota.
		if (!PackageContextHelper.HasQuota(packageContext, "PBX.Tenants"))
		{
			return;
		}

		bool linked;
		try
		{
			linked = await _proxies.RenvedorPbx.IsOrgLinkedToPbxTenantAsync(packageId, orgItemId);
		}
		catch
		{
			// Any failure of the link check, including cancellation, leaves the Voice tab out
			// without logging.
			return;
		}

		if (!linked)
		{
			return;
		}

		tabsList.Add(new()
		{
			Text = LocalizationHelper.Localize(UserTabType.Voice),
			Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_UserVoice, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
			Key = UserTabType.Voice.ToString()
		});
	}

	private static void AddAppDeploymentTab(int packageId, int orgItemId, int accountId, ICollection<TabItemUi> tabsList)
	{
		tabsList.Add(new()
		{
			Text = LocalizationHelper.Localize(UserTabType.AppDeployments),
			Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_AppDeployments, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
			Key = UserTabType.AppDeployments.ToString()
		});
	}

	private static void AddRiskHistoryTab(int packageId, int orgItemId, int accountId, ICollection<TabItemUi> tabsList)
	{
		tabsList.Add(new()
		{
			Text = LocalizationHelper.Localize(UserTabType.RiskHistory),
			Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_ActiveUserRiskHistory, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
			Key = UserTabType.RiskHistory.ToString()
		});
	}

	private static void EntraAuthMethodsTab(int packageId, int orgItemId, int accountId, ICollection<TabItemUi> tabsList)
	{
		tabsList.Add(new()
		{
			Text = LocalizationHelper.Localize(UserTabType.EntraAuth),
			Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_ActiveUserEntraAuth, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
			Key = UserTabType.EntraAuth.ToString()
		});
	}

	private static void AddAuditLogTab(int packageId, int orgItemId, int accountId, ICollection<TabItemUi> tabsList)
	{
		tabsList.Add(new()
		{
			Text = LocalizationHelper.Localize(UserTabType.AuditLog),
			Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_ActiveUserAuditLog, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
			Key = UserTabType.AuditLog.ToString()
		});
	}

	private static void AddBotSettingsTab(int packageId, int orgItemId, int accountId, bool isBotPolicyEnabled,
		bool isBotQuotaEnabled, bool isBotCustomerLevelEnabled, ICollection<TabItemUi> tabsList)
	{
		// The non-short-circuit & works here because all three inputs are plain booleans that are
		// already evaluated.
		if (isBotPolicyEnabled & isBotQuotaEnabled & isBotCustomerLevelEnabled)
		{
			tabsList.Add(new()
			{
				Text = LocalizationHelper.Localize(UserTabType.BotSettings),
				Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_BotSettings, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
				Key = UserTabType.BotSettings.ToString()
			});
		}
	}

	private static void AppPasswordsTab(int packageId, int orgItemId, int accountId, PackageContext packageContext, ICollection<TabItemUi> tabsList, UserInfo currentUser)
	{
		// The tab depends only on the package having the Documentation.Passwords quota. The
		// operator permission was already checked by the caller.
		if (PackageContextHelper.HasQuota(packageContext, "Documentation.Passwords"))
		{
			tabsList.Add(new()
			{
				Text = LocalizationHelper.Localize(UserTabType.Passwords),
				Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_UserViewPasswords, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
				Key = UserTabType.Passwords.ToString()
			});
		}
	}

	private static void AddDocumentsTab(int packageId, int orgItemId, int accountId, PackageContext packageContext, List<TabItemUi> tabsList, UserInfo currentUser)
	{
		// As with the Passwords tab, the permission is checked by the caller and only the
		// Documentation.Documents quota is tested here.
		if (PackageContextHelper.HasQuota(packageContext, "Documentation.Documents"))
		{
			tabsList.Add(new()
			{
				Text = LocalizationHelper.Localize(UserTabType.Documents),
				Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_UserViewDocuments, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
				Key = UserTabType.Documents.ToString()
			});
		}
	}

	private static void AddUserViewPhotosTab(int packageId, int orgItemId, int accountId, PackageContext packageContext, ICollection<TabItemUi> tabsList, UserInfo currentUser)
	{
		// The caller has already checked the Photos permission, and only the Documentation.Photos
		// quota decides here.
		if (PackageContextHelper.HasQuota(packageContext, "Documentation.Photos"))
		{
			tabsList.Add(new()
			{
				Text = LocalizationHelper.Localize(UserTabType.Photo),
				Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_UserViewPhotos, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
				Key = UserTabType.Photo.ToString()
			});
		}
	}

	private static void AddUSerViewNotesTab(int packageId, int orgItemId, int accountId, PackageContext packageContext, ICollection<TabItemUi> tabsList)
	{
		// The caller has already checked the Notes permission, and only the Documentation.Notes
		// quota decides here.
		if (PackageContextHelper.HasQuota(packageContext, "Documentation.Notes"))
		{
			tabsList.Add(new()
			{
				Text = LocalizationHelper.Localize(UserTabType.Notes),
				Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_UserViewNotes, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
				Key = UserTabType.Notes.ToString()
			});
		}
	}

	private static void AddOrganizationUserSetupTab(int packageId, int orgItemId, int accountId, ICollection<TabItemUi> tabsList, bool hasSetupLetter)
	{
		// This flag is true when the setup letter lookup returned a non-null result.
		if (hasSetupLetter)
		{
			tabsList.Add(new()
			{
				Text = LocalizationHelper.Localize(UserTabType.Setup),
				Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_OrganizationUserSetup, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
				Key = UserTabType.Setup.ToString()
			});
		}
	}

	private void AddUserAddressesTab(int packageId, int orgItemId, int accountId, OrganizationGeneralSettings settings,
		PackageContext packageContext, ICollection<TabItemUi> tabsList)
	{
		// The property pattern also matches null settings as false. The tab is left out whenever
		// the Exchange group is present, even if alternative emails are allowed.
		if (settings is {AllowUserAlternativeEmails: true} &&
		    !packageContext.Groups.ContainsKey(WebMapper.ToStringValue(ResourceGroupsUi.Exchange)))
		{
			tabsList.Add(new()
			{
				Text = LocalizationHelper.Localize(UserTabType.Addresses),
				Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_UserAddresses, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
				Key = UserTabType.Addresses.ToString()
			});
		}
	}

	private static void AddRdsCollectionsTab(int packageId, int orgItemId, int accountId, PackageContext packageContext, ICollection<TabItemUi> tabsList)
	{
		// ReSharper disable once InvertIf
		if (PackageContextHelper.CheckQuota(packageContext, "RDS.Collections"))
		{
			tabsList.Add(new()
			{
				Text = LocalizationHelper.Localize(UserTabType.RdsCollections),
				Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_UserRdsCollections, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
				Key = UserTabType.RdsCollections.ToString()
			});
		}
	}

	/// <summary>
	/// The tab needs both the enterprise storage resource group and the
	/// EnterpriseStorage.PersonalFolders quota.
	/// </summary>
	private static void AddPersonalFoldersTab(int packageId, int orgItemId, int accountId, bool isEnterpriseStorageEnabled,
		PackageContext packageContext, ICollection<TabItemUi> tabsList)
	{
		if (isEnterpriseStorageEnabled && PackageContextHelper.CheckQuota(packageContext, "EnterpriseStorage.PersonalFolders"))
		{
			tabsList.Add(new()
			{
				Text = LocalizationHelper.Localize(UserTabType.PersonalFolder),
				Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_UserPersonalFolder, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
				Key = UserTabType.PersonalFolder.ToString()
			});
		}
	}

	private static void AddMemberOf(int packageId, int orgItemId, int accountId, PackageContext packageContext, OrganizationUser user,
		ICollection<TabItemUi> tabsList)
	{
		// The security groups quota alone is enough for the Member Of tab.
		var hasMemberOfLink = PackageContextHelper.CheckQuota(packageContext, "HostedSolution.SecurityGroups");
		if (!hasMemberOfLink)
		{
			// Check distribution list quota and account type
			hasMemberOfLink = PackageContextHelper.CheckQuota(packageContext, "Exchange2007.DistributionLists") &&
			                  (user.AccountType == ExchangeAccountType.Mailbox || user.AccountType == ExchangeAccountType.Room ||
			                   user.AccountType == ExchangeAccountType.Equipment);
		}

		if (hasMemberOfLink)
		{
			tabsList.Add(new()
			{
				Text = LocalizationHelper.Localize(UserTabType.MemberOf),
				Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_UserMemberof, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
				Key = UserTabType.MemberOf.ToString()
			});
		}
	}

	private static void AddOneDriveTab(int packageId, int orgItemId, int accountId, OrganizationUser user,
		ICollection<TabItemUi> tabsList, bool hasOneDriveStorage)
	{
		if (hasOneDriveStorage)
		{
			tabsList.Add(new()
			{
				Text = LocalizationHelper.Localize(UserTabType.OneDrive),
				Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_UserOneDrive, orgItemId: orgItemId, packageId: packageId, queryParams: new()
				{
					{ QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) },
					{ QueryParam.SpaceExchangeServer_Name, user.UserPrincipalName }
				}),
				Key = nameof(UserTabType.OneDrive)
			});
		}
	}

	private static void AddArchivesTab(int packageId, int orgItemId, int accountId, ICollection<TabItemUi> tabsList,
		bool isExchangeEnabled, bool hasOnlineMailbox, OrganizationUser user)
	{
		// && binds tighter than ||, so this reads as (Exchange enabled and account type Mailbox)
		// or hasOnlineMailbox. For example, an online mailbox with Exchange disabled still gets
		// the Archives tab.
		if (isExchangeEnabled && user.AccountType == ExchangeAccountType.Mailbox || hasOnlineMailbox)
		{
			tabsList.Add(new()
			{
				Text = LocalizationHelper.Localize(UserTabType.Archives),
				Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_UserArchives, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
				Key = UserTabType.Archives.ToString()
			});
		}
	}

	private static void AddMailboxesTabs(int packageId, int orgItemId, int accountId, OrganizationUser user,
		ICollection<TabItemUi> tabsList, bool isMosEnabled, bool isO365SetUp, bool isExchangeEnabled, OrganizationO365Settings o365Settings)
	{
		// Only this condition decides, and the Microsoft 365 parameters do not affect the result.
		if (isExchangeEnabled && user.AccountType == ExchangeAccountType.Mailbox)
		{
			tabsList.Add(new()
			{
				Text = LocalizationHelper.Localize(UserTabType.Mailboxes),
				Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_MailboxSettings, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
				Key = UserTabType.Mailboxes.ToString(),
				IsFloatRight = true
			});
		}
	}

	private static void AddMicrosoft365Tab(int packageId, int orgItemId, int accountId, ICollection<TabItemUi> tabsList)
	{
		tabsList.Add(new()
		{
			Text = LocalizationHelper.Localize(UserTabType.O365),
			Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_UserO365, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
			Key = UserTabType.O365.ToString()
		});
	}

	private static void AddEntraRolesTab(int packageId, int orgItemId, int accountId, ICollection<TabItemUi> tabsList, bool azurePremiumP2LicenseExists)
	{
		// With no Premium P2 license the plain Entra Roles tab is added. With one, the PIM tab is
		// added instead, with its assignment type set to the integer value of Eligible in
		// invariant culture.
		tabsList.Add(!azurePremiumP2LicenseExists
			? new()
			{
				Text = LocalizationHelper.Localize(UserTabType.EntraRoles),
				Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_EntraRoles, orgItemId: orgItemId, packageId: packageId, queryParams: new() { { QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) } }),
				Key = UserTabType.EntraRoles.ToString()
			}
			: new()
			{
				Text = LocalizationHelper.Localize(UserTabType.EntraRolesPim),
				Url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_EntraRolesPim, orgItemId: orgItemId, packageId: packageId,
					queryParams: new()
					{
						{ QueryParam.SpaceExchangeServer_All_AccountId, accountId.ToString(CultureInfo.InvariantCulture) },
						{ QueryParam.EntraRolesPim_AssignType, ((int)TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim.RoleAssignmentType.Eligible).ToString(CultureInfo.InvariantCulture) }
					}),
				Key = UserTabType.EntraRolesPim.ToString(),
			});
	}

	/// <summary>
	/// Awaits an optional tab's data and returns the fallback when loading fails, so that a single failed
	/// lookup does not fail the whole tab menu.
	/// </summary>
	private async Task<T> GetOptionalTabData<T>(Func<Task<T>> load, T fallback, int orgItemId, string source)
	{
		try
		{
			// Because load is invoked inside the try, the catch below handles both a synchronous
			// throw from the delegate and a faulted task.
			return await load();
		}
		catch (Exception ex) when (ex is not OperationCanceledException)
		{
			// Cancellation is excluded from the catch and propagates. Every other failure is
			// logged with its source label, and the caller receives the fallback value.
			_logger.LogWarning(ex, "Unable to load {Source} for user tabs in organization {OrgItemId}", source, orgItemId);

			return fallback;
		}
	}

	private async Task<string> GetMailboxTypeOrNullAsync(int orgItemId, string userPrincipalName)
	{
		try
		{
			// A BusinessErrorException that the shared check recognizes as a missing mailbox is
			// converted to null. Any other exception reaches GetOptionalTabData, which also falls
			// back to null.
			return await _proxies.ExchangeOnline.GetMailboxTypeIfExistsAsync(orgItemId, userPrincipalName);
		}
		catch (BusinessErrorException e) when (ExchangeOnlineSharedController.CheckErrorMessageForMailboxExists(e))
		{
			// The user has no online mailbox at all; this is not an error condition.
			return null;
		}
	}

	private async Task<bool> GetOneDriveHasStorageAsync(int orgItemId, string userPrincipalName)
	{
		// If this lookup fails, or returns null so that the property access below throws,
		// GetOptionalTabData catches the exception and the result is false.
		var oneDriveInfo = await _proxies.MicrosoftOnline.GetOneDriveInfoAsync(orgItemId, userPrincipalName);

		// A storage quota of zero or less means no OneDrive tab. For example, 0 MB gives false and
		// 1024 MB gives true.
		return oneDriveInfo.StorageQuotaMB > 0;
	}

	/// <summary>
	/// The app permissions in Microsoft 365 are read-only and user management is not allowed.
	/// </summary>
	private static bool IsPureReadOnly(OrganizationO365Settings o365Settings) =>
		o365Settings.AppPermissionsReadOnly && !o365Settings.AppPermissionsAllowUserManagement;
}
