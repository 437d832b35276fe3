/*
 * Builds the Account section of the control panel menu for a viewing user and a selected user,
 * optionally scoped to a package. GetMenuItems runs a fixed sequence of role, policy, ecommerce
 * and package-context checks. For each check that passes, it hands a control key to the base
 * class's AddMenuItemIfAllowed along with the shared result list, and helper methods cover the
 * space, peer and reseller-visibility cases. Build wraps a non-empty list in one Account MenuItem
 * and returns null otherwise.
 */
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using ControlShare = TalleRex.Core.WebPortal.Shared;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
#pragma warning disable IDE0060

namespace TalleRex.Core.WebPortal.Server.Services.Menu;


public class AccountMenuBuilder : MenuBuilderBase, IScopedService
{
	/// <summary>
	/// Supplies the package contexts whose groups and quotas gate the email security, bot and
	/// domain items.
	/// </summary>
	private readonly PackageContextService _packageContextService;

	public AccountMenuBuilder(
		IStringLocalizer<AccountMenuBuilder> loc,
		PeerRoleService peerRoleService,
		IHttpContextAccessor httpContextAccessors,
		IProxyProvider proxyProvider,
		PackageContextService packageContextService
	) : base(loc, peerRoleService, httpContextAccessors, proxyProvider)
	{
		_packageContextService = packageContextService;
	}

	/// <summary>
	/// Every candidate item is passed with selectedUser.UserId. Only some also pass packageId
	/// (scheduled tasks, email security routes, domains and the space items), while the rest pass
	/// null or omit it. The checks run top to bottom, so any items added to result keep this order.
	/// </summary>
	private async Task<List<MenuItem>> GetMenuItems(UserInfo currentUser, ITinyUser selectedUser, int? packageId, int? orgId)
	{
		var result = new List<MenuItem>();

		if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller,User") && UserInfoHelper.HasRole(selectedUser, "Administrator,Reseller,User"))
		{
			await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.Home_Index, selectedUser.UserId);
		}

