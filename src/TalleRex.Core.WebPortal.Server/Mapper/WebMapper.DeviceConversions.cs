/*
 * Converts device, device-health statistics, imported-item and Intune setting records from the
 * enterprise server types into the portal's UI types, within the partial WebMapper class. Each
 * array helper turns a null source into an empty array. Otherwise it runs every element, in order,
 * through a per-item To converter, or through MapEnum for the band values, and returns a new array
 * of the same length. The single-object helper for the property filter model passes null through
 * instead.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using System.Linq;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Example: a source of three monthly points yields a three-element
        /// DeviceStatsMonthlyPointUi array in the same order, and a null source yields a
        /// zero-length array. Elements are handed over as they are, so a null element reaches
        /// ToDeviceStatsMonthlyPointUi unchanged.
        /// </summary>
        private static DeviceStatsMonthlyPointUi[] AsAutoMapper217(DeviceStatsMonthlyPoint[] source) => source is null ? [] : source.Select(x => ToDeviceStatsMonthlyPointUi(x)).ToArray();
        /// <summary>
        /// Band values go through MapEnum into DexBandUi rather than through a To converter, giving
        /// one enum value per element.
        /// </summary>
        private static DexBandUi[] AsAutoMapper218(DexBand[] source) => source is null ? [] : source.Select(x => MapEnum<DexBandUi>(x)).ToArray();
        private static DexCriticalEventUi[] AsAutoMapper219(DexCriticalEvent[] source) => source is null ? [] : source.Select(x => ToDexCriticalEventUi(x)).ToArray();
        private static DexCriticalEventUi[] AsAutoMapper220(DexCriticalEvent[] source) => source is null ? [] : source.Select(x => ToDexCriticalEventUi(x)).ToArray();
        private static DexIssueDetailUi[] AsAutoMapper221(DexIssueDetail[] source) => source is null ? [] : source.Select(x => ToDexIssueDetailUi(x)).ToArray();
        private static DexIssueDetailUi[] AsAutoMapper222(DexIssueDetail[] source) => source is null ? [] : source.Select(x => ToDexIssueDetailUi(x)).ToArray();
        private static DexNamedCountUi[] AsAutoMapper223(DexNamedCount[] source) => source is null ? [] : source.Select(x => ToDexNamedCountUi(x)).ToArray();
        private static DexNamedCountUi[] AsAutoMapper224(DexNamedCount[] source) => source is null ? [] : source.Select(x => ToDexNamedCountUi(x)).ToArray();
        /// <summary>
        /// ToArray enumerates the source immediately, so later changes to the source array do not
        /// alter the returned array.
        /// </summary>
        private static DriveStatsUi[] AsAutoMapper225(DriveStats[] source) => source is null ? [] : source.Select(x => ToDriveStatsUi(x)).ToArray();
        private static DriveStatsUi[] AsAutoMapper226(DriveStats[] source) => source is null ? [] : source.Select(x => ToDriveStatsUi(x)).ToArray();
        private static NetworkStatsUi[] AsAutoMapper227(NetworkStats[] source) => source is null ? [] : source.Select(x => ToNetworkStatsUi(x)).ToArray();
        private static NetworkStatsUi[] AsAutoMapper228(NetworkStats[] source) => source is null ? [] : source.Select(x => ToNetworkStatsUi(x)).ToArray();
        private static DeviceInfoUi[] AsAutoMapper229(DeviceInfo[] source) => source is null ? [] : source.Select(x => ToDeviceInfoUi(x)).ToArray();
        private static DeviceInfoUi[] AsAutoMapper230(DeviceInfo[] source) => source is null ? [] : source.Select(x => ToDeviceInfoUi(x)).ToArray();
        /// <summary>
        /// The source elements are DeviceLoadedUserInfo and the results are LoadedUserUi, converted
        /// by ToLoadedUserUi.
        /// </summary>
        private static LoadedUserUi[] AsAutoMapper231(DeviceLoadedUserInfo[] source) => source is null ? [] : source.Select(x => ToLoadedUserUi(x)).ToArray();
        private static LoadedUserUi[] AsAutoMapper232(DeviceLoadedUserInfo[] source) => source is null ? [] : source.Select(x => ToLoadedUserUi(x)).ToArray();
        /// <summary>
        /// Unlike the array helpers, a null filter model maps to null rather than to an empty
        /// object, so callers must check the result.
        /// </summary>
        private static DevicePropertyFilterModelUi AsAutoMapper233(DevicePropertyFilterModel source) => source is null ? null : ToDevicePropertyFilterModelUi(source);
        private static ImportedItemUi[] AsAutoMapper234(ImportedItem[] source) => source is null ? [] : source.Select(x => ToImportedItemUi(x)).ToArray();
        private static ImportedItemUi[] AsAutoMapper235(ImportedItem[] source) => source is null ? [] : source.Select(x => ToImportedItemUi(x)).ToArray();
        /// <summary>
        /// The result element type is written with its full namespace, and
        /// IntuneComplianceProfileSettingItem elements are converted by
        /// ToIntuneComplianceProfileSettingUi.
        /// </summary>
        private static TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceProfileSettingUi[] AsAutoMapper236(IntuneComplianceProfileSettingItem[] source) => source is null ? [] : source.Select(x => ToIntuneComplianceProfileSettingUi(x)).ToArray();
        private static TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceProfileSettingUi[] AsAutoMapper237(IntuneComplianceProfileSettingItem[] source) => source is null ? [] : source.Select(x => ToIntuneComplianceProfileSettingUi(x)).ToArray();
        private static IntuneDeviceTemplateSettingUi[] AsAutoMapper238(IntuneDeviceTemplateSetting[] source) => source is null ? [] : source.Select(x => ToIntuneDeviceTemplateSettingUi(x)).ToArray();
        private static IntuneDeviceTemplateSettingUi[] AsAutoMapper239(IntuneDeviceTemplateSetting[] source) => source is null ? [] : source.Select(x => ToIntuneDeviceTemplateSettingUi(x)).ToArray();
        /// <summary>
        /// Setting dependencies follow the same rule: a null source gives an empty array, and
        /// otherwise each dependency is converted in source order.
        /// </summary>
        private static IntuneSettingDependencyUi[] AsAutoMapper240(IntuneSettingDependency[] source) => source is null ? [] : source.Select(x => ToIntuneSettingDependencyUi(x)).ToArray();
    }
}
