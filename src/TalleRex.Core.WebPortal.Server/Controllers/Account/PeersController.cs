/*
 * Serves the account-area HTTP API for peers. It covers listing, reading, creating, editing,
 * deleting, inviting and password handling for peers, plus the PAM and PIM identities tied to
 * them. Actions call the backend through the proxies exposed by the base controller, and many
 * first call CheckUserRolePeers, so the signed-in user must hold the requested access on peer
 * roles or peer permissions. Per-peer flags and the rate type live as separate user-settings
 * records keyed by name; UpdateUserSettings writes them and GetPeerById reads them back key by
 * key. PAM and PIM names are gathered by private loaders that swallow failures and return whatever
 * they collected, and invitations and reset notifications carry a link built from the request's
 * public base URL.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using TalleRex.Base;
using TalleRex.Base.Access;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim;
using TalleRex.Core.WebPortal.Dto.Passwords;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.SkillsetDefinitions;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Account
{
	/// <summary>
	/// Every action requires an authenticated caller, and the [controller] token makes routes of
	/// the form api/Account/Peers/{action}.
	/// </summary>
	[Authorize]
	[ApiController]
	[Route("api/Account/[controller]/[action]")]
	public class PeersController :
		ControllerBaseExt,
		IPeersController
	{
		/// <summary>
		/// Resolves the signed-in user's peer permissions for CheckUserRolePeers and GetPamGroup.
		/// </summary>
		readonly PeerRoleService _peerRoleService;
		/// <summary>
		/// Source of the user-facing error and status texts, looked up by key.
		/// </summary>
		readonly IStringLocalizer<PeersController> _loc;
		/// <summary>
		/// Normalizes an SMS number with its country code before it is sent to a peer or saved for
		/// one.
		/// </summary>
		readonly PhoneNumberFormattingHelper _phoneNumberFormattingHelper;

		/// <summary>
		/// The base controller receives the proxies and the authorized-user provider and exposes
		/// them as Proxies and AuthorizedUser.
		/// </summary>
		public PeersController(
			IProxyProvider proxies,
			IStringLocalizer<PeersController> loc,
			PeerRoleService peerRoleService,
			AuthorizedUserProvider authorizedUser,
			PhoneNumberFormattingHelper phoneNumberFormattingHelper) : base(proxies, authorizedUser)
		{
			this._peerRoleService = peerRoleService;
			this._phoneNumberFormattingHelper = phoneNumberFormattingHelper;
			_loc = loc;
		}

		/// <summary>
		/// Logged in peer and his peers
		/// </summary>
		[HttpPost]
		public async Task<PeerRow[]> GetPeersAll(int? userId, bool addServerAdmin = false)
		{
			// With no userId the effective signed-in user is used; if there is no such user, the
			// call fails as unauthorized rather than listing anyone's peers.
			if (userId is null)
			{
				var userCurren = await AuthorizedUser.GetEffectiveUserOrNull();

				if (userCurren is null)
				{
					throw new UnauthorizedAccessException();
				}
				else
				{
					userId = userCurren.UserId;
				}
			}
			var peersInfo = (await Proxies.Users.GetUserPeersAsync(userId!.Value))
				.ToList();
			// Only entries flagged as peers are kept from the backend's list.
			peersInfo = peersInfo
				.Where(peer => peer.IsPeer)
				.ToList();

			if (addServerAdmin)
			{
				// When requested, the user with id 1 is put at the head of the list if it exists;
				// this entry is not filtered by IsPeer.
				var serverAdmin = await Proxies.Users.GetUserByIdAsync(1);
				if (serverAdmin is not null)
				{
					peersInfo.Insert(0, serverAdmin);
				}
			}

			// Both id sets are fetched once and then checked per row to set the two link flags;
			// rows absent from a set keep whatever the mapper set.
			var peersIds = await Proxies.Users.GetPeerOrgUserIdsAsync(userId!.Value);
			var externalLoginUserIds = await Proxies.Users.GetExternalLoginUserIdsAsync(userId!.Value);

			var peers = peersInfo
				.Select(peer =>
				{
					var p = WebMapper.ToPeerRow(peer);
					if (peersIds.Contains(p.UserId))
					{
						p.IsOrgUserLinked = true;
					}
					if (externalLoginUserIds.Contains(p.UserId))
					{
						p.IsExternalAccountLinked = true;
					}
					// The list leaves the PAM/PIM text empty; GetPeerPamPimPermissions produces it
					// for one peer at a time.
					p.PamPimPermissions = string.Empty;
					return p;
				})
				.ToList();

			return peers.ToArray();
		}

		[HttpPost]
		public async Task<UserPeerEditModel> GetPeerById(int peerId)
		{
			// A missing peer ends the request with the localized not-found message.
			var peer = await Proxies.Users.GetUserPeerByIdAsync(peerId)
				?? throw new ApiException(_loc["PeerNotFound"]);
			var model = WebMapper.ToUserPeerEditModel(peer);

			// Each flag lives in its own settings record named by its key, and each record below
			// is read back with the same key it was fetched by; a record with no SettingsArray
			// counts as false.
			var showOnEmployeeSLAReport = await Proxies.Users.GetUserSettingsAsync(peer.UserId, UserSettings.PASSWORD_NEVER_EXPIRES);
			var showOnEmployeeCheckInReport = await Proxies.Users.GetUserSettingsAsync(peer.UserId, UserSettings.SHOW_ON_EMPLOYEE_SLA_REPORT);
			var showOnServiceWatch = await Proxies.Users.GetUserSettingsAsync(peer.UserId, UserSettings.SHOW_ON_EMPLOYEE_CHECK_IN_REPORT);
			var excludeFromManagerNotificationForMissedCheckIn = await Proxies.Users.GetUserSettingsAsync(peer.UserId, UserSettings.SHOW_ON_SERVICE_WATCH);
			var includeInSkillsetSelfAssessment = await Proxies.Users.GetUserSettingsAsync(peer.UserId, UserSettings.EXCLUDE_FROM_MANAGER_NOTIFICATION_FOR_MISSED_CHECK_IN);
			var calculateCheckInUtilizationRate = await Proxies.Users.GetUserSettingsAsync(peer.UserId, UserSettings.INCLUDE_IN_SKILLSET_SELF_ASSESSMENT);
			var rateType = await Proxies.Users.GetUserSettingsAsync(peer.UserId, UserSettings.CALCULATE_CHECK_IN_UTILIZATION_RATE);
			var rateTypeSetting = await Proxies.Users.GetUserSettingsAsync(peer.UserId, UserSettings.RATE_TYPE);

			model.PasswordNeverExpires = showOnEmployeeSLAReport?.SettingsArray != null && showOnEmployeeSLAReport.GetBool(UserSettings.PASSWORD_NEVER_EXPIRES);
			model.ShowOnEmployeeSLAReport = showOnEmployeeCheckInReport?.SettingsArray != null && showOnEmployeeCheckInReport.GetBool(UserSettings.SHOW_ON_EMPLOYEE_SLA_REPORT);
			model.ShowOnEmployeeCheckInReport = showOnServiceWatch?.SettingsArray != null && showOnServiceWatch.GetBool(UserSettings.SHOW_ON_EMPLOYEE_CHECK_IN_REPORT);
			model.ShowOnServiceWatch = excludeFromManagerNotificationForMissedCheckIn?.SettingsArray != null && excludeFromManagerNotificationForMissedCheckIn.GetBool(UserSettings.SHOW_ON_SERVICE_WATCH);
			model.ExcludeFromManagerNotificationForMissedCheckIn = includeInSkillsetSelfAssessment?.SettingsArray != null && includeInSkillsetSelfAssessment.GetBool(UserSettings.EXCLUDE_FROM_MANAGER_NOTIFICATION_FOR_MISSED_CHECK_IN);
			model.IncludeInSkillsetSelfAssessment = calculateCheckInUtilizationRate?.SettingsArray != null && calculateCheckInUtilizationRate.GetBool(UserSettings.INCLUDE_IN_SKILLSET_SELF_ASSESSMENT);
			model.CalculateCheckInUtilizationRate = rateType?.SettingsArray != null && rateType.GetBool(UserSettings.CALCULATE_CHECK_IN_UTILIZATION_RATE);

			// Rate type falls back to Hourly when the record or its value is missing, or when the
			// stored text names no RateTypeUi member; UpdateUserSettings stores the enum name,
			// which parses back here.
			var rateTypeString = rateTypeSetting?.SettingsArray == null ? "Hourly" : rateTypeSetting[UserSettings.RATE_TYPE] ?? "Hourly";
			model.RateType = Enum.TryParse<RateTypeUi>(rateTypeString, out var rateTypeResult) ? rateTypeResult : RateTypeUi.Hourly;

			var expiresDate = await Proxies.Users.GetPeerExpirationPasswordDateAsync(peerId);
			var pamIdentites = await Proxies.Users.GetUserPAMShadowGroupAsync(peerId);
			var pimIdentites = await Proxies.Users.GetUserPimEligibleRolesAsync(peerId);
			var pimGroupsIdentities = await Proxies.Users.GetUserPimEligibleGroupsAsync(peerId);

			// One flat id list mixes PAM shadow-group ids as text, then PIM role ids, then PIM
			// group ids; a missing PIM id becomes an empty string.
			model.PamAndPimIdentitiesIds = pamIdentites
				.Select(res => $"{res.ServicePAMShadowGroupId}")
				.ToList();
			model.PamAndPimIdentitiesIds.AddRange(pimIdentites.Select(r => r.PimEntraRoleId ?? string.Empty));
			model.PamAndPimIdentitiesIds.AddRange(pimGroupsIdentities.Select(r => r.PimEntraGroupId ?? string.Empty));


			// Expiry text works as follows. No date, or a date in DateTime.MinValue's year, gives
			// the never-changed message. DateTime.MaxValue overrides with the never-expires
			// message below. Any other date is shown with its default ToString formatting.
			if (expiresDate is null || (expiresDate is not null && expiresDate.Value.Year == DateTime.MinValue.Year))
			{
				model.ExpiresDate = _loc["NeverChengedPasssword"];
			}

			// The linked organization account, if any, is exposed as ExchangeAccount; with none
			// the property is null.
			var peerExcahngeAccount = await Proxies.Users.GetLinkedOrgUserByPeerIdAsync(peerId);

			if (expiresDate == DateTime.MaxValue && expiresDate is not null)
			{
				model.ExpiresDate = _loc["NeverExpirePassword"];
			}
			else if (expiresDate is not null && expiresDate.Value.Year != DateTime.MinValue.Year)
			{
				model.ExpiresDate = expiresDate.ToString();
			}
			model.ExchangeAccount = peerExcahngeAccount == null ? null : new ExchangeAccountUi
			{
				AccountId = peerExcahngeAccount.AccountId,
				UserPrincipalName = peerExcahngeAccount.UserPrincipalName,
				OrgItemId = peerExcahngeAccount.ItemId
			};

			return model;
		}

		[HttpPost]
		public async Task<int> AddPeer(UserPeerCreationModel userPeer)
		{
			// Creating needs read, write and create access together.
			await CheckUserRolePeers(RoleAccessTypeUi.Read | RoleAccessTypeUi.Write | RoleAccessTypeUi.Create);

			var peerInfo = WebMapper.ToUserInfo(userPeer);
			// The returned int is either an error code recognized by ApiExceptionHelper or the new
			// peer id.
			var addedPeerId = await Proxies.Users.AddPeerAsync(peerInfo.OwnerId, peerInfo, false, userPeer.Password);

			if (ApiExceptionHelper.IsError(addedPeerId))
			{
				throw ApiExceptionHelper.CreateApiException(addedPeerId);
			}
			else if (addedPeerId > 0)
			{
				// After a successful create, the same mapped info is sent again as an update under
				// the new id whenever the two-factor provider's text form is non-empty.
				if (!string.IsNullOrEmpty(userPeer.TwoFactorProvider.ToString()))
				{
					peerInfo.UserId = addedPeerId;
					await Proxies.Users.UpdateUserAsyncAsync(peerInfo, false);
				}
			}

			// Only PasswordNeverExpires comes from the creation model; the other settings are
			// written from the fresh edit model's default property values, and UpdateUserSettings
			// skips an id of 0.
			await UpdateUserSettings(addedPeerId, new UserPeerEditModel
			{
				PasswordNeverExpires = userPeer.PasswordNeverExpires
			});

			// An invitation, when asked for, goes out after the settings are stored.
			if (userPeer.SendIntitation)
				await InvitePeer(addedPeerId);

			return addedPeerId;
		}

		[HttpPost]
		public async Task<int> EditPeer(int peerId, UserPeerEditModel userPeer)
		{
			await CheckUserRolePeers(RoleAccessTypeUi.Read | RoleAccessTypeUi.Write);

			// Activating a peer whose owner exists but is not active is refused; an owner that
			// cannot be found does not block activation.
			if (userPeer.StatusId == UserStatusUi.Active && userPeer.OwnerId > 0)
			{
				var owner = await Proxies.Users.GetUserByIdAsync(userPeer.OwnerId);

				if (owner is not null && owner.Status != UserStatus.Active)
				{
					throw new InvalidOperationException(
						$"Cannot activate peer because its owner '{owner.Username}' is {owner.Status}. " +
						"Activate the owner account first.");
				}
			}

			var peerInfo = WebMapper.ToUserInfo(userPeer);
			peerInfo.UserId = peerId;

			// An error code becomes an API exception before any settings are written, so a failed
			// update leaves the settings untouched.
			var result = await Proxies.Users.UpdateUserPeerTaskAsync(null, peerInfo, true);

			if (ApiExceptionHelper.IsError(result))
			{
				throw ApiExceptionHelper.CreateApiException(result);
			}

			// All eight settings are rewritten from the edit model, not only the changed ones.
			await UpdateUserSettings(peerId, userPeer);

			return result;
		}

		[HttpPost]
		public async Task<bool> RunDeletePeerBackgroundTask(int peerId)
		{
			// Deletion needs all four access flags; the two empty arrays pass no extra ids.
			await CheckUserRolePeers(RoleAccessTypeUi.Read | RoleAccessTypeUi.Write | RoleAccessTypeUi.Create | RoleAccessTypeUi.Delete);
			var result = await Proxies.Users.DeleteUserAsync(peerId, Array.Empty<int>(), Array.Empty<int>());
			if (ApiExceptionHelper.IsError(result))
			{
				throw ApiExceptionHelper.CreateApiException(result);
			}

			return true;
		}

		[HttpPost]
		public async Task<int> ChangePassword(int peerId, string newUserPassword)
		{
			await CheckUserRolePeers(RoleAccessTypeUi.Read | RoleAccessTypeUi.Write);

			// The result is a code: error codes become an API exception, and any other value is
			// returned as is.
			var result = await Proxies.Users.ChangeUserPasswordAsync(peerId, newUserPassword);

			if (ApiExceptionHelper.IsError(result))
			{
				throw ApiExceptionHelper.CreateApiException(result);
			}

			return result;
		}

		[HttpPost]
		public async Task ReinvitePeer(int peerId)
		{
			// Re-inviting only needs read access.
			await CheckUserRolePeers(RoleAccessTypeUi.Read);
			await InvitePeer(peerId);
		}

		public async Task<bool> IsPeerExistByUserName(string userName)
		{
			// An empty name returns false without a backend call; an unknown user or a non-peer
			// user also gives false.
			if (string.IsNullOrEmpty(userName))
				return false;

			var peer = await Proxies.Users.GetUserByUsernameAsync(userName);

			return peer?.IsPeer ?? false;
		}

		[HttpPost]
		public async Task<PimEligibleEntraGroupUi[]> GetPimEligibleGroups(int peerId)
		{
			// Non-positive ids and peers without a linked organization user give an empty array;
			// otherwise the eligible groups are fetched for the linked user's ItemId.
			if (peerId <= 0) return Array.Empty<PimEligibleEntraGroupUi>();

			var linked = await Proxies.Users.GetLinkedOrgUserByPeerIdAsync(peerId);
			if (linked != null)
			{
				var result = await Proxies.MicrosoftOnline.GetPimEligibleGroupsForOrgAsync(linked.ItemId);
				return WebMapper.ToArray(result, WebMapper.ToPimEligibleEntraGroupUi);
			}

			return Array.Empty<PimEligibleEntraGroupUi>();
		}

		[HttpPost]
		public async Task<DirectoryRoleUi[]> GetPimEligibleRoles(int peerId)
		{
			// Same gating as GetPimEligibleGroups, mapping the role templates for the linked
			// user's ItemId; LoadPimEligibleRoleNames uses this list to resolve unnamed roles.
			if (peerId <= 0) return Array.Empty<DirectoryRoleUi>();

			var linked = await Proxies.Users.GetLinkedOrgUserByPeerIdAsync(peerId);
			if (linked != null)
			{
				var result = await Proxies.MicrosoftOnline.GetDirectoryRoleTemplatesAsync(linked.ItemId);
				return WebMapper.ToArray(result, WebMapper.ToEntraRolesPimDirectoryRoleUi);
			}

			return Array.Empty<DirectoryRoleUi>();
		}

		[HttpPost]
		public async Task<bool> IsPeerHasPimIdentity(int peerId)
		{
			// Returns true only when a linked organization user exists and the premium P2 license
			// check for its ItemId returns true.
			if (peerId <= 0) return false;

			var linked = await Proxies.Users.GetLinkedOrgUserByPeerIdAsync(peerId);

			if (linked == null)
				return false;

			var result = await Proxies.MicrosoftOnline.CheckAzurePremiumP2LicenseAsync(linked.ItemId);
			return result;
		}

		[HttpPost]
		public async Task<PamService> GetPamGroup(string domainName)
		{
			var user = await AuthorizedUser.GetUser();
			// Checks only the peer-roles permission for read instead of going through
			// CheckUserRolePeers, so peer-permissions access alone does not suffice here.
			var access = await _peerRoleService.GetPermAccess(user ?? throw new UnauthorizedAccessException(), PeerPerm.PeerRoles);
			if (!access.HasFlag(RoleAccessTypeUi.Read))
				throw new ForbiddenAccessException(PeerPerm.PeerRoles);

			// Looks up the PAM service by domain and maps it together with its shadow groups.
			var service = await Proxies.Servers.FindHostedOrgPAMServiceWithGroupsAsync(domainName);
			var shadowGroups = WebMapper.ToPamService(service);
			return shadowGroups;
		}

		[HttpPost]
		public async Task<string> GetPeerPamPimPermissions(int peerId)
		{
			await CheckUserRolePeers(RoleAccessTypeUi.Read);

			var peer = await Proxies.Users.GetUserByIdAsync(peerId);
			// An unknown peer yields an empty string, not an error.
			if (peer == null)
				return string.Empty;
			var permissionsList = new List<string>();

			// The loaders swallow their own failures, and this outer catch also covers the
			// linked-user lookup, so any failure still returns the names collected so far, such as
			// "Ops, Global Reader" with the PIM groups missing.
			try
			{
				// Загружаємо PAM groups (ShadowGroups)
				var pamGroups = await LoadPamShadowGroupNames(peerId, peer.PAMIdentity);
				permissionsList.AddRange(pamGroups);

				// Проверяем, является ли пир организационным пользователем
				var linkedUser = await Proxies.Users.GetLinkedOrgUserByPeerIdAsync(peerId);
				if (linkedUser != null)
				{
					// Загружаем PIM roles
					var pimRoles = await LoadPimEligibleRoleNames(peerId);
					permissionsList.AddRange(pimRoles);

					// Загружаем PIM groups
					var pimGroups = await LoadPimEligibleGroupNames(peerId);
					permissionsList.AddRange(pimGroups);
				}
			}
			catch
			{
				// Игнорируем ошибки при загрузке данных
			}

			return string.Join(", ", permissionsList);
		}

		/// <summary>
		/// Загружает названия PAM групп, в которых состоит пир
		/// </summary>
		/// <param name="peerId">Идентификатор пира</param>
		/// <param name="pamIdentity">PAM-идентичность пира, из которой берётся домен PAM сервиса</param>
		/// <returns>Названия PAM групп, в которых состоит пир</returns>
		private async Task<List<string>> LoadPamShadowGroupNames(int peerId, string pamIdentity)
		{
			// The result stays empty when the peer has no shadow groups, no PAM identity, no
			// resolvable domain, or when the service has no groups.
			var result = new List<string>();
			try
			{
				// Получаем ShadowGroups для пира
				var userShadowGroups = await Proxies.Users.GetUserPAMShadowGroupAsync(peerId);
				if (userShadowGroups.Any() == false || string.IsNullOrEmpty(pamIdentity))
				{
					return result;
				}

				//получаем домен PAM Сервиса
				string domainPam = pamIdentity.Split('@').LastOrDefault() ?? "";
				// The domain is the text after the last '@', so name@domain gives domain; an
				// identity without '@' is used whole as the domain.
				if (string.IsNullOrEmpty(domainPam))
				{
					return result;
				}

				// Получаем HostedOrgPAMService со всеми ShadowGroups
				PAMServiceModel? orgService = await Proxies.Servers.FindHostedOrgPAMServiceWithGroupsAsync(domainPam);

				if (orgService?.ShadowGroups == null || !orgService.ShadowGroups.Any())
					return result;

				// Собираем ID групп, в которых состоит пир
				var userGroupIds = userShadowGroups.Select(sg => sg.ServicePAMShadowGroupId).ToHashSet();
				result = orgService.ShadowGroups
					.Where(g => userGroupIds.Contains(g.Id) && !string.IsNullOrEmpty(g.DisplayName))
					.Select(g => g.DisplayName!)
					.ToList();
			}
			catch
			{
				// Игнорируем ошибки при загрузке групп
			}
			return result;
		}

		/// <summary>
		/// Загружает названия PIM ролей, на которые у пира есть разрешение
		/// </summary>
		/// <param name="peerId">Идентификатор пира</param>
		/// <returns>Названия PIM ролей, на которые у пира есть разрешение</returns>
		private async Task<List<string>> LoadPimEligibleRoleNames(int peerId)
		{
			// Stored role names come first. Roles that only have an id are then looked up by
			// template id, case-insensitively, in the live list from GetPimEligibleRoles, and ids
			// not found there are dropped. For example, role A stored as Reader plus role B with
			// only an id mapping to Writer gives Reader, Writer.
			var result = new List<string>();
			try
			{
				var pimEligibleRoles = await Proxies.Users.GetUserPimEligibleRolesAsync(peerId);
				if (!pimEligibleRoles.Any())
					return result;

				// Сначала пытаемся использовать имена из базы данных
				result = pimEligibleRoles
					.Where(r => !string.IsNullOrEmpty(r.PimEntraRoleName))
					.Select(r => r.PimEntraRoleName!)
					.ToList();

				// Если имена не были сохранены в БД, пытаемся получить их из загружаемого списка
				var rolesWithoutNames = pimEligibleRoles
					.Where(r => string.IsNullOrEmpty(r.PimEntraRoleName) && !string.IsNullOrEmpty(r.PimEntraRoleId))
					.ToList();

				if (rolesWithoutNames.Any())
				{
					var availablePimRoles = await GetPimEligibleRoles(peerId);
					if (availablePimRoles.Any())
					{
						// Two templates whose ids differ only by case make ToDictionary throw; the
						// catch then returns only the stored names already assigned to result.
						var rolesDict = availablePimRoles
							.Where(r => !string.IsNullOrEmpty(r.RoleTemplateId) && !string.IsNullOrEmpty(r.DisplayName))
							.ToDictionary(
								r => r.RoleTemplateId!,
								r => r.DisplayName!,
								StringComparer.OrdinalIgnoreCase);

						var fromDict = rolesWithoutNames
							.Select(r => rolesDict.TryGetValue(r.PimEntraRoleId!, out var name) ? name : null)
							.Where(name => !string.IsNullOrEmpty(name))
							.Cast<string>()
							.ToList();
						result.AddRange(fromDict);
					}
				}
			}
			catch
			{
				// Игнорируем ошибки при загрузке ролей
			}
			return result;
		}
		
		/// <summary>
		/// Загружает названия PIM групп, на которые у пира есть разрешение
		/// </summary>
		/// <param name="peerId">Идентификатор пира</param>
		/// <returns>Названия PIM групп, на которые у пира есть разрешение</returns>
		private async Task<List<string>> LoadPimEligibleGroupNames(int peerId)
		{
			// Same two-stage lookup as LoadPimEligibleRoleNames: unnamed groups are matched by
			// GroupId against GetPimEligibleGroups, and their GroupDisplayName is kept.
			var result = new List<string>();
			try
			{
				var pimEligibleGroups = await Proxies.Users.GetUserPimEligibleGroupsAsync(peerId);
				if (!pimEligibleGroups.Any())
					return result;

				// Сначала пытаемся использовать имена из базы данных
				result = pimEligibleGroups
					.Where(g => !string.IsNullOrEmpty(g.PimEntraGroupName))
					.Select(g => g.PimEntraGroupName!)
					.ToList();

				// Если имена не были сохранены в БД, пытаемся получить их из загружаемого списка
				var groupsWithoutNames = pimEligibleGroups
					.Where(g => string.IsNullOrEmpty(g.PimEntraGroupName) && !string.IsNullOrEmpty(g.PimEntraGroupId))
					.ToList();

				if (groupsWithoutNames.Any())
				{
					var availablePimGroups = await GetPimEligibleGroups(peerId);
					if (availablePimGroups.Any())
					{
						var groupsDict = availablePimGroups
							.Where(g => !string.IsNullOrEmpty(g.GroupId) && !string.IsNullOrEmpty(g.GroupDisplayName))
							.ToDictionary(
								g => g.GroupId!,
								g => g.GroupDisplayName!,
								StringComparer.OrdinalIgnoreCase);

						var fromDict = groupsWithoutNames
							.Select(g => groupsDict.TryGetValue(g.PimEntraGroupId!, out var name) ? name : null)
							.Where(name => !string.IsNullOrEmpty(name))
							.Cast<string>()
							.ToList();
						result.AddRange(fromDict);
					}
				}
			}
			catch
			{
				// Игнорируем ошибки при загрузке групп
			}
			return result;
		}

		[HttpPost]
		public async Task<PeerSelfAssessmentStatusUi[]> GetPeerSelfAssessmentStatuses(int userId)
		{
			await CheckUserRolePeers(RoleAccessTypeUi.Read);
			// Needs read access, then maps the self-assessment statuses stored for userId.
			var statuses = await Proxies.SkillsetDefinitions.GetPeerSelfAssessmentStatusesAsync(userId);
			return WebMapper.ToArray(statuses, WebMapper.ToPeerSelfAssessmentStatusUi);
		}

		[HttpPost]
		public async Task<PeerResetPasswordRequestModel> GetPeerResetPasswordRequestModel(int peerId)
		{
			await CheckUserRolePeers(RoleAccessTypeUi.Read | RoleAccessTypeUi.Write);

			// A missing peer raises the localized not-found message; otherwise the peer is mapped
			// into a reset request model.
			var peer = await Proxies.Users.GetUserPeerByIdAsync(peerId)
				?? throw new ApiException(_loc["PeerNotFound"]);

			return WebMapper.ToPeerResetPasswordRequestModel(peer);
		}

		[HttpPost]
		public async Task PeerResetPasswordRequest(PeerResetPasswordRequestModel model)
		{
			await CheckUserRolePeers(RoleAccessTypeUi.Read | RoleAccessTypeUi.Write);
			// Validation runs after the permission check and before any lookups or writes.
			CheckPeerResetPasswordRequestModel(model);

			var sendAsEmail = model.RequestType == UserRequestType.Email;

			// Email requests go to the given address; SMS requests go to the mobile number
			// formatted with its country code.
			var contactTo = sendAsEmail
				? model.Email!
				: await _phoneNumberFormattingHelper.FormatForStoring(model.Mobile!, model.CountryCode);

			// For SMS with SaveAsMobile, the formatted number is stored as the peer's secondary
			// phone before the notification is sent, so it stays saved even if sending fails.
			if (model.SaveAsMobile && !sendAsEmail)
			{
				await UpdatePeerSecondaryPhone(model.PeerId, contactTo);
			}

			ResultObject result = await Proxies.Users.SendPeerResetNotificationAsync(
					model.PeerId,
					model.Reason,
					contactTo,
					sendAsEmail,
					await GetPeerResetAddress());

			// A failed send surfaces its first error code as the message, or the localized generic
			// message when no codes are given.
			if (!result.IsSuccess)
			{
				var errorMessage = result.ErrorCodes != null && result.ErrorCodes.Any()
					? result.ErrorCodes[0]
					: _loc["SomethingWentWrong"];

				throw new ApiException(errorMessage);
			}
		}

		/// <summary>
		/// Reloads the peer, replaces only SecondaryPhone and writes the whole record back; a
		/// missing peer or an error code throws.
		/// </summary>
		private async Task UpdatePeerSecondaryPhone(int peerId, string mobilePhone)
		{
			var peerInfo = await Proxies.Users.GetUserPeerByIdAsync(peerId)
				?? throw new ApiException(_loc["PeerNotFound"]);

			peerInfo.SecondaryPhone = mobilePhone;

			int errorCode = await Proxies.Users.UpdateUserPeerTaskAsync(null, peerInfo, false);

			if (ApiExceptionHelper.IsError(errorCode))
			{
				throw ApiExceptionHelper.CreateApiException(errorCode);
			}
		}

		/// <summary>
		/// [NotNull] lets callers treat model as non-null after this returns. The rules are: a
		/// positive PeerId and a reason always; an email for Email requests; both a mobile number
		/// and a country code for SMS requests.
		/// </summary>
		void CheckPeerResetPasswordRequestModel([NotNull] PeerResetPasswordRequestModel? model)
		{
			if (model == null)
			{
				throw new ArgumentNullException(nameof(model), _loc["ExpectedInitializedModel"]);
			}

			if (model.PeerId <= 0 || string.IsNullOrEmpty(model.Reason))
			{
				throw new ApiException(_loc["InvalidModel"]);
			}

			if (model.RequestType == UserRequestType.Email && string.IsNullOrEmpty(model.Email))
			{
				throw new ApiException(_loc["InvalidModel"]);
			}

			if (model.RequestType == UserRequestType.Sms &&
				(string.IsNullOrEmpty(model.Mobile) || string.IsNullOrEmpty(model.CountryCode)))
			{
				throw new ApiException(_loc["InvalidModel"]);
			}
		}

		/// <summary>
		/// Passes when the user holds the requested access on either peer roles or peer
		/// permissions, and the second check runs only if the first fails. With no signed-in user
		/// it throws unauthorized; with neither permission it throws forbidden, naming both.
		/// </summary>
		private async Task CheckUserRolePeers(RoleAccessTypeUi roleAccessType)
		{
			var user = await AuthorizedUser.GetUser();
			var effectiveUser = user ?? throw new UnauthorizedAccessException();

			var hasPeerPerms = await _peerRoleService.HasPerm(effectiveUser, PeerPerm.PeerRoles, roleAccessType)
				|| await _peerRoleService.HasPerm(effectiveUser, PeerPerm.PeerPermissions, roleAccessType);

			if (!hasPeerPerms)
				throw new ForbiddenAccessException(PeerPerm.PeerRoles, PeerPerm.PeerPermissions);
		}

		/// <summary>
		/// Loads the existing record for key, or starts a new one for this user when none exists or
		/// it has no SettingsArray, then sets the value; nothing is saved here.
		/// </summary>
		private async Task<UserSettings> UpdateSettings(int userId, string key, string value)
		{
			var settings = await Proxies.Users.GetUserSettingsAsync(userId, key);
			if (settings is null || settings.SettingsArray is null)
			{
				settings = new()
				{
					UserId = userId,
					SettingsName = key
				};
			}

			settings[key] = value;
			return settings;
		}

		private async Task UpdateUserSettings(int userId, UserPeerEditModel userPeer)
		{
			// An id of 0, as from a create that returned no id, or a null model writes nothing.
			if (userId == 0 || userPeer is null)
			{
				return;
			}

			// Flags are stored as bool text, "True" or "False", and the rate type as its enum
			// name; these are the forms GetPeerById reads back.
			var showOnEmployeeSLAReport = await UpdateSettings(userId, UserSettings.PASSWORD_NEVER_EXPIRES, userPeer.PasswordNeverExpires.ToString());
			var showOnEmployeeCheckInReport = await UpdateSettings(userId, UserSettings.SHOW_ON_EMPLOYEE_SLA_REPORT, userPeer.ShowOnEmployeeSLAReport.ToString());
			var showOnServiceWatch = await UpdateSettings(userId, UserSettings.SHOW_ON_EMPLOYEE_CHECK_IN_REPORT, userPeer.ShowOnEmployeeCheckInReport.ToString());
			var excludeFromManagerNotificationForMissedCheckIn = await UpdateSettings(userId, UserSettings.SHOW_ON_SERVICE_WATCH, userPeer.ShowOnServiceWatch.ToString());
			var includeInSkillsetSelfAssessment = await UpdateSettings(userId, UserSettings.EXCLUDE_FROM_MANAGER_NOTIFICATION_FOR_MISSED_CHECK_IN, userPeer.ExcludeFromManagerNotificationForMissedCheckIn.ToString());
			var calculateCheckInUtilizationRate = await UpdateSettings(userId, UserSettings.INCLUDE_IN_SKILLSET_SELF_ASSESSMENT, userPeer.IncludeInSkillsetSelfAssessment.ToString());
			var rateType = await UpdateSettings(userId, UserSettings.CALCULATE_CHECK_IN_UTILIZATION_RATE, userPeer.CalculateCheckInUtilizationRate.ToString());
			var rateTypeValue = await UpdateSettings(userId, UserSettings.RATE_TYPE, userPeer.RateType.ToString());
			var userSettings = new[] {
				showOnEmployeeSLAReport, showOnEmployeeCheckInReport, showOnServiceWatch, excludeFromManagerNotificationForMissedCheckIn, includeInSkillsetSelfAssessment, calculateCheckInUtilizationRate, rateType, rateTypeValue
			};

			// All records are prepared first and then saved with one call per record, in order, so
			// an exception partway leaves the earlier saves already made.
			foreach (UserSettings us in userSettings)
			{
				await Proxies.Users.UpdateUserSettingsAsync(userId, us);
			}
		}

		/// <summary>
		/// The invitation carries the same public link as the reset notifications.
		/// </summary>
		private async Task InvitePeer(int peerId)
		{
			await Proxies.Users.ReinvitePeerAsync(peerId, await GetPeerResetAddress());
		}

		private async Task<string> GetPeerResetAddress()
		{
			// The public base URL comes from the current request, so this needs an active HTTP
			// request.
			var baseUrl = await PortalAddress.PublicBaseUrlAsync(Request);
			var linkUrl = UrlInfoAddressHelper.PublicLinks;
			return StringHelper.CombineUrl(baseUrl, linkUrl);
		}
	}
}
