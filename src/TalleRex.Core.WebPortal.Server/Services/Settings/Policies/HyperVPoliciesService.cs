/*
 * Builds the SCVMM DVD library policy view for a user. It loads the saved VPS policy settings and
 * fetches the library disks for a service. It then overlays the saved IsDisabled and Description
 * values onto each disk by Id. The returned settings carry the merged list in place of the stored
 * one.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Services.Settings.Policies
{
    public class HyperVPoliciesService : IScopedService
    {
        private readonly IProxyProvider _proxyProvider;
        private readonly UserSettingsService _userSettingsService;

        public HyperVPoliciesService(IProxyProvider proxyProvider, UserSettingsService userSettingsService)
        {
            _proxyProvider = proxyProvider;
            _userSettingsService = userSettingsService;
        }

        public async Task<ScvmmDvdLibraryPolicyUi> GetScvmmDvdLibraryPolicySettings(int userId, int serviceId)
        {
            var settings = await _userSettingsService.GetUserSettings<ScvmmDvdLibraryPolicyUi>(userId, UserSettings.VPS_POLICY);

            var libraryItems = (await _proxyProvider.VirtualizationServer
                .GetLibraryDisksForPolicyEditorAsync(serviceId))
                .ToArray(WebMapper.ToLibraryItemUi);

            // Merge what is already saved on the user settings into the library disks:
            // a disk that has no prior settings keeps the defaults coming from SCVMM,
            // while an already saved disk reports the persisted value.
            foreach (var item in libraryItems)
            {
                // When no disks were ever saved, every disk keeps exactly what the library call
                // returned.
                if (settings.ScvmmDvdLibrary != null)
                {
                    var itemSettings = Array.Find(settings.ScvmmDvdLibrary, i => i.Id == item.Id);
                    if (itemSettings != null)
                    {
                        item.IsDisabled = itemSettings.IsDisabled;
                        item.Description = itemSettings.Description;
                    }
                }
            }

            // Replacing the list means saved entries whose Id no longer matches any library disk
            // are left out of the result.
            settings.ScvmmDvdLibrary = libraryItems;
            return settings;
        }
    }
}