		// Offered when both users pass the role check and either the viewer lacks the
		// Administrator or Reseller role or is looking at another account. The two ecommerce
		// lookups for the selected user come last, so && short-circuiting skips those remote calls
		// whenever a role test fails.
		if (
			UserInfoHelper.HasRole(currentUser, "Administrator,Reseller,User")
			&& UserInfoHelper.HasRole(selectedUser, "Administrator,Reseller,User")
			&& (
				!UserInfoHelper.HasRole(currentUser, "Administrator,Reseller")
				|| currentUser.Id != selectedUser.UserId
			)
			&& await ProxyProvider.Ecommerce.ECommerceEnabledAsync(selectedUser.UserId)
			&& await ProxyProvider.Ecommerce.AllowUpdateCustomerProfileAsync(selectedUser.UserId)
		)
		{
			await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.Ecommerce_Subscriptions, selectedUser.UserId, null, null, HomeIconType.Account);
		}

		if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller") && UserInfoHelper.HasRole(selectedUser, "Administrator,Reseller"))
		{
			await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.UserCustomers_Index, selectedUser.UserId, null, null, HomeIconType.Account);
		}

		if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller,User") && UserInfoHelper.HasRole(selectedUser, "Administrator,Reseller,User"))
		{
			await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.UserSpaces_Index, selectedUser.UserId, null, null, HomeIconType.Account);
		}

		// These helpers try the space statistics and space add-on items, and only do so for a
		// positive packageId.
		await AddSpaceStatisticsMenuItem(currentUser, selectedUser, packageId, result);
		await AddSpaceAddonsMenuItem(currentUser, selectedUser, packageId, result);

		// An Administrator viewer qualifies directly. A Reseller viewer needs the
		// hosting-plans-hidden flag to be off, and that remote lookup only runs when the viewer is
		// not an Administrator. The selected user must pass the Administrator,Reseller check.
		if ((UserInfoHelper.HasRole(currentUser, "Administrator") || (UserInfoHelper.HasRole(currentUser, "Reseller") && await CanResellersViewHostingPlans())) && UserInfoHelper.HasRole(selectedUser, "Administrator,Reseller"))
		{
			await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.HostingPlans_Index, selectedUser.UserId, null, null, HomeIconType.Account);
		}
		if ((UserInfoHelper.HasRole(currentUser, "Administrator") || (UserInfoHelper.HasRole(currentUser, "Reseller") && await CanResellersViewHostingAddOns())) && UserInfoHelper.HasRole(selectedUser, "Administrator,Reseller"))
		{
			await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.HostingAddons_Index, selectedUser.UserId, null, null, HomeIconType.Account);
		}

		await AddPeersMenuItems(currentUser, selectedUser, result);

		// The SelfCreatedUsersEnabled policy is checked against the viewer's id, not the selected
		// user's, with false as the final argument.
		if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller,User")
			&& UserInfoHelper.HasRole(selectedUser, "Administrator,Reseller")
			&& await CheckRequiredPolicyCached(currentUser.UserId, "TalleRexPolicy", "SelfCreatedUsersEnabled", false))
		{
			await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.UsersInvitations_Index, selectedUser.UserId, null, null, HomeIconType.Account);
		}

		// Notification groups and scheduled tasks get no role or package test here; scheduled
		// tasks also carry packageId, which may be null.
		await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.NotificationGroups_Index, selectedUser.UserId, null, null, HomeIconType.Account);
		await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.ScheduledTasks_Index, selectedUser.UserId, packageId, null, HomeIconType.Account);

		if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller,User") && UserInfoHelper.HasRole(selectedUser, "Administrator,Reseller,User"))
		{
			await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.UserTasks_Index, selectedUser.UserId, null, null, HomeIconType.Account);
		}

		// Requires a package id. The item appears only if the package context has the
		// EmailSecurity group and at least one of the inbound or outbound customer route quotas
		// passes CheckQuota.
		if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller,User") && UserInfoHelper.HasRole(selectedUser, "Reseller,User") && packageId.HasValue)
		{
			var packageCtx = await _packageContextService.GetCachedPackageContext(packageId.Value, true);
			var quotasAllowed = packageCtx.CheckQuota("EmailSecurity.InboundCustomerRoutesAllowed") || packageCtx.CheckQuota("EmailSecurity.OutboundCustomerRoutesAllowed");

			if (packageCtx.HasGroup("EmailSecurity") && quotasAllowed)
			{
				await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.CustomerEmailSecurityRoutes_Index, selectedUser.UserId, packageId, null, HomeIconType.Account);
			}
		}

		if (UserInfoHelper.HasRole(currentUser, "Administrator,Reseller,User") && UserInfoHelper.HasRole(selectedUser, "Administrator,Reseller,User"))
		{
			await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.AuditLog_Index, selectedUser.UserId, null, null, HomeIconType.Account);

			// The archive item sits inside the audit log condition, so it is never tried unless
			// the same role test passes; its policy is checked for the viewer with true as the
			// final argument.
			if (await CheckRequiredPolicyCached(currentUser.UserId, UserSettings.TalleRex_POLICY, UserSettings.TALLEREX_POLICY_SHOW_AUDIT_LOG_ARCHIVE_PAGE, true))
			{
				await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.AuditLogArchive_Index, selectedUser.UserId, null, null, HomeIconType.Account);
			}
		}

		if (!UserInfoHelper.IsAdminOrReseller(selectedUser) && packageId.HasValue)
		{
			// Both the bot policy and the package context are fetched before the combined test, so
			// both calls run whenever this branch is entered. The bot item itself is added without
			// packageId.
			var isBotPolicyEnabled = await CheckRequiredPolicyCached(currentUser.UserId, UserSettings.BOT_POLICY, UserSettings.BOT_POLICY_ENABLED, false);
			var packageCtx = await _packageContextService.GetCachedPackageContext(packageId.Value, true);
			var quotaExist = packageCtx.HasQuota("Bot.*");

			if (isBotPolicyEnabled && quotaExist)
			{
				await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.Telrivan_Index, selectedUser.UserId, null, null, HomeIconType.Account);
			}
		}

		// The bot branch above excludes administrators and resellers through IsAdminOrReseller,
		// but this one excludes only Administrator, so a reseller whose package has the OS group
		// still gets the domains item.
		if (selectedUser.Role != UserRole.Administrator && packageId.HasValue)
		{
			var packageCtx = await _packageContextService.GetCachedPackageContext(packageId.Value, true);
			if (packageCtx.HasGroup("OS"))
			{
				await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.SpaceDomains_Index, selectedUser.UserId, packageId, null, HomeIconType.Account);
			}
		}

		return result;
	}

	/// <summary>
	/// Inverts the reseller-hiding flag fetched from the users proxy, repeating the lookup on every
	/// call; the two sibling methods below work the same way for add-ons and peer roles.
	/// </summary>
	private async Task<bool> CanResellersViewHostingPlans()
	{
		var areHidden = await ProxyProvider.Users.IsHostingPlansHiddenForResellersAsync();
		return !areHidden;
	}

	private async Task<bool> CanResellersViewHostingAddOns()
	{
		var areHidden = await ProxyProvider.Users.IsHostingAddOnsHiddenForResellersAsync();
		return !areHidden;
	}

	private async Task<bool> CanResellersViewPeerRoles()
	{
		var areHidden = await ProxyProvider.Users.IsPeerRolesHiddenForResellersAsync();
		return !areHidden;
	}

	private async Task AddSpaceAddonsMenuItem(UserInfo currentUser, ITinyUser selectedUser, int? packageId, List<MenuItem> result)
	{
		// packageId > 0 rejects zero and negative ids as well as null. Unlike space statistics,
		// the selected user must pass the Reseller,User check, so the Administrator role alone
		// gets no add-ons item.
		if (packageId.HasValue &&
			packageId > 0 &&
			UserInfoHelper.HasRole(currentUser, "Administrator,Reseller,User") &&
			UserInfoHelper.HasRole(selectedUser, "Reseller,User"))
		{
			await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.SpaceAddons_Index, selectedUser.UserId, packageId, null, HomeIconType.Account);
		}
	}

	private async Task AddSpaceStatisticsMenuItem(UserInfo currentUser, ITinyUser selectedUser, int? packageId, List<MenuItem> result)
	{
		if (packageId.HasValue
		&& packageId > 0
		&& UserInfoHelper.HasRole(currentUser, "Administrator,Reseller,User")
		&& UserInfoHelper.HasRole(selectedUser, "Administrator,Reseller,User"))
		{
			await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.SpaceHome_Index, selectedUser.UserId, packageId, null, HomeIconType.Account);
		}
	}

	private async Task AddPeersMenuItems(UserInfo currentUser, ITinyUser selectedUser, List<MenuItem> result)
	{
		// The first and last peer items are always tried, switching to the admin variant of each
		// control when IsAdminOrReseller holds for the selected user.
		await AddMenuItemIfAllowed(result, currentUser,
			UserInfoHelper.IsAdminOrReseller(selectedUser) ? ControlShare.Consts.Control.UserPeers_Admin_Index : ControlShare.Consts.Control.UserPeers_Index,
			selectedUser.UserId, null, null, HomeIconType.Account);

		// Viewers passing the Administrator,User check see peer roles directly; a Reseller viewer
		// needs peer roles not hidden for resellers.
		if ((UserInfoHelper.HasRole(currentUser, "Administrator,User") ||
			(UserInfoHelper.HasRole(currentUser, "Reseller") && await CanResellersViewPeerRoles())) &&
			UserInfoHelper.HasRole(selectedUser, "Administrator,Reseller,User"))
		{
			await AddMenuItemIfAllowed(result, currentUser, ControlShare.Consts.Control.PeerRoles_Index,
				selectedUser.UserId, null, null, HomeIconType.Account);
		}

		await AddMenuItemIfAllowed(result, currentUser, UserInfoHelper.IsAdminOrReseller(selectedUser)
			? ControlShare.Consts.Control.PeersInvitations_Admin_Index
			: ControlShare.Consts.Control.PeersInvitations_Index,
			selectedUser.UserId, null, null, HomeIconType.Account);
	}

	/// <summary>
	/// Callers must handle null, because an empty item list yields no Account menu rather than an
	/// empty group. A non-empty group gets the localized Account title and the control panel home
	/// icon, while its child items carry the Account home icon.
	/// </summary>
	public async Task<MenuItem> Build(UserInfo currentUser, ITinyUser selectedUser, int? packageId, int? orgId)
	{
		var items = await GetMenuItems(currentUser, selectedUser, packageId, orgId);
		if (items.Count > 0)
		{
			return new MenuItem
			{
				Key = MenuItemKey.Account,
				Title = Loc["Account"],
				Icon = IconUi.AccountBalanceWalletFilled,
				Items = items,
				HomeIcon = HomeIconType.ControlPanel
			};
		}
		return null;
	}
}
