/*
 * Exposes authorized POST endpoints that read and save a user's Hyper-V VPS policy, with every
 * stored value under the single settings key UserSettings.VPS_POLICY. The general, DVD library and
 * SCVMM DVD library views are different DTOs read from that same key. Each save loads the whole
 * VirtualPrivateServersPolicyModel, changes only its own part, and writes the full model back with
 * CurrentControl. The remaining endpoints ask the virtualization server proxy about VPS services
 * and library disks and map the results to UI types.
 */
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Server.Services.Settings.Policies;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Mvc;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies
{
    [ApiController]
    [Route("api/Settings/Policies/[controller]/[action]")]
    [Authorize]
    public class HyperVPoliciesController : ControllerBaseExt, IHyperVPoliciesController
    {
        /// <summary>
        /// Used only to read SCVMM DVD library settings for a given service; all writes go through
        /// _userSettingsService.
        /// </summary>
        private readonly HyperVPoliciesService _hyperVPoliciesService;
        private readonly UserSettingsService _userSettingsService;

        /// <summary>
        /// Passed to every UpdateUserSettings call in this controller, so all saves here are made
        /// under the same control value.
        /// </summary>
        private static Control CurrentControl =>
            Control.UserAccountPolicySettings_EditSettings;

        public HyperVPoliciesController(
            IProxyProvider proxies,
            AuthorizedUserProvider authorizedUser,
            UserSettingsService userSettingsService,
            HyperVPoliciesService hyperVPoliciesService
        ) : base(proxies, authorizedUser)
        {
            _userSettingsService = userSettingsService;
            _hyperVPoliciesService = hyperVPoliciesService;
        }

        [HttpPost]
        public async Task<VirtualPrivateServersPolicyUi> GetHyperVPolicySettings(int userId)
        {
            // The same VPS_POLICY key is read as DvdLibraryPolicyUi in
            // GetDVDLibraryPolicySettings, so both endpoints are projections of one stored policy.
            var settings = await _userSettingsService.GetUserSettings<VirtualPrivateServersPolicyUi>(
                userId, UserSettings.VPS_POLICY);

            return settings;
        }

        [HttpPost]
        public async Task<VirtualPrivateServersPolicyUi> GetHyperVPolicySettingsByPackageId(int packageId)
        {
            // Policies are stored per user, so the package is resolved to its owner and the
            // user-based read does the rest.
            var package = await Proxies.Packages.GetPackageAsync(packageId);
            return await GetHyperVPolicySettings(package.UserId);
        }

        [HttpPost]
        public async Task<VirtualPrivateServersPolicyUi> SaveHyperVPolicySettings(
            int userId, VirtualPrivateServersPolicyUi model)
        {
            // The full stored model is loaded rather than built from the UI model, so the write
            // below sends back everything that was loaded, with only the mapper's changes applied.
            var policyModel = await _userSettingsService.GetUserSettings<Dto.Settings.Policies.HyperV.VirtualPrivateServersPolicyModel>(userId, UserSettings.VPS_POLICY);
            
            // The mapper receives both the incoming model and the loaded one; the loaded instance
            // is the one written back.
            WebMapper.UpdateVirtualPrivateServersPolicyModel(model, policyModel);
            
            await _userSettingsService.UpdateUserSettings(userId, UserSettings.VPS_POLICY,
                policyModel, CurrentControl);
            
            // Returns a fresh read after the write, so the caller gets what storage now holds
            // rather than an echo of its own input.
            return await GetHyperVPolicySettings(userId);
        }

        [HttpPost]
        public async Task<DvdLibraryPolicyUi> GetDVDLibraryPolicySettings(int userId)
        {
            var settings = await _userSettingsService.GetUserSettings<DvdLibraryPolicyUi>(userId, UserSettings.VPS_POLICY);
            return settings;
        }

        [HttpPost]
        public async Task<DvdLibraryPolicyUi> SaveDVDLibraryPolicySettings(
            int userId, DvdLibraryPolicyUi model)
        {
            // Throws before anything is loaded or written when the request carries no model.
            ArgumentNullException.ThrowIfNull(model, nameof(model));

            var policyModel = await _userSettingsService.GetUserSettings<Dto.Settings.Policies.HyperV.VirtualPrivateServersPolicyModel>(userId, UserSettings.VPS_POLICY);

            // Only these two fields are replaced; every other part of the stored VPS policy keeps
            // its loaded value.
            policyModel.DvdLibrary = model.DvdLibrary;
            policyModel.DvdLibraryPath = model.DvdLibraryPath;

            await _userSettingsService.UpdateUserSettings(userId, UserSettings.VPS_POLICY,
                            policyModel, CurrentControl);
            return await GetDVDLibraryPolicySettings(userId);
        }

        /// <summary>
        /// Возвращает настройки политики SCVMM DVD-библиотеки для указанного Hyper-V сервиса.
        /// </summary>
        /// <param name="userId">ID пользователя</param>
        /// <param name="serviceId">ID сервиса Hyper-V</param>
        /// <returns>Настройки политики SCVMM DVD-библиотеки</returns>
        [HttpPost]
        public async Task<ScvmmDvdLibraryPolicyUi> GetScvmmDvdLibraryPolicySettings(
            int userId, int serviceId)
        {
            var result = await _hyperVPoliciesService.GetScvmmDvdLibraryPolicySettings(userId, serviceId);
            return result;
        }

        /// <summary>
        /// Сохраняет настройки политики SCVMM DVD-библиотеки.
        /// </summary>
        /// <param name="userId">ID пользователя</param>
        /// <param name="model">Модель настроек политики</param>
        [HttpPost]
        public async Task SaveScvmmDvdLibraryPolicySettings(
            int userId,
            ScvmmDvdLibraryPolicyUi model)
        {
            ArgumentNullException.ThrowIfNull(model, nameof(model));

            var policyModel = await _userSettingsService.GetUserSettings<Dto.Settings.Policies.HyperV.VirtualPrivateServersPolicyModel>(userId, UserSettings.VPS_POLICY);
            // Only the SCVMM DVD library field changes. Unlike the other save methods, this one
            // returns nothing and does not re-read.
            policyModel.ScvmmDvdLibrary = model.ScvmmDvdLibrary;

            await _userSettingsService.UpdateUserSettings(userId, UserSettings.VPS_POLICY,
                policyModel, CurrentControl);
        }

        /// <summary>
        /// Проверяет, видны ли библиотеки в политиках Hyper-V.
        /// Библиотеки видны если пользователь - администратор И есть хотя бы один VPS сервис.
        /// </summary>
        /// <returns>true если библиотеки видны, false если скрыты</returns>
        [HttpPost]
        public async Task<bool> IsLibrariesVisible()
        {
            // Uses the effective user, so the role check applies to whoever the session currently
            // acts as.
            var user = await AuthorizedUser.GetEffectiveUser();
            
            // Проверяем, что пользователь - администратор
            if (user.Role != UserRole.Administrator)
                return false;

            // Проверяем, есть ли хотя бы один VPS сервис
            var vpsServices = await Proxies.VirtualizationServer.GetAllVPSServicesAsync();
            // An empty service list gives false even for an administrator.
            return vpsServices.Length > 0;
        }

        /// <summary>
        /// Получает список образов дисков из библиотеки для редактора политик.
        /// </summary>
        /// <param name="serviceId">ID сервиса Hyper-V/SCVMM</param>
        /// <returns>Массив LibraryItemUi с найденными образами</returns>
        [HttpPost]
        public async Task<LibraryItemUi[]> GetLibraryDisksForPolicyEditor(int serviceId)
        {
            var items = await Proxies.VirtualizationServer.GetLibraryDisksForPolicyEditorAsync(serviceId);
            // Each item returned by the proxy is converted with ToLibraryItemUi into the result
            // array.
            return WebMapper.ToArray(items, WebMapper.ToLibraryItemUi);
        }

        /// <summary>
        /// Получает список сервисов с расширенной поддержкой DVD библиотек.
        /// </summary>
        /// <returns>Массив ServiceInfoUi с сервисами, поддерживающими расширенную поддержку DVD библиотек</returns>
        [HttpPost]
        public async Task<ServiceInfoUi[]> GetServicesWithExtendedDvdSupport()
        {
            var services = await Proxies.VirtualizationServer.GetServicesWithExtendedDvdSupportAsync();
            // Each service returned by the proxy is converted with ToServiceInfoUi into the result
            // array.
            return WebMapper.ToArray(services, WebMapper.ToServiceInfoUi);
        }

    }
}
