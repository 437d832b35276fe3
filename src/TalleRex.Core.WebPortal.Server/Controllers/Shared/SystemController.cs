/*
 * Exposes system-wide operations as POST endpoints under an authorized API route. Most of them
 * forward to the system and regional-data proxies and map the results to UI types. Installing a
 * license always follows the same flow: the proxy verifies the text, the license is stored only if
 * no error is reported, and then the caller's cached license info is removed so later reads see
 * the change. Every quota lookup for the license uses the fixed server-admin package. Maintenance
 * mode can be read anonymously, but a signed-in caller is still checked against the permission of
 * the page being opened.
 */
using TalleRex.Base.Access;
using TalleRex.Base;
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Package;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Licensing;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.RegionalData;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Users;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Shared
{
	/// <summary>
	/// Provides methods for interacting with the system over the network.
	/// </summary>
	[Authorize]
	[ApiController]
	[Route("api/Shared/[controller]/[action]")]
	public class SystemController : ControllerBaseExt, ISystemController
	{
		/// <summary>
		/// Package whose quotas are reported as the license quotas; both GetCurrentLicense and
		/// GetAccountManagementQuotas pass it to the quota lookups.
		/// </summary>
		private const int SERVER_ADMIN_PACKAGE_ID = 1;
		private readonly PeerRoleService _peerRoleService;
		private readonly PackageQuotasService _packageQuotasService;
		private readonly CacheService _cacheService;
		private readonly AuthorizedUserProvider _authorizedUser;
		/// <summary>
		/// Exact reply text that means the premium request was only filed; RequestPremiumLicense
		/// compares against it before treating any other text as a license.
		/// </summary>
		public const string REQUEST_SUCCESSFULLY_CREATED = "RequestCreated";

		public SystemController(IProxyProvider proxies, PeerRoleService peerRoleService, AuthorizedUserProvider authorizedUser, PackageQuotasService packageQuotasService, CacheService cacheService)
			: base(proxies, authorizedUser)
		{
			_peerRoleService = peerRoleService;
			_authorizedUser = authorizedUser;
			_packageQuotasService = packageQuotasService;
			_cacheService = cacheService;
		}

		/// <summary>
		/// Gets maintenance mode.
		/// </summary>
		[HttpPost]
		[AllowAnonymous]
		public async Task<MaintenanceModeUi> GetMaintenanceMode(string pageUrl)
		{
			// The page URL is parsed to find the control it targets, and that control carries the
			// permission and the access level it requires.
			var ctrl = UrlInfo.Parse(pageUrl).Control;
			PeerPerm? perm = ctrl.Perm;
			// If the control has no permission, or no user is signed in, the check is skipped, so
			// anonymous callers always reach the maintenance-mode lookup.
			if (perm != null)
			{
				UserInfo? user = await AuthorizedUser.GetUserOrNull();
				if (user != null)
				{
					var roleAccess = await _peerRoleService.GetPermAccess(user, perm.Value);
					// HasFlag passes only if every required access bit is present in the role's
					// access; for example, a role holding only one of two required flags is
					// refused.
					if (!roleAccess.HasFlag(ctrl.PermAccess))
					{
						throw new ForbiddenAccessException(perm.Value);
					}
				}
			}
			var mode = await Proxies.System.GetMaintenanceModeAsync();
			return WebMapper.ToMaintenanceModeUi(mode);
		}

		/// <summary>
		/// Returns regional country.
		/// </summary>
		[HttpPost]
		public async Task<string> GetRegionalCountry()
		{
			var regionalSettings = await Proxies.RegionalDataNoSecure.GetDefaultCountryAsync();
			return regionalSettings;
		}

		/// <summary>
		/// Returns the string representation of organization name.
		/// </summary>
		[HttpPost]
		public async Task<string> GetPartnerOrganization()
		{
			// The key is fixed rather than per user, so every caller shares one cached name; the
			// sliding window refetches it only after five minutes with no request.
			var organizationName = await _cacheService.GetOrCreateSlidingAsync(
				"PartnerOrganization",
				TimeSpan.FromMinutes(5),
				async () => await Proxies.System.GetPartnerOrganizationAsync());
			return organizationName;
		}

		[HttpPost]
		public async Task<bool?> GetIsAllowResellerToCreateCustomPlans()
		{
			bool? result = await Proxies.System.GetIsAllowResellerToCreateCustomPlansAsync();
			return result;
		}

		[HttpPost]
		public async Task<bool> GetIsAllowResellerToEditTemplates()
		{
			bool result = await Proxies.System.GetIsAllowResellerToEditTemplatesAsync();
			return result;
		}

		[HttpPost]
		public Task<bool> IsTwilioEnabled()
		{
			return Proxies.System.CheckIsTwilioEnabledAsync();
		}

		/// <summary>
		/// Returns array of supported languages.
		/// </summary>
		[HttpPost]
		public async Task<System.Globalization.CultureInfo[]> GetSystemLanguages()
		{
			// Neutral cultures are all cultures minus the specific ones. Skip(1) drops the first
			// of them in the runtime's enumeration order, before the sort by display name.
			// Task.FromResult only wraps this synchronous result.
			var languages = await Task.FromResult(System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures).Except(System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures)).Skip(1).OrderBy(item => item.DisplayName).ToArray());
			return languages;
		}

		/// <summary>
		/// Returns array of supported cultures.
		/// </summary>
		[HttpPost]
		public async Task<System.Globalization.CultureInfo[]> GetSystemCultures()
		{
			var cultures = await Task.FromResult(System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures).OrderBy(item => item.DisplayName).ToArray());
			return cultures;
		}

		/// <summary>
		/// Returns machine SID.
		/// </summary>
		[HttpPost]
		public async Task<string> GetMachineSid()
		{
			var sid = await Proxies.System.GetMachineSIDAsync();
			return sid;
		}

		/// <summary>
		/// Returns current license.
		/// </summary>
		[HttpPost]
		public async Task<TalleRex.Core.WebPortal.Dto.Shared.LicenseFileUi?> GetCurrentLicense(bool includeQuotas, bool includeAccountManagementQuotas = false)
		{
			var licenseXml = await Proxies.System.GetCurrentLicenseAsync();
			// A null or empty stored license returns null rather than an error.
			if (!string.IsNullOrEmpty(licenseXml))
			{
				var verifyLicenseResult = await Proxies.System.VerifyLicenseAsync(licenseXml);
				// Throws if the proxy reports the stored license as invalid, so an invalid license
				// is never mapped or returned.
				ApiExceptionHelper.ThrowApiExceptionIfError(verifyLicenseResult);
				var licenseFile = LicenseManager.GetLicenseFromString(licenseXml);
				var mappedLicense = WebMapper.ToLicenseFileUi(licenseFile);
				// Quotas are fetched only when the caller asks for them and the parsed license has
				// a quota list; the values come from the server-admin package's quota service.
				if (includeQuotas && licenseFile.Quotas != null)
				{
					mappedLicense.Quotas = (await _packageQuotasService.GetQuotas(SERVER_ADMIN_PACKAGE_ID, false)).ToArray();
				}
				if (includeAccountManagementQuotas && licenseFile.Quotas != null)
				{
					mappedLicense.AccountManagementQuotas = (await _packageQuotasService.GetAccountManagementQuotas(SERVER_ADMIN_PACKAGE_ID)).ToArray();
				}
				return mappedLicense;
			}
			return null;
		}

		/// <summary>
		/// Gets license auto renew setting.
		/// </summary>
		/// <returns>License auto renew setting.</returns>
		[HttpPost]
		public async Task<bool> GetLicenseAutoRenewSetting()
		{
			var settings = await Proxies.System.GetLicenseCommonSettingsAsync();
			// A missing settings object counts as auto-renew off.
			return settings?.AutoRenew ?? false;
		}

		/// <summary>
		/// Upload license.
		/// </summary>
		/// <param name="file">The file</param>
		[HttpPost]
		public async Task UploadLicense(byte[] file)
		{
			// The uploaded bytes are read as UTF-8 text, and the license is stored only if the
			// proxy accepts that text.
			var fileAsString = Encoding.UTF8.GetString(file);
			await VerifyAndApplyLicense(fileAsString);
		}

		[HttpPost]
		public async Task DeleteLicense()
		{
			var result = await Proxies.System.DeleteLicenseAsync();
			ApiExceptionHelper.ThrowApiExceptionIfError(result);
			// The caller's cached license info is dropped only after the delete succeeds, because
			// the previous line throws on error.
			await InvalidateLicenseCacheAsync();
		}

		[HttpPost]
		public async Task RequestFreeLicense(TalleRex.Core.WebPortal.Dto.Shared.LicenseFileUi model)
		{
			var result = await Proxies.System.RequestFreeLicenseAsync(model.ToLicenseFile());
			// An empty reply installs nothing and returns without error.
			if (!string.IsNullOrEmpty(result))
			{
				await VerifyAndApplyLicense(result);
			}

		}

		[HttpPost]
		public async Task<LicenseResult> RequestPremiumLicense(TalleRex.Core.WebPortal.Dto.Shared.LicenseFileUi model)
		{
			var result = await Proxies.System.RequestPremiumLicenseAsync(model.ToLicenseFile());
			// The sentinel means the request was only recorded. Any other non-empty reply is a
			// license, which is verified and installed. An empty reply also ends as IsActivated,
			// with nothing installed.
			if (result == REQUEST_SUCCESSFULLY_CREATED)
			{
				return LicenseResult.IsRequested;
			}

			if (!string.IsNullOrEmpty(result))
			{
				await VerifyAndApplyLicense(result);
			}
			return LicenseResult.IsActivated;
		}

		[HttpPost]
		public async Task<LicenseFileQuotaUi[]> GetAccountManagementQuotas()
		{
			var quotas = await Proxies.System.GetAccountManagementQuotasAsync(SERVER_ADMIN_PACKAGE_ID);
			// Each proxy quota is mapped with ToLicenseFileQuotaUi into the returned array.
			return quotas.ToArray(WebMapper.ToLicenseFileQuotaUi);
		}

		[HttpPost]
		public async Task<LicenseFileUi?> GetExistedLicense()
		{
			var licenseXml = await Proxies.System.GetExistedAsync();
			// Unlike GetCurrentLicense, this parses and maps the license without verifying it
			// first.
			if (string.IsNullOrEmpty(licenseXml))
			{
				return null;
			}
			var licenseFile = LicenseManager.GetLicenseFromString(licenseXml);
			return WebMapper.ToLicenseFileUi(licenseFile);
		}

		[HttpPost]
		public async Task<bool> IsTrialLicenseUsed(string machineSid)
		{
			var result = await Proxies.System.IsTrialLicenseUsedAsync(machineSid);
			return result;
		}

		[HttpPost]
		public async Task<string> GenerateChatBeaconIntegrationScript(UserUi userInfoUi)
		{
			var userInfo = WebMapper.ToUserInfo(userInfoUi);
			var result = await Proxies.Auth.GenerateChatBeaconIntegrationScriptAsync(userInfo);
			return result;
		}

		[HttpPost]
		public async Task<string?> GetBillingUrl(string machineSid)
		{
			var url = await Proxies.System.GetBillingUrlAsync(machineSid);
			return url;
		}

		[HttpPost]
		public async Task<string> UpdateLicense()
		{
			var result = await Proxies.System.UpdateLicenseAsync();

			// An empty update reply is treated as a failure and raises a plain ApiException.
			if (string.IsNullOrEmpty(result))
			{
				throw new ApiException();
			}

			// The order is verify, then store, then clear the cache; each step throws on error, so
			// a rejected license is not stored and the cache is left as it was.
			var verifyLicenseResult = await Proxies.System.VerifyLicenseAsync(result);
			ApiExceptionHelper.ThrowApiExceptionIfError(verifyLicenseResult);

			var setLicenseResult = await Proxies.System.SetLicenseAsync(result);
			ApiExceptionHelper.ThrowApiExceptionIfError(setLicenseResult);

			await InvalidateLicenseCacheAsync();

			return result;
		}

		[HttpPost]
		public async Task SetLicenseCommonSettings(bool autoRenewLicense)
		{
			// Only the auto-renew flag is sent, and the license cache is not cleared here.
			var result = await Proxies.System.SetLicenseCommonSettingsAsync(new LicenseCommonSettings { AutoRenew = autoRenewLicense });
			ApiExceptionHelper.ThrowApiExceptionIfError(result);
		}

		[HttpPost]
		public Task<bool> IsValidPhone(string phone, string countryCode)
		{
			// A null country code is passed on as an empty string.
			return Task.FromResult(PhoneNumberFormatsHelper.IsValid(phone, countryCode ?? string.Empty));
		}

		[HttpPost]
		public async Task<bool> IsValidPostalCode(string zip)
		{
			if (string.IsNullOrEmpty(zip))
			{
				return true; // Empty is typically allowed
			}

			// The pattern comes from the system's default country, not from any country the caller
			// supplies.
			var countryCode = await Proxies.RegionalDataNoSecure.GetDefaultCountryAsync();
			if (string.IsNullOrEmpty(countryCode))
			{
				return true; // No country configured, skip validation
			}

			var countries = await Proxies.RegionalDataNoSecure.GetAllCountriesAsync();
			var country = countries?.FirstOrDefault(c =>
				c.Code.Equals(countryCode, System.StringComparison.OrdinalIgnoreCase));

			// A missing country, an empty pattern, or the literal text NULL in any letter case all
			// mean there is no rule; for example, a pattern of "null" accepts any input.
			if (country == null || string.IsNullOrEmpty(country.PostalCodePattern) ||
				country.PostalCodePattern.Equals("NULL", System.StringComparison.OrdinalIgnoreCase))
			{
				return true; // No pattern defined, allow any input
			}

			// IsMatch succeeds on a match anywhere in the input unless the pattern itself is
			// anchored, and letter case is ignored.
			var regex = new Regex(country.PostalCodePattern, RegexOptions.IgnoreCase);
			return regex.IsMatch(zip);
		}

		/// <summary>
		/// Shared install path for uploaded and requested licenses: verify, store, then clear the
		/// cache, stopping at the first reported error.
		/// </summary>
		private async Task VerifyAndApplyLicense(string fileAsString)
		{
			var verifyLicenseResult = await Proxies.System.VerifyLicenseAsync(fileAsString);
			ApiExceptionHelper.ThrowApiExceptionIfError(verifyLicenseResult);

			var setLicenseResult = await Proxies.System.SetLicenseAsync(fileAsString);
			ApiExceptionHelper.ThrowApiExceptionIfError(setLicenseResult);

			await InvalidateLicenseCacheAsync();
		}

		private async Task InvalidateLicenseCacheAsync()
		{
			// The key is built from the signed-in user name, falling back to anonymous, so only
			// the calling user's cached license info is removed.
			var cacheKey = $"license_info_{User.Identity?.Name ?? "anonymous"}";
			await _cacheService.RemoveAsync(cacheKey);
		}
	}
}
