/*
 * Serves authorized POST endpoints that read and write per-user policy settings, each under a
 * fixed settings name. Most Get methods load a typed model through the injected
 * UserSettingsService. Every Save method except SaveSmileBackPolicy writes the model with
 * CurrentControl and then calls its matching Get, so the response shows the stored state after any
 * reshaping done on read. Policies that carry secrets (external login, subscriptions, domain
 * registrar) call SetUseExisting on read. On save they call RestoreStored against a freshly
 * fetched stored record whenever the source is not platform. Other endpoints pass straight through
 * to backend proxies for bot, ConnectWise, domain registrar, packages and web server operations.
 */
using TalleRex.Base;
using TalleRex.Base.Extensions;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ScheduledTasks;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Bot.Policy;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.DomainRegistrar;
using TalleRex.EnterpriseServer.Base.ExternalLogin;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.ResultObjects;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.EnterpriseServer.Base.System;
using Newtonsoft.Json.Linq;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings
{
	[ApiController]
	[Authorize]
	[Route("api/Settings/Policies/[controller]/[action]")]
	public partial class TalleRexPoliciesController : ControllerBaseExt, TalleRex.Core.WebPortal.Controllers.Settings.Policies.ITalleRexPoliciesController
	{
		/// <summary>
		/// Expression-bodied, so it yields the same enum value on each access; it is passed as the
		/// control argument to every UpdateUserSettings call in this controller.
		/// </summary>
		private static Consts.Control CurrentControl => Consts.Control.UserAccountPolicySettings_EditSettings;
		/// <summary>
		/// Injected service used for typed reads and writes of user settings records; the Proxies
		/// used elsewhere come from the base class.
		/// </summary>
		private readonly UserSettingsService _userSettingsService;

		/// <summary>
		/// The proxy provider and authorized user go to ControllerBaseExt, which exposes Proxies;
		/// only the settings service is kept here.
		/// </summary>
		public TalleRexPoliciesController(
			 IProxyProvider proxies,
			 AuthorizedUserProvider authorizedUser,
			UserSettingsService userSettingsService)
			: base(proxies, authorizedUser)
		{
			_userSettingsService = userSettingsService;
		}


		#region Policies
		#region TalleRex
		/// <summary>
		/// Every action is POST, and the route resolves to
		/// api/Settings/Policies/TalleRexPolicies/{action name}.
		/// </summary>
		[HttpPost]
		public async Task<TalleRexPolicyUi> GetTalleRexPolicySettings(int userId)
		{
			var policy = await _userSettingsService.GetUserSettings<TalleRexPolicyUi>(userId, UserSettings.TalleRex_POLICY);
			return policy;
		}

		[HttpPost]
		public async Task<SpaceAddonsPolicyUi> GetSpaceAddonsPolicy(int userId)
		{
			var spacePolicy = await _userSettingsService.GetUserSettings<SpaceAddonsPolicyUi>(userId, UserSettings.TALLEREX_SPACE_ADDONS_POLICY);
			return spacePolicy;
		}

		[HttpPost]
		public async Task<SpaceAddonsPolicyUi> SaveSpaceAddonsPolicy(int userId, SpaceAddonsPolicyUi policyModel)
		{
			// The write comes first and the re-read second, so the returned model comes from
			// storage and not from the request body.
			await _userSettingsService.UpdateUserSettings<SpaceAddonsPolicyUi>(userId, UserSettings.TALLEREX_SPACE_ADDONS_POLICY, policyModel, CurrentControl);

			var policy = await GetSpaceAddonsPolicy(userId);
			return policy;
		}

		[HttpPost]
		public async Task<IpAddressesSyncPolicyUi> GetIpAddressesSyncPolicy(int userId)
		{
			var syncPolicy = await _userSettingsService.GetUserSettings<IpAddressesSyncPolicyUi>(userId, UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY);
			return syncPolicy;
		}

		[HttpPost]
		public async Task<IpAddressesSyncPolicyUi> SaveIpAddressesSyncPolicy(int userId, IpAddressesSyncPolicyUi policyModel)
		{
			await _userSettingsService.UpdateUserSettings<IpAddressesSyncPolicyUi>(userId, UserSettings.TALLEREX_IPADDRESSES_SYNC_POLICY, policyModel, CurrentControl);

			var syncPolicy = await GetIpAddressesSyncPolicy(userId);
			return syncPolicy;
		}

		[HttpPost]
		public async Task<TalleRexPolicyUi> SaveTalleRexPolicySettings(int userId, TalleRexPolicyUi policyModel)
		{
			await _userSettingsService.UpdateUserSettings<TalleRexPolicyUi>(userId, UserSettings.TalleRex_POLICY, policyModel, CurrentControl);

			var policy = await GetTalleRexPolicySettings(userId);
			return policy;
		}

		[HttpPost]
		public async Task<bool> HidePoliciesMenuForResellers()
		{
			// Takes no user id; the backend call's boolean is returned as it is.
			var result = await Proxies.Users.HidePoliciesMenuForResellersAsync();
			return result;
		}

		[HttpPost]
		public async Task<ExternalLoginSettingsUi> GetExternalLoginSettings(int userId)
		{
			// The empty settings object serves only as a shell: its two login parts are replaced
			// below from two separate stored records, one per login destination, named by
			// GetUserSettingsName.
			var result = await _userSettingsService.GetEmptyUserSettings<ExternalLoginSettingsUi>(userId, UserSettings.EXTERNAL_LOGIN_PORTAL);

			var corePortalStored = await _userSettingsService
				.GetUserSettings(userId, ExternalLoginDest.WebPortal.GetUserSettingsName());
			var webDavStored = await _userSettingsService
				.GetUserSettings(userId, ExternalLoginDest.WebDAV.GetUserSettingsName());

			result.CorePortal = corePortalStored.ToMsAccountLoginSettingsUi();
			result.WebDav = webDavStored.ToMsAccountLoginSettingsUi();

			// These calls must follow the two mapping lines above, because those assign new
			// CorePortal and WebDav objects that SetUseExisting then works on with the matching
			// stored record.
			SecretSettingsRegistry.SetUseExisting(result.CorePortal, corePortalStored, userId);
			SecretSettingsRegistry.SetUseExisting(result.WebDav, webDavStored, userId);

			// WebDAV RedirectUri has no default in the DB — when no value is stored, the UI would emit an empty
			// redirect_uri that breaks the consent flow. Seed it from the registered WebdavPortalUrl so callers
			// always have a concrete value to render. The user can still override it in the policy.
			result.WebDav.RedirectUri = string.IsNullOrWhiteSpace(result.WebDav.RedirectUri)
				? await GetDefaultWebDavRedirectUri()
				: result.WebDav.RedirectUri;

			return result;
		}

		[HttpPost]
		public async Task<ExternalLoginSettingsUi> SaveExternalLoginSettings(int userId, ExternalLoginSettingsUi policyModel)
		{
			// Each login destination becomes its own UserSettings record.
			var corePortalSettings = policyModel.CorePortal.ToUserSettings();
			var webDavSettings = policyModel.WebDav.ToUserSettings();

			// The later UpdateUserSettings overload takes only the record, so the user id and
			// settings name stamped here decide where each record is written.
			SetUserSettings(corePortalSettings, userId, ExternalLoginDest.WebPortal.GetUserSettingsName());
			SetUserSettings(webDavSettings, userId, ExternalLoginDest.WebDAV.GetUserSettingsName());

			// For any source but platform, the current stored records are fetched straight from
			// Proxies.Users by the names just stamped, and RestoreStored merges them into the new
			// records. This is why the SetUserSettings calls must come first.
			if (policyModel.Source != SettingsSource.platform)
			{
				var corePortalStored = await Proxies.Users.GetUserSettingsAsync(userId, corePortalSettings.SettingsName);
				var webDavStored = await Proxies.Users.GetUserSettingsAsync(userId, webDavSettings.SettingsName);

				SecretSettingsRegistry.RestoreStored(policyModel.CorePortal, corePortalSettings, corePortalStored, userId);
				SecretSettingsRegistry.RestoreStored(policyModel.WebDav, webDavSettings, webDavStored, userId);
			}

			// The two records are written one after another with the request's Source; if the
			// first write throws, the second does not run.
			await _userSettingsService.UpdateUserSettings(corePortalSettings, CurrentControl, policyModel.Source);
			await _userSettingsService.UpdateUserSettings(webDavSettings, CurrentControl, policyModel.Source);

			// The re-read runs SetUseExisting again and re-seeds an empty WebDAV redirect URI, so
			// the response matches what a fresh Get would return.
			var policy = await GetExternalLoginSettings(userId);
			return policy;
		}

		[HttpPost]
		public async Task<VerifiedIdSettingsUi> GetVerifiedIdSettings(int userId)
		{
			var policy = await _userSettingsService.GetUserSettings<VerifiedIdSettingsUi>(userId, UserSettings.VERIFIED_ID_CONFIG);
			return policy;
		}

		[HttpPost]
		public async Task<VerifiedIdSettingsUi> SaveVerifiedIdSettings(int userId, VerifiedIdSettingsUi policyModel)
		{
			await _userSettingsService.UpdateUserSettings<VerifiedIdSettingsUi>(userId, UserSettings.VERIFIED_ID_CONFIG, policyModel, CurrentControl);

			var policy = await GetVerifiedIdSettings(userId);
			return policy;
		}

		[HttpPost]
		public async Task<BrandingPolicyUi> GetBrandingPolicySettings(int userId)
		{
			var result = await _userSettingsService.GetUserSettings<BrandingPolicyUi>(userId, UserSettings.BRANDING_POLICY);

			// Neither flag comes from the stored record: image branding follows a license quota
			// and extended branding follows the user's role, both checked on each call.
			result.BrandingImages.BrandingEnabled = await IsImageBrandingEnabled();
			result.BrandingImages.ExtendedBrandingEnabled = await IsExtendedImageBrandingEnabled(userId);

			return result;
		}

		[HttpPost]
		public async Task<BrandingPolicyUi> SaveBrandingPolicySettings(int userId, BrandingPolicyUi policyModel)
		{
			// Values sent by the client are overwritten before the write, so the stored flags
			// always match the quota and role checks made at save time.
			policyModel.BrandingImages.BrandingEnabled = await IsImageBrandingEnabled();
			policyModel.BrandingImages.ExtendedBrandingEnabled = await IsExtendedImageBrandingEnabled(userId);

			await _userSettingsService.UpdateUserSettings<BrandingPolicyUi>(userId, UserSettings.BRANDING_POLICY, policyModel, CurrentControl);

			var policy = await GetBrandingPolicySettings(userId);
			return policy;
		}

		#region Telegram Bot
		[HttpPost]
		public async Task<byte[]> GetServiceTemplatesExcelData()
		{
			var templatesExcelData = await Proxies.Bot.GetAllSeriveTicketTemplatesExcelReportAsync();
			return templatesExcelData;
		}

		[HttpPost]
		public async Task<byte[]> GetCompanyTeamsExcelReport()
		{
			// The Excel report calls get a one-hour timeout set just before they run, since report
			// generation can exceed the normal call time.
			Proxies.Bot.Timeout = TimeSpan.FromHours(1);
			var teamsExcelReport = await Proxies.Bot.GetCompanyTeamsExcelReportAsync();
			return teamsExcelReport;
		}

		[HttpPost]
		public async Task<bool> SetCompanyTeamsExcelReport(byte[] report)
		{
			Proxies.Bot.Timeout = TimeSpan.FromHours(1);
			var isUploaded = await Proxies.Bot.SetCompanyTeamsExcelReportAsync(report);
			return isUploaded;
		}

		[HttpPost]
		public async Task<BotPolicyUi> GetBotPolicySettings(int userId)
		{
			var policy = await _userSettingsService.GetUserSettings<BotPolicyUi>(userId, UserSettings.BOT_POLICY);
			return policy;
		}

		[HttpPost]
		public async Task<BotPolicyUi> SaveBotPolicySettings(int userId, BotPolicyUi policyModel)
		{
			// With no manifest data, all manifest fields are cleared and an empty array is stored
			// in place of null, so the stored policy never keeps a stale id or version.
			if (policyModel.AppManifestData is null || policyModel.AppManifestData.Length == 0)
			{
				policyModel.AppManifestFileName = string.Empty;
				policyModel.AppManifestId = string.Empty;
				policyModel.AppManifestVersion = string.Empty;
				policyModel.AppManifestData = [];
			}
			else
			{
				// The data must be a ZIP archive with an entry named exactly manifest.json at its
				// root. Bytes that are not a ZIP make ZipArchive throw, and a missing entry throws
				// ArgumentException, so nothing is saved in either case.
				using var memoryStream = new MemoryStream(policyModel.AppManifestData);
				using ZipArchive zipArchive = new(memoryStream, ZipArchiveMode.Read);
				var manifestEntry = zipArchive.GetEntry("manifest.json");
				if (manifestEntry == null)
				{
					throw new ArgumentException("Manifest file not found in the ZIP archive.");
				}
				using (var manifestStream = manifestEntry.Open())
				using (var reader = new StreamReader(manifestStream))
				{
					var manifestContent = reader.ReadToEnd();
					// JsonNode.Parse throws on malformed JSON and returns null only for the JSON
					// literal null, which the next check rejects.
					var manifestJson = JsonNode.Parse(manifestContent);
					if (manifestJson == null)
					{
						throw new ArgumentException("Invalid manifest content.");
					}
					// Values are read as text, so a manifest such as {"id":"abc","version":2}
					// gives id "abc" and version "2". A missing or empty id or version rejects the
					// save.
					string? id = manifestJson?["id"]?.ToString();
					string? version = manifestJson?["version"]?.ToString();

					if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(version))
					{
						throw new ArgumentException("Invalid manifest version.");
					}
					// Only the id and version are taken from the manifest; AppManifestFileName and
					// the archive bytes are stored as the client sent them.
					policyModel.AppManifestVersion = version;
					policyModel.AppManifestId = id;
				}
			}

			await _userSettingsService.UpdateUserSettings<BotPolicyUi>(userId, UserSettings.BOT_POLICY, policyModel, CurrentControl);

			var policy = await GetBotPolicySettings(userId);
			return policy;
		}

		[HttpPost]
		public async Task<McpServerPolicyUi> GetMcpServerPolicySettings(int userId)
		{
			// Unlike the other policies, this one is read from the bot backend per user. Source is
			// forced to OverrideHost whatever is stored, and Hide is applied to the server list
			// before it leaves the controller.
			var options = await Proxies.Bot.GetMcpServerPolicyOptionsAsync(userId);
			var policyModel = options.ToMcpServerPolicyUi();
			policyModel.Source = SettingsSource.OverrideHost;
			McpServerSecrets.Hide(policyModel.Servers);

			return policyModel;
		}

		[HttpPost]
		public async Task<McpServerPolicyUi> SaveMcpServerPolicySettings(int userId, McpServerPolicyUi policyModel)
		{
			// PrepareForSave runs before normalization and before the options are mapped, so the
			// mapped options are built from the prepared server list.
			McpServerSecrets.PrepareForSave(policyModel.Servers);

			// Normalize + validate indicator-only actions on each server before persisting.
			foreach (var server in policyModel.Servers)
			{
				// The normalized list replaces the one sent, and the first server that fails
				// validation throws with the validator's message; no server is persisted in that
				// case, since the save comes after the loop.
				server.IndicatorOnlyActions = McpIndicatorOnlyActions.Normalize(server.IndicatorOnlyActions);
				var error = McpIndicatorOnlyActions.Validate(server.IndicatorOnlyActions);
				if (error != null) throw new ArgumentException(error);
			}

			var options = policyModel.ToMcpServerPolicyOptions();
			await Proxies.Bot.SaveMcpServerPolicyOptionsAsync(userId, options);

			var policy = await GetMcpServerPolicySettings(userId);
			return policy;
		}

		#endregion

		#region Check-In Policy

		[HttpPost]
		public async Task<CheckInPolicyUi> GetCheckInPolicySettings(int userId)
		{
			var policy = await _userSettingsService.GetUserSettings<CheckInPolicyUi>(userId, UserSettings.CHECK_IN_POLICY);
			return policy;
		}

		[HttpPost]
		public async Task<CheckInPolicyUi> SaveCheckInPolicySettings(int userId, CheckInPolicyUi policyModel)
		{
			await _userSettingsService.UpdateUserSettings<CheckInPolicyUi>(userId, UserSettings.CHECK_IN_POLICY, policyModel, CurrentControl);

			var policy = await GetCheckInPolicySettings(userId);
			return policy;
		}
		#endregion

		#region Jwt Auth
		[HttpPost]
		public Task<JwtAuthPolicyUi> GetJwtAuthPolicySettings(int userId)
		{
			// The service task is returned without awaiting, so any exception surfaces when the
			// caller awaits it.
			return _userSettingsService.GetUserSettings<JwtAuthPolicyUi>(userId, UserSettings.JWT_AUTH_POLICY);
		}

		[HttpPost]
		public async Task<JwtAuthPolicyUi> SaveJwtAuthPolicySettings(int userId, JwtAuthPolicyUi policyModel)
		{
			await _userSettingsService.UpdateUserSettings<JwtAuthPolicyUi>(userId, UserSettings.JWT_AUTH_POLICY, policyModel, CurrentControl);

			var policy = await GetJwtAuthPolicySettings(userId);
			return policy;
		}
		#endregion

		#region Mailchimp

		[HttpPost]
		public Task<MailchimpPolicyUi> GetMailchimpPolicySettings(int userId)
		{
			return _userSettingsService.GetUserSettings<MailchimpPolicyUi>(userId, UserSettings.MAILCHIMP_POLICY);
		}

		[HttpPost]
		public async Task<MailchimpPolicyUi> SaveMailchimpPolicySettings(int userId, MailchimpPolicyUi policyModel)
		{
			await _userSettingsService.UpdateUserSettings<MailchimpPolicyUi>(userId, UserSettings.MAILCHIMP_POLICY, policyModel, CurrentControl);

			var policy = await GetMailchimpPolicySettings(userId);
			return policy;
		}
		#endregion

		[HttpPost]
		public async Task<SubscriptionsPolicyUi> GetSubscriptionsPolicySettings(int userId)
		{
			// The raw stored record is read once and reused both to build the typed model and to
			// tell SetUseExisting what is stored.
			var stored = await _userSettingsService.GetUserSettings(userId, UserSettings.ECOMMERCE_POLICY);
			var policy = await _userSettingsService.GetUserSettings<SubscriptionsPolicyUi>(userId, stored);
			NestedSecretSettings.SetUseExisting(policy, stored, userId);

			return policy;
		}

		[HttpPost]
		public async Task<SubscriptionsPolicyUi> SaveSubscriptionsPolicySettings(int userId, SubscriptionsPolicyUi policyModel)
		{
			// The mapped record gets its owner and name here, because the UpdateUserSettings
			// overload used below reads both from the record.
			var settings = policyModel.ToUserSettings();

			settings.UserId = userId;
			settings.SettingsName = UserSettings.ECOMMERCE_POLICY;

			if (policyModel.Source != SettingsSource.platform)
			{
				// Skipped for the platform source; otherwise the stored nested secrets are merged
				// into the outgoing record before it is written.
				var stored = await Proxies.Users.GetUserSettingsAsync(userId, UserSettings.ECOMMERCE_POLICY);

				NestedSecretSettings.RestoreStored(policyModel, settings, stored, userId);
			}

			await _userSettingsService.UpdateUserSettings(settings, CurrentControl, policyModel.Source);

			var policy = await GetSubscriptionsPolicySettings(userId);
			return policy;
		}

		[HttpPost]
		public async Task<CustomerAutomaticSignupPolicyUi> GetCustomerAutomaticSignupPolicySettings(int userId)
		{
			var policy = await _userSettingsService.GetUserSettings<CustomerAutomaticSignupPolicyUi>(userId, UserSettings.SELF_CREATED_CUSTOMERS_POLICY);

			return policy;
		}

		[HttpPost]
		public async Task<CustomerAutomaticSignupPolicyUi> SaveCustomerAutomaticSignupPolicySettings(int userId, CustomerAutomaticSignupPolicyUi policyModel)
		{
			await _userSettingsService.UpdateUserSettings(userId, UserSettings.SELF_CREATED_CUSTOMERS_POLICY, policyModel, CurrentControl);

			var policy = await GetCustomerAutomaticSignupPolicySettings(userId);
			return policy;
		}

		[HttpPost]
		public async Task<KeyValueUi[]> GetHostingPlans(int userId, bool isAddon)
		{
			var hostingPlans = await Proxies.Ecommerce.GetCustomerProductsAsync(userId, isAddon);
			// Each product becomes a key/value pair, with PlanId as text for the key and Name for
			// the value.
			return hostingPlans.Select(x => new KeyValueUi { Key = x.PlanId.ToString()!, Value = x.Name! }).ToArray();
		}
		#endregion

		#region Connect Wise
		[HttpPost]
		public async Task<ConnectWisePolicyUi> GetConnectWisePolicy(int userId)
		{
			var policy = await _userSettingsService.GetUserSettings<ConnectWisePolicyUi>(userId, UserSettings.CONNECT_WISE_POLICY);
			return policy;
		}

		[HttpPost]
		public async Task<ConnectWisePolicyUi> SaveConnectWisePolicy(int userId, ConnectWisePolicyUi policy)

		{
			await _userSettingsService.UpdateUserSettings<ConnectWisePolicyUi>(userId, UserSettings.CONNECT_WISE_POLICY, policy, CurrentControl);

			var updatedPolicy = await GetConnectWisePolicy(userId);
			return updatedPolicy;
		}

		[HttpPost]
		public async Task<byte[]> GetOpportunitiesTemplate()
		{
			var templatesExcelData = await Proxies.ConnectWise.GetOpportunitiesTemplateAsync();
			return templatesExcelData;
		}

		[HttpPost]
		public async Task<bool> SetOpportunitiesExcelReport(byte[] report)
		{
			var isUploaded = await Proxies.ConnectWise.SetOpportunitiesExcelReportAsync(report);
			return isUploaded;
		}
		#endregion

		#region ChatBeaconPolicy
		[HttpPost]
		public async Task<ChatBeaconPolicyUi> GetChatBeaconPolicy(int userId)
		{
			var policy = await _userSettingsService.GetUserSettings<ChatBeaconPolicyUi>(userId, UserSettings.CHAT_BEACON_POLICY);
			return policy;
		}

		[HttpPost]
		public async Task<ChatBeaconPolicyUi> SaveChatBeaconPolicy(int userId, ChatBeaconPolicyUi policyModel)
		{
			await _userSettingsService.UpdateUserSettings<ChatBeaconPolicyUi>(userId, UserSettings.CHAT_BEACON_POLICY, policyModel, CurrentControl);

			var policy = await GetChatBeaconPolicy(userId);
			return policy;
		}
		[HttpPost]
		public async Task<ChatBeaconWebDavPortalPolicyUi> GetChatBeaconWebDavPolicy(int userId)
		{
			var policy = await _userSettingsService.GetUserSettings<ChatBeaconWebDavPortalPolicyUi>(userId, UserSettings.CHAT_BEACON_POLICY_WEB_DAV_PORTAL);
			return policy;
		}

		[HttpPost]
		public async Task<ChatBeaconWebDavPortalPolicyUi> SaveChatBeaconWebDavPolicy(int userId, ChatBeaconWebDavPortalPolicyUi policyModel)
		{
			await _userSettingsService.UpdateUserSettings<ChatBeaconWebDavPortalPolicyUi>(userId, UserSettings.CHAT_BEACON_POLICY_WEB_DAV_PORTAL, policyModel, CurrentControl);

			var policy = await GetChatBeaconWebDavPolicy(userId);
			return policy;
		}
		#endregion
		#region Domain registrar
		[HttpPost]
		public async Task<DomainRegistrarPolicyUi> GetDomainRegistrarPolicy(int userId)
		{
			var stored = await _userSettingsService.GetUserSettings(userId, UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY);
			var result = await _userSettingsService.GetUserSettings<DomainRegistrarPolicyUi>(userId, stored);
			NestedSecretSettings.SetUseExisting(result, stored, userId);

			result.TopLevelDomains = await LoadPolicyTopLevelDomains();
			return result;
		}

		/// <summary>
		/// Both lists are fetched without a user id, so the top-level domain list and its products
		/// are the same for every user of the policy.
		/// </summary>
		private async Task<PolicyTopLevelDomainUi[]> LoadPolicyTopLevelDomains()
		{
			var products = await Proxies.DomainRegistrar.GetAllEcProductsAsync();
			var policyTopLevelDoman = await Proxies.DomainRegistrar.GetPolicyTopLevelDomainsAsync();
			// A product is offered for a top-level domain when every bit of the domain's Flag is
			// set in the product's QuotaValue. For example, Flag 4 with QuotaValue 6 gives 6 & 4 =
			// 4, a match, while QuotaValue 3 gives 0, no match. A Flag of 0 matches every product.
			return policyTopLevelDoman.Select(x => new PolicyTopLevelDomainUi
			{
				Name = x.Name,
				ProductId = x.ProductId,
				Products = products
					.Where(o => (o.QuotaValue & x.Flag) == x.Flag)
					.Select(o => new PolicyTopLevelDomainProductUi
					{
						Name = o.Name,
						Id = o.PlanId
					})
					.ToArray()
			}).ToArray();
		}

		[HttpPost]
		public async Task<DomainRegistrarPolicyUi> SaveDomainRegistrarPolicy(int userId, DomainRegistrarPolicyUi policyModel)
		{
			// The top-level domain list is sent to the registrar before the settings record is
			// written, so if that call throws the policy record is left unchanged.
			var policyTopLevelDomains = policyModel.TopLevelDomains.ToArray(WebMapper.ToPolicyTopLevelDoman);
			await Proxies.DomainRegistrar.SetPolicyTopLevelDomainsAsync(policyTopLevelDomains);

			var settings = policyModel.ToUserSettings();

			settings.UserId = userId;
			settings.SettingsName = UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY;

			if (policyModel.Source != SettingsSource.platform)
			{
				var stored = await Proxies.Users.GetUserSettingsAsync(userId, UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY);

				NestedSecretSettings.RestoreStored(policyModel, settings, stored, userId);
			}

			await _userSettingsService.UpdateUserSettings(settings, CurrentControl, policyModel.Source);

			// The re-read also reloads top-level domains from the registrar, so the response shows
			// the list as the backend now holds it.
			var policy = await GetDomainRegistrarPolicy(userId);
			return policy;
		}

		[HttpPost]
		public async Task TestGoDaddySettings(int userId, GoDaddySettingsUi settingsModel)
		{
			// Nothing is stored here; the settings are only tested against the chosen registrar
			// environment.
			var env = settingsModel.Environment.ToDomainRegistrarEnv();
			var settings = settingsModel.ToGodaddySettings();

			// When the UI asks to reuse the stored api key or secret (it does not echo them),
			// test against the stored copy instead.
			if (settingsModel.UseExistingApiKey || settingsModel.UseExistingApiSecret)
			{
				// Both flags are passed on, so the backend can take only the withheld parts from
				// storage and use the rest as sent.
				await Proxies.DomainRegistrar.TestStoredSettingsAsync(
					userId, env, settings,
					settingsModel.UseExistingApiKey,
					settingsModel.UseExistingApiSecret);
			}
			else
			{
				await Proxies.DomainRegistrar.TestSettingsAsync(env, settings);
			}
		}
		#endregion


		#region Smile Back

		[HttpPost]
		public async Task SaveSmileBackPolicy(int userId, SmileBackPolicyUi policy)
		{
			// Unlike the other Save endpoints, this one returns nothing and does not re-read the
			// policy.
			await _userSettingsService.UpdateUserSettings(userId, UserSettings.SMILE_BACK_POLICY, policy, CurrentControl);
		}

		[HttpPost]
		public async Task<SmileBackPolicyUi> GetSmileBackPolicy(int userId)
		{
			var policy = await _userSettingsService.GetUserSettings<SmileBackPolicyUi>(userId, UserSettings.SMILE_BACK_POLICY);
			return policy;
		}

		#endregion
		#region Scheduled Tasks
		[HttpPost]
		public async Task<ScheduledTasksParametersPolicyUi> GetScheduledTasksParametersPolicySettings(int userId)
		{
			var policy = await _userSettingsService.GetUserSettings<ScheduledTasksParametersPolicyUi>(userId, UserSettings.SCHEDULED_TASKS_PARAMETERS_POLICY);
			return policy;
		}

		[HttpPost]
		public async Task<ScheduledTasksParametersPolicyUi> SaveSchaduledTasksParametersPolicySettings(int userId, ScheduledTasksParametersPolicyUi model)
		{
			// Only the user-sync task's schedule is reshaped; other schedule types pass through
			// unchanged.
			ScheduleInfoUi scheduleInfo = model.MosO365UsersSyncTaskParameters.ScheduleInfo;
			if (scheduleInfo.ScheduleType == ScheduleTypeUi.Daily)
			{
				// A daily start combines the date from StartDate, or the current local date when
				// it is null, with the time of day from StartTime. For example, a StartDate of day
				// D and a StartTime of 14:30:15 on some other day give day D at 14:30:15.
				// Milliseconds are dropped.
				var timePart = scheduleInfo.StartTime;
				var datePart = scheduleInfo.StartDate ?? DateTime.Now;
				var combined = new DateTime(datePart.Year, datePart.Month, datePart.Day, timePart.Hour, timePart.Minute, timePart.Second);
				scheduleInfo.StartTime = combined;
			}
			// The three steps run in order, each awaited: task concurrency, then the policy write,
			// then the Intune schedule for all organizations. A failure at any step stops the
			// steps after it.
			await Proxies.Tasks.UpdateTaskConcurrencyAsync("SCHEDULE_TASK_MOS_O365_USER_SYNC", model.MosO365UsersSyncTaskParameters.MaxNumberOfSimultaneousTasks);
			await _userSettingsService.UpdateUserSettings<ScheduledTasksParametersPolicyUi>(userId, UserSettings.SCHEDULED_TASKS_PARAMETERS_POLICY, model, CurrentControl);
			await Proxies.Organizations.UpdateIntuneScheduleForAllOrgsAsync(userId);

			var policy = await GetScheduledTasksParametersPolicySettings(userId);
			return policy;
		}
		#endregion

		#region User Automation Integration Policy
		[HttpPost]
		public async Task<UserAutomationIntegrationPolicyUi> GetUserAutomationIntegrationPolicySettings(int userId)
		{
			var policy = await _userSettingsService.GetUserSettings<UserAutomationIntegrationPolicyUi>(userId, UserSettings.USER_AUTOMATION_INTEGRATION_POLICY);
			return policy;
		}

		[HttpPost]
		public async Task<UserAutomationIntegrationPolicyUi> SaveUserAutomationIntegrationPolicySettings(int userId, UserAutomationIntegrationPolicyUi policyModel)
		{
			await _userSettingsService.UpdateUserSettings<UserAutomationIntegrationPolicyUi>(userId, UserSettings.USER_AUTOMATION_INTEGRATION_POLICY, policyModel, CurrentControl);

			var policy = await GetUserAutomationIntegrationPolicySettings(userId);
			return policy;
		}
		#endregion
		#region DNS Providers Policy
		[HttpPost]
		public async Task<DnsCredentialsInfoUi> GetDnsCredentialsInfo(int userId)
		{
			// No packages gives the default info object, and the same holds when no package grants
			// the quota.
			var packages = await Proxies.Packages.GetMyPackagesAsync(userId);
			if (packages is null || packages.Length == 0)
				return new DnsCredentialsInfoUi();

			// Check if any of the client's packages grants the DNS.CustomCredentials quota (non-zero QuotaAllocatedValue).
			bool hasQuota = false;
			// One quota lookup runs per package, stopping at the first package whose allocated
			// value is non-zero.
			foreach (var package in packages)
			{
				var quota = await Proxies.Packages.GetPackageQuotaAsync(package.PackageId, "DNS.CustomCredentials");
				if (quota != null && quota.QuotaAllocatedValue != 0)
				{
					hasQuota = true;
					break;
				}
			}
			if (!hasQuota)
				return new DnsCredentialsInfoUi();

			// Get the display name of the first installed DNS provider
			var providerDisplayName = string.Empty;
			// The provider name comes from the first service in the DNS group only; it stays empty
			// when there are no services or the provider has no display name.
			var services = await Proxies.Servers.GetServicesByGroupNameAsync("DNS");
			if (services is not null && services.Length > 0)
			{
				var provider = await Proxies.Servers.GetProviderAsync(services[0].ProviderId);
				providerDisplayName = provider?.DisplayName ?? string.Empty;
			}

			var policy = await _userSettingsService.GetUserSettings<DnsProviderPolicyUi>(userId, UserSettings.DNS_PROVIDER_POLICY);

			// The API token itself is never returned; only whether one is stored and the account
			// id reach the client.
			return new DnsCredentialsInfoUi
			{
				IsEnabled = true,
				ProviderDisplayName = providerDisplayName,
				UseExistingApiToken = policy.UseExistingApiToken,
				AccountId = policy.AccountId
			};
		}

		[HttpPost]
		public async Task<DnsCredentialsInfoUi> SaveDnsCredentialsInfo(int userId, DnsCredentialsInfoUi model)
		{
			// Only these three fields reach the policy (as the account's own), so any other field of
			// the stored DNS policy is written from defaults.
			var policyModel = new DnsProviderPolicyUi
			{
				Source = SettingsSource.Own,
				ApiToken = model.ApiToken,
				UseExistingApiToken = model.UseExistingApiToken,
				AccountId = model.AccountId
			};
			// The re-read applies the package quota check again, so the response can report
			// IsEnabled false even though the write above succeeded.
			await _userSettingsService.UpdateUserSettings<DnsProviderPolicyUi>(userId, UserSettings.DNS_PROVIDER_POLICY, policyModel, CurrentControl);
			return await GetDnsCredentialsInfo(userId);
		}
		#endregion
		#region Portal Let's Encrypt Policy
		private async Task<bool> IsExtendedImageBrandingEnabled(int userId)
		{
			// True only when the user's role is Reseller.
			var user = await Proxies.Users.GetUserByIdAsync(userId);
			return user.Role == UserRole.Reseller;
		}

		private async Task<bool> IsImageBrandingEnabled()
		{
			// A missing quota or an allocated value of 0 counts as disabled; the check is
			// license-wide and takes no user.
			var quota = await Proxies.Packages.GetLicenseQuotaAsync("OS.BrandingPolicyImagesAllow");
			return quota != null && quota.QuotaAllocatedValue != 0;
		}

		[HttpPost]
		public async Task<PortalLetsEncryptPolicyUi> GetPortalLetsEncryptPolicy(int userId)
		{
			var policy = await _userSettingsService.GetUserSettings<PortalLetsEncryptPolicyUi>(userId, UserSettings.PORTAL_LETS_ENCRYPT_POLICY);
			// An empty stored email is filled with the user's own email for display only; it is
			// stored only if the client later saves it.
			if (string.IsNullOrEmpty(policy.Email))
			{
				var user = await Proxies.Users.GetUserByIdAsync(userId);
				policy.Email = user?.Email;
			}
			return policy;
		}

		[HttpPost]
		public async Task<PortalLetsEncryptPolicyUi> SavePortalLetsEncryptPolicy(int userId, PortalLetsEncryptPolicyUi policyModel)
		{
			await _userSettingsService.UpdateUserSettings<PortalLetsEncryptPolicyUi>(userId, UserSettings.PORTAL_LETS_ENCRYPT_POLICY, policyModel, CurrentControl);
			var policy = await GetPortalLetsEncryptPolicy(userId);
			return policy;
		}

		[HttpPost]
		public async Task<List<PortalDiscoveryResultUi>> DiscoverPortalInstances(string? iisSiteName)
		{
			var results = await Proxies.WebServers.DiscoverPortalInstancesAsync(iisSiteName);
			// A null result from discovery becomes an empty list instead of null.
			return results?.Select(r => new PortalDiscoveryResultUi
			{
				ServiceId = r.ServiceId,
				ServerName = r.ServerName,
				Hostnames = r.Hostnames
			}).ToList() ?? new List<PortalDiscoveryResultUi>();
		}

		[HttpPost]
		public async Task<PortalLetsEncryptInstallResultUi> InstallPortalLetsEncrypt(
			int serviceId, string iisSiteName, string? primaryHost, string[]? sans,
			string email, int httpsPort)
		{
			var result = await Proxies.WebServers.InstallPortalLetsEncryptAsync(
				serviceId, iisSiteName, primaryHost, sans, email, httpsPort);

			// A null result maps to IsSuccess false with no description and an empty error code
			// list, so callers always get a result object.
			return new PortalLetsEncryptInstallResultUi
			{
				IsSuccess = result?.IsSuccess ?? false,
				ErrorDescription = result?.ErrorDescription,
				ErrorCodes = result?.ErrorCodes ?? new List<string>()
			};
		}

		[HttpPost]
		public async Task StartPortalLetsEncryptBackground(
			int serviceId, string iisSiteName, string? primaryHost, string[]? sans,
			string email, int httpsPort)
		{
			// Returns when the backend call returns; no install result is passed back.
			await Proxies.WebServers.StartPortalLetsEncryptBackgroundAsync(
				serviceId, iisSiteName, primaryHost, sans, email, httpsPort);
		}
		#endregion

		/// <summary>
		/// Builds the default WebDAV OAuth redirect URI from the registered WebdavPortalUrl setting,
		/// appending 'Account/ExternalLogin'.
		/// Falls back to "https://localhost" if the system setting is missing or malformed.
		/// </summary>
		private async Task<string> GetDefaultWebDavRedirectUri()
		{
			var settings = await Proxies.System.GetSystemSettingsAsync("WebdavPortalSettings");
			if (!Uri.TryCreate(settings["WebdavPortalUrl"].IsNullOrEmptyThen("https://localhost"), UriKind.Absolute, out var baseUri))
				baseUri = new Uri("https://localhost");

			return new Uri(new Uri(baseUri.GetLeftPart(UriPartial.Path).TrimEnd('/') + "/"), "Account/ExternalLogin").ToString();
		}

		/// <summary>
		/// Changes the record passed in; it returns nothing.
		/// </summary>
		private static void SetUserSettings(UserSettings target, int userId, string settingName)
		{
			target.UserId = userId;
			target.SettingsName = settingName;
		}
		#endregion
	}
}
