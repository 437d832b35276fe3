using System.Collections.Generic;
using System.Globalization;
using Riok.Mapperly.Abstractions;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.VeeamO365;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;
using TalleRex.Providers.Base.RemoteDesktopServices;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// Mappings that the mapper files name (Use = nameof(...)) but declare nowhere; Mapperly writes their bodies.
/// </summary>
public static partial class WebMapper
{
    // Format of the setting values that WebMapper.68, .69 and .73 read and write (culture); invariant, as .74 and .129 write theirs.
    private static readonly CultureInfo culture = CultureInfo.InvariantCulture;

    // PackageContext.QuotasArray -> PackageContextUi.QuotasArray (WebMapper.116)
    private static partial List<QuotaValueInfoUi> MapToListOfQuotaValueInfoUi(QuotaValueInfo[] source);

    // VeeamO365ReportObjectRow(Ui) Result/Category/ObjectType (WebMapper.136); by value, as ToBackupReportEventResultTypeUi in WebMapper.35
    [MapEnum(EnumMappingStrategy.ByValue)]
    private static partial BackupReportObjectResult ToStatusEventTypeRc(BackupReportEventResultTypeUi source);

    [MapEnum(EnumMappingStrategy.ByValue)]
    private static partial BackupReportEventResultTypeUi ToBackupReportEventResultTypeUiRc(BackupReportObjectResult source);

    [MapEnum(EnumMappingStrategy.ByValue)]
    private static partial BackupReportObjectCategory ToVeeamEventCategoryRc(BackupReportObjectCategoryUi source);

    [MapEnum(EnumMappingStrategy.ByValue)]
    private static partial BackupReportObjectCategoryUi ToVeeamEventCategoryUiRc(BackupReportObjectCategory source);

    [MapEnum(EnumMappingStrategy.ByValue)]
    private static partial VeeamO365ObjectType ToVeeamObjectTypeRc(VeeamO365ObjectTypeUi source);

    [MapEnum(EnumMappingStrategy.ByValue)]
    private static partial VeeamO365ObjectTypeUi ToVeeamObjectTypeUiRc(VeeamO365ObjectType source);

    // RemoteApplication(Ui).CommandLineSettings, non-nullable on both sides: WebMapper.115 declares only the
    // nullable pair, whose nullable result Mapperly would assign to the non-nullable property
    [UserMapping(Default = true)]
    private static partial CommandLineSettingsUi ToCommandLineSettingsUiRc(CommandLineSettings source);

    [UserMapping(Default = true)]
    private static partial CommandLineSettings ToCommandLineSettingsRc(CommandLineSettingsUi source);

    // Holds the stored settings whose partner type ToAzureCspPolicyFullModel (WebMapper.128) reads: the
    // billing policy's partner-type position, as AzurePolicy parses it, by number.
    private sealed class CloudPartnerTypeMapper
    {
        public TalleRex.EnterpriseServer.Base.Users.UserSettings userSettings;

        public TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.CloudSolutionPartnerType GetPartnerType() =>
            (TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.CloudSolutionPartnerType)new TalleRex.EnterpriseServer.Base.Azure.AzurePolicy(userSettings).PartnerType;
    }
}
