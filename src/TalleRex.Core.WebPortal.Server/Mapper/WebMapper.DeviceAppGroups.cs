namespace TalleRex.Core.WebPortal.Server.Mapper
{
    using TalleRex.Core.WebPortal.Server.Mapper;
    using Riok.Mapperly.Abstractions;

    /// <summary>
    /// Minimal Mapperly mapper for EnterpriseServer-derived models to WebPortal UI DTOs.
    /// </summary>
    public static partial class WebMapper
    {
        /// <summary>
        /// Maps an AppControl app group summary to the WebPortal DTO.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi? ToDeviceAppGroupUi(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo? source)
        {
            // Null in gives null out; the generated core mapper below takes a non-nullable source,
            // so this check has to come before it.
            if (source == null)
            {
                return null;
            }

            // The core mapper creates the destination and copies every member except RiskLevel,
            // which is set on the next line. Keep this order: setting RiskLevel first would have
            // nothing to write to.
            var destination = ToDeviceAppGroupUiCore(source);
            // RiskLevel is converted by hand, through Safe, instead of by Mapperly. The enum cast
            // does not check that the number names a RiskLevelUi member. For example, 2 becomes
            // the member whose value is 2, and a value with no member still comes through as that
            // number.
            destination.RiskLevel = Safe(() => (TalleRex.Core.WebPortal.Dto.Settings.RiskLevelUi)source.RiskLevel);
            return destination;
        }

        /// <summary>
        /// RiskLevel is excluded on both the source and the target side. This stops Mapperly from
        /// generating its own conversion or flagging the member as unmapped, which leaves the
        /// public wrapper as the only place that sets it. If a member is added to either type, it
        /// needs a MapProperty or ignore attribute here too.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo.RiskLevel))]
        [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi.Id), nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo.Id))]
        [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi.Name), nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo.Name))]
        [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi.Description), nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo.Description))]
        [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi.AppCount), nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo.AppCount))]
        [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi.AppNames), nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo.AppNames))]
        [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi.LastUpdated), nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo.LastUpdated))]
        [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi.RiskLevel))]
        private static partial TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi ToDeviceAppGroupUiCore(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo source);

        /// <summary>
        /// Maps an AppControl app group DTO to the EnterpriseServer model.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo? ToDeviceAppGroupInfo(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi? source)
        {
            // Same null rule as the other direction: a null DTO maps to null, and the core mapper
            // is never called with null.
            if (source == null)
            {
                return null;
            }

            // Like the reverse mapping, all members except RiskLevel are copied here, and
            // RiskLevel is filled in afterwards.
            var destination = ToDeviceAppGroupInfoCore(source);
            // This is the inverse of the cast in ToDeviceAppGroupUi, so a round trip keeps the
            // underlying number. For example, a RiskLevelUi with value 2 is stored as 2 and read
            // back as the same member.
            destination.RiskLevel = Safe(() => (int)source.RiskLevel);
            return destination;
        }

        /// <summary>
        /// RiskLevel is ignored on both sides so that only the wrapper's cast writes it. Any change
        /// to the RiskLevel conversion should be made in both directions, or round trips will stop
        /// matching.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi.RiskLevel))]
        [MapProperty(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo.Id), nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi.Id))]
        [MapProperty(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo.Name), nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi.Name))]
        [MapProperty(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo.Description), nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi.Description))]
        [MapProperty(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo.AppCount), nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi.AppCount))]
        [MapProperty(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo.AppNames), nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi.AppNames))]
        [MapProperty(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo.LastUpdated), nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi.LastUpdated))]
        [MapperIgnoreTarget(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo.RiskLevel))]
        private static partial TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupInfo ToDeviceAppGroupInfoCore(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupUi source);

        /// <summary>
        /// Maps an AppControl membership entry to the WebPortal DTO.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupMembershipUi? ToDeviceAppGroupMembershipUi(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupAppInfo? source)
        {
            // A null membership entry maps to null before the non-nullable core mapper is reached.
            if (source == null)
            {
                return null;
            }

            // The core mapper copies AppName, GroupId and GroupName. Both risk-level members are
            // left out of it.
            var destination = ToDeviceAppGroupMembershipUiCore(source);
            // The entry's own RiskLevel is set here, using the same unchecked numeric cast as the
            // app group mapping; GroupRiskLevel is a number on both sides.
            destination.RiskLevel = Safe(() => (TalleRex.Core.WebPortal.Dto.Settings.RiskLevelUi)source.RiskLevel);
            destination.GroupRiskLevel = Safe(() => source.GroupRiskLevel);
            return destination;
        }

        /// <summary>
        /// GroupRiskLevel is excluded from generation on both sides, as RiskLevel is, so Mapperly
        /// neither maps it nor reports it. It is set in ToDeviceAppGroupMembershipUi instead.
        /// </summary>
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupAppInfo.RiskLevel))]
        [MapperIgnoreSource(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupAppInfo.GroupRiskLevel))]
        [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupMembershipUi.AppName), nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupAppInfo.AppName))]
        [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupMembershipUi.GroupId), nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupAppInfo.GroupId))]
        [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupMembershipUi.GroupName), nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupAppInfo.GroupName))]
        [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupMembershipUi.RiskLevel))]
        [MapperIgnoreTarget(nameof(TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupMembershipUi.GroupRiskLevel))]
        private static partial TalleRex.Core.WebPortal.Dto.Settings.DeviceAppGroupMembershipUi ToDeviceAppGroupMembershipUiCore(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAppGroupAppInfo source);

        /// <summary>
        /// Maps Windows Agent Intune quick-config values from ES.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.WindowsAgentIntuneDeploySettingsViewUi? ToWindowsAgentIntuneDeploySettingsViewUi(TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAgentIntuneDeploySettingsView? source);

        /// <summary>
        /// Maps Windows Agent Intune quick-config values to ES.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.WindowsAgentIntuneDeploySettingsView? ToWindowsAgentIntuneDeploySettingsView(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.WindowsAgentIntuneDeploySettingsViewUi? source);

        /// <summary>
        /// Maps <see cref="TalleRex.EnterpriseServer.Base.WindowsAgent.DevicePropertyFilterModel"/> to <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DevicePropertyFilterModelUi"/>.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DevicePropertyFilterModelUi? ToDevicePropertyFilterModelUi(TalleRex.EnterpriseServer.Base.WindowsAgent.DevicePropertyFilterModel? source);

        /// <summary>
        /// Maps <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DevicePropertyFilterModelUi"/> to <see cref="TalleRex.EnterpriseServer.Base.WindowsAgent.DevicePropertyFilterModel"/>.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.DevicePropertyFilterModel? ToDevicePropertyFilterModel(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DevicePropertyFilterModelUi? source);

        /// <summary>
        /// Maps <see cref="TalleRex.EnterpriseServer.Base.WindowsAgent.DevicesFilterPaged"/> to <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceTablePagedFilter"/>.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceTablePagedFilter? ToDeviceTablePagedFilter(TalleRex.EnterpriseServer.Base.WindowsAgent.DevicesFilterPaged? source);

        /// <summary>
        /// Maps <see cref="TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceTablePagedFilter"/> to <see cref="TalleRex.EnterpriseServer.Base.WindowsAgent.DevicesFilterPaged"/>.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.DevicesFilterPaged? ToDevicesFilterPaged(this TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceTablePagedFilter? source);

        /// <summary>
        /// Maps the non-paged parent filter base of a paged Windows Agent device query.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceTablePagedFilter? ToDeviceTablePagedFilter(TalleRex.EnterpriseServer.Base.WindowsAgent.DevicesFilter? source);

        /// <summary>
        /// Maps the non-paged parent filter base used by EnterpriseServer device paging.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static partial TalleRex.EnterpriseServer.Base.WindowsAgent.DevicesFilter? ToDevicesFilter(this TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceTablePagedFilter? source);

        /// <summary>
        /// Maps WindowsAgent settings profile summary to the portal row DTO.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.WinAgentSettingsDataModelUi? ToWinAgentSettingsDataModelUi(TalleRex.EnterpriseServer.Base.WindowsAgent.WinAgentSettingsDataModel? source);

        /// <summary>
        /// Maps WindowsAgent device row to settings page device row DTO.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        [MapProperty(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceInfo.ID), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.SettingsPageDeviceRow.Id))]
        [MapProperty(nameof(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceInfo.ItemID), nameof(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.SettingsPageDeviceRow.ItemId))]
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.SettingsPageDeviceRow? ToSettingsPageDeviceRow(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceInfo? source);

        /// <summary>
        /// Maps Defender criticality enum to UI DTO.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceDefenderCriticalityLevelUi ToDeviceDefenderCriticalityLevelUi(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceDefenderCriticalityLevel source);

        /// <summary>
        /// Maps Defender stats to UI DTO.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceDefenderStatsUi? ToDeviceDefenderStatsUi(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceDefenderStats? source);

        /// <summary>
        /// Maps a DEX event entry to UI DTO.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceDexEventUi? ToDeviceDexEventUi(TalleRex.EnterpriseServer.Base.WindowsAgent.Base.DeviceDexEvent? source);

        /// <summary>
        /// Maps Defender vulnerability to UI DTO.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceDefenderVulnerabilityUi? ToDeviceDefenderVulnerabilityUi(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceDefenderVulnerability? source);

        /// <summary>
        /// Maps Defender recommendation to UI DTO.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceDefenderRecommendationUi? ToDeviceDefenderRecommendationUi(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceDefenderRecommendation? source);

        /// <summary>
        /// Maps AzureAD migration log info to UI DTO.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceAzureAdMigrationLogUi? ToDeviceAzureAdMigrationLogUi(TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceAzureAdMigrationLogInfo? source);

        /// <summary>
        /// Maps diagnostic bundle info to UI DTO.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceDiagnosticBundleUi? ToDeviceDiagnosticBundleUi(TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics.DeviceDiagnosticBundleInfo? source);

        /// <summary>
        /// Maps EnterpriseServer diagnosis evidence to WebPortal UI DTO.
        /// </summary>
        /// <param name="source">The source object.</param>
        /// <returns>The mapped object.</returns>
        public static partial TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DiagnosisEvidenceUi? ToDiagnosisEvidenceUi(TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics.DiagnosisEvidence? source);
    }
}
