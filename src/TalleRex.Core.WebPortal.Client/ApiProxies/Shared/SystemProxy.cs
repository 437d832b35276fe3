/*
 * Forwards each ISystemController call from the web client to a matching server route under
 * Shared/System, using the Post and PostNullable helpers inherited from ProxyBase. Calls with no
 * input post an empty anonymous object, and calls with one value post that value alone. Calls with
 * several values wrap them in an anonymous object whose property names come from the parameter
 * names. Results that may be absent are read with PostNullable, other results with Post, and calls
 * with no result use the untyped Post. The class declares no fields of its own, so its calls need
 * no particular order.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Radzen;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Controllers.Shared;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Shared
{
    /// <summary>
    /// Proxy for system-wide settings; every method has a twin taking a cancellation token and
    /// timeout that posts the same route and body.
    /// </summary>
    public class SystemProxy : ProxyBase<ISystemController>, ISystemController
    {
        /// <summary>
        /// Passes both dependencies unchanged to ProxyBase and does nothing else here.
        /// </summary>
        public SystemProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }
        /// <summary>
        /// pageUrl is posted as the bare string body, not wrapped in an object, so the server
        /// receives the value alone.
        /// </summary>
        public async Task<MaintenanceModeUi> GetMaintenanceMode(String pageUrl)
        {
            // Uses Post rather than PostNullable, so this call expects the server always to return
            // a maintenance state for the page.
            return await Post<MaintenanceModeUi>("Shared/System/GetMaintenanceMode", pageUrl);
        }

        /// <summary>
        /// Twin of the overload above. A null token or timeout is passed through as is, leaving its
        /// handling to the base Post.
        /// </summary>
        public async Task<MaintenanceModeUi> GetMaintenanceMode(String pageUrl, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<MaintenanceModeUi>("Shared/System/GetMaintenanceMode", pageUrl, cancellationToken, timeout);
        }

        /// <summary>
        /// Posts an empty anonymous object because this route takes no input.
        /// </summary>
        public async Task<String> GetRegionalCountry()
        {
            // Nullable because a country may not be configured; callers treat null as no regional
            // setting.
            return await PostNullable<String>("Shared/System/GetRegionalCountry", new { });
        }

        /// <summary>
        /// Same route and empty body as the overload above, still read through PostNullable so a
        /// null result survives the cancellable path.
        /// </summary>
        public async Task<String> GetRegionalCountry(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<String>("Shared/System/GetRegionalCountry", new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// Same shape as GetRegionalCountry: an empty body, with a null result allowed to come back
        /// rather than being treated as required.
        /// </summary>
        public async Task<String> GetPartnerOrganization()
        {
            return await PostNullable<String>("Shared/System/GetPartnerOrganization", new { });
        }

        public async Task<String> GetPartnerOrganization(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<String>("Shared/System/GetPartnerOrganization", new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// Returns Boolean? so an unset setting stays distinct from false, unlike the
        /// template-editing flag below.
        /// </summary>
        public async Task<Boolean?> GetIsAllowResellerToCreateCustomPlans()
        {
            return await PostNullable<Boolean?>("Shared/System/GetIsAllowResellerToCreateCustomPlans", new { });
        }

        /// <summary>
        /// Keeps the Boolean? type argument, so the unset state is kept here as well.
        /// </summary>
        public async Task<Boolean?> GetIsAllowResellerToCreateCustomPlans(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<Boolean?>("Shared/System/GetIsAllowResellerToCreateCustomPlans", new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// Uses Post with a non-nullable Boolean, so this flag has no separate unset state.
        /// </summary>
        public async Task<Boolean> GetIsAllowResellerToEditTemplates()
        {
            return await Post<Boolean>("Shared/System/GetIsAllowResellerToEditTemplates", new { });
        }

        public async Task<Boolean> GetIsAllowResellerToEditTemplates(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Shared/System/GetIsAllowResellerToEditTemplates", new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// Reads this feature flag as a plain Boolean through Post, with an empty body.
        /// </summary>
        public async Task<Boolean> IsTwilioEnabled()
        {
            return await Post<Boolean>("Shared/System/IsTwilioEnabled", new { });
        }

        public async Task<Boolean> IsTwilioEnabled(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Shared/System/IsTwilioEnabled", new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// Languages and cultures use separate routes, although both are typed as CultureInfo
        /// arrays.
        /// </summary>
        public async Task<System.Globalization.CultureInfo[]> GetSystemLanguages()
        {
            return await Post<System.Globalization.CultureInfo[]>("Shared/System/GetSystemLanguages", new { });
        }

        public async Task<System.Globalization.CultureInfo[]> GetSystemLanguages(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<System.Globalization.CultureInfo[]>("Shared/System/GetSystemLanguages", new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// Same request shape as GetSystemLanguages; only the route differs.
        /// </summary>
        public async Task<System.Globalization.CultureInfo[]> GetSystemCultures()
        {
            return await Post<System.Globalization.CultureInfo[]>("Shared/System/GetSystemCultures", new { });
        }

        public async Task<System.Globalization.CultureInfo[]> GetSystemCultures(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<System.Globalization.CultureInfo[]>("Shared/System/GetSystemCultures", new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// Its String result has the same type as the machineSid parameter of GetBillingUrl and
        /// IsTrialLicenseUsed, which post that string as their whole body.
        /// </summary>
        public async Task<String> GetMachineSid()
        {
            return await Post<String>("Shared/System/GetMachineSid", new { });
        }

        public async Task<String> GetMachineSid(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<String>("Shared/System/GetMachineSid", new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// includeAccountManagementQuotas defaults to false only on this overload; the cancellable
        /// one requires it explicitly.
        /// </summary>
        public async Task<LicenseFileUi> GetCurrentLicense(Boolean includeQuotas, Boolean includeAccountManagementQuotas = false)
        {
            // Null here means no license is installed, so callers must handle a missing license.
            return await PostNullable<LicenseFileUi>("Shared/System/GetCurrentLicense", new { includeQuotas, includeAccountManagementQuotas });
        }

        /// <summary>
        /// Both flags are always sent, so the anonymous body has the same two properties on either
        /// overload. Example: GetCurrentLicense(true) posts includeQuotas true and
        /// includeAccountManagementQuotas false.
        /// </summary>
        public async Task<LicenseFileUi> GetCurrentLicense(Boolean includeQuotas, Boolean includeAccountManagementQuotas, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<LicenseFileUi>("Shared/System/GetCurrentLicense", new { includeQuotas, includeAccountManagementQuotas }, cancellationToken, timeout);
        }

        /// <summary>
        /// The machine SID is sent as a bare string body, matching the value GetMachineSid returns.
        /// </summary>
        public async Task<String> GetBillingUrl(String machineSid)
        {
            return await PostNullable<String>("Shared/System/GetBillingUrl", machineSid);
        }

        /// <summary>
        /// Same bare-string body as the overload above, with the token and timeout added.
        /// </summary>
        public async Task<String> GetBillingUrl(String machineSid, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<String>("Shared/System/GetBillingUrl", machineSid, cancellationToken, timeout);
        }

        /// <summary>
        /// Apart from GetMachineSid, this is the only String-returning call here read through Post
        /// rather than PostNullable.
        /// </summary>
        public async Task<String> UpdateLicense()
        {
            return await Post<String>("Shared/System/UpdateLicense", new { });
        }

        public async Task<String> UpdateLicense(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<String>("Shared/System/UpdateLicense", new { }, cancellationToken, timeout);
        }

        public async Task SetLicenseCommonSettings(Boolean autoRenewLicense)
        {
            // A bare Boolean body; the server must bind it as a single value, not an object.
            await Post("Shared/System/SetLicenseCommonSettings", autoRenewLicense);
        }

        /// <summary>
        /// Same bare Boolean body as the overload above, with the token and timeout added.
        /// </summary>
        public async Task SetLicenseCommonSettings(Boolean autoRenewLicense, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Shared/System/SetLicenseCommonSettings", autoRenewLicense, cancellationToken, timeout);
        }

        /// <summary>
        /// Shares the license auto-renew subject with SetLicenseCommonSettings, but it reads with
        /// an empty body and returns a non-nullable Boolean.
        /// </summary>
        public async Task<Boolean> GetLicenseAutoRenewSetting()
        {
            return await Post<Boolean>("Shared/System/GetLicenseAutoRenewSetting", new { });
        }

        public async Task<Boolean> GetLicenseAutoRenewSetting(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Shared/System/GetLicenseAutoRenewSetting", new { }, cancellationToken, timeout);
        }

        public async Task UploadLicense(Byte[] file)
        {
            // The license file bytes go as the body directly, and how they are serialized depends
            // on the base Post.
            await Post("Shared/System/UploadLicense", file);
        }

        /// <summary>
        /// Same raw byte-array body as the overload above, with the token and timeout added.
        /// </summary>
        public async Task UploadLicense(Byte[] file, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Shared/System/UploadLicense", file, cancellationToken, timeout);
        }

        /// <summary>
        /// Untyped Post with an empty body, so the call completes with no result to inspect.
        /// </summary>
        public async Task DeleteLicense()
        {
            await Post("Shared/System/DeleteLicense", new { });
        }

        public async Task DeleteLicense(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Shared/System/DeleteLicense", new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// Free requests return nothing, while premium requests return a LicenseResult the caller
        /// must inspect.
        /// </summary>
        public async Task RequestFreeLicense(LicenseFileUi model)
        {
            await Post("Shared/System/RequestFreeLicense", model);
        }

        /// <summary>
        /// Posts the whole model as the body, as the overload above does.
        /// </summary>
        public async Task RequestFreeLicense(LicenseFileUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Shared/System/RequestFreeLicense", model, cancellationToken, timeout);
        }

        public async Task<LicenseResult> RequestPremiumLicense(LicenseFileUi model)
        {
            return await Post<LicenseResult>("Shared/System/RequestPremiumLicense", model);
        }

        /// <summary>
        /// Same model body as the free request, but the LicenseResult is read through Post, so it
        /// is not treated as optional.
        /// </summary>
        public async Task<LicenseResult> RequestPremiumLicense(LicenseFileUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<LicenseResult>("Shared/System/RequestPremiumLicense", model, cancellationToken, timeout);
        }

        /// <summary>
        /// The quota array is read through Post, not PostNullable, unlike the license lookups
        /// around it.
        /// </summary>
        public async Task<LicenseFileQuotaUi[]> GetAccountManagementQuotas()
        {
            return await Post<LicenseFileQuotaUi[]>("Shared/System/GetAccountManagementQuotas", new { });
        }

        public async Task<LicenseFileQuotaUi[]> GetAccountManagementQuotas(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<LicenseFileQuotaUi[]>("Shared/System/GetAccountManagementQuotas", new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// Uses PostNullable like GetCurrentLicense, but posts an empty body, so no quota flags can
        /// be chosen.
        /// </summary>
        public async Task<LicenseFileUi> GetExistedLicense()
        {
            return await PostNullable<LicenseFileUi>("Shared/System/GetExistedLicense", new { });
        }

        public async Task<LicenseFileUi> GetExistedLicense(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<LicenseFileUi>("Shared/System/GetExistedLicense", new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// The machine SID goes as the bare string body, the same way GetBillingUrl sends it, but
        /// the answer is a required Boolean.
        /// </summary>
        public async Task<Boolean> IsTrialLicenseUsed(String machineSid)
        {
            return await Post<Boolean>("Shared/System/IsTrialLicenseUsed", machineSid);
        }

        public async Task<Boolean> IsTrialLicenseUsed(String machineSid, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Shared/System/IsTrialLicenseUsed", machineSid, cancellationToken, timeout);
        }

        /// <summary>
        /// The script comes back as a string built on the server from the given user; null means
        /// none is produced.
        /// </summary>
        public async Task<String> GenerateChatBeaconIntegrationScript(UserUi userInfo)
        {
            return await PostNullable<String>("Shared/System/GenerateChatBeaconIntegrationScript", userInfo);
        }

        /// <summary>
        /// Same user body and nullable read as the overload above, with the token and timeout
        /// added.
        /// </summary>
        public async Task<String> GenerateChatBeaconIntegrationScript(UserUi userInfo, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<String>("Shared/System/GenerateChatBeaconIntegrationScript", userInfo, cancellationToken, timeout);
        }

        /// <summary>
        /// Phone and country code go together so the server can check the number against that
        /// country's rules.
        /// </summary>
        public async Task<Boolean> IsValidPhone(String phone, String countryCode)
        {
            return await Post<Boolean>("Shared/System/IsValidPhone", new { phone, countryCode });
        }

        /// <summary>
        /// Example: IsValidPhone(phone, countryCode) posts one object with two properties named
        /// phone and countryCode, whereas IsValidPostalCode posts its zip as a bare string.
        /// </summary>
        public async Task<Boolean> IsValidPhone(String phone, String countryCode, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Shared/System/IsValidPhone", new { phone, countryCode }, cancellationToken, timeout);
        }

        /// <summary>
        /// Only the postal code is sent, with no country, so any country context must come from the
        /// server side.
        /// </summary>
        public async Task<Boolean> IsValidPostalCode(String zip)
        {
            return await Post<Boolean>("Shared/System/IsValidPostalCode", zip);
        }

        /// <summary>
        /// Same bare-string body as the overload above, with the token and timeout added.
        /// </summary>
        public async Task<Boolean> IsValidPostalCode(String zip, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<Boolean>("Shared/System/IsValidPostalCode", zip, cancellationToken, timeout);
        }
    }
}
