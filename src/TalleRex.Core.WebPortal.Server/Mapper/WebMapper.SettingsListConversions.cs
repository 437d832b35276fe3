/*
 * Converts whole lists between the web portal's UI-side DTOs and the enterprise server and
 * provider types, one element at a time, by passing each item to the matching single-item To...
 * converter of the same partial class. Every method has the same shape: a null-conditional Select,
 * an eager ToList, and a null-coalescing fallback to a new empty list, so callers never receive
 * null. The methods up to AsAutoMapper448 map UI lists into server-side types, and those from
 * AsAutoMapper449 on map server-side lists back into UI types. Each conversion appears as a pair
 * of methods with identical bodies, and the methods share no state.
 */
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.SchedulingGroups;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TicketBoardRouting;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.EnterpriseServer.Base.AssetManager;
using TalleRex.EnterpriseServer.Base.Bot.Policy;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using TalleRex.EnterpriseServer.Base.SkillsetDefinitions;
using TalleRex.EnterpriseServer.Base.TicketBoardRouting;
using TalleRex.Providers.Base.RemoteDesktopServices;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    private static List<RdsCollectionCustomSetting> AsAutoMapper434(List<RdsCollectionCustomSettingUi> source)
    {
        // If source is null, the ?. turns the whole Select/ToList chain into null and the ??
        // supplies a fresh empty list, so a null source and an empty source look the same to the
        // caller. A source of three settings yields a new list of three converted settings in the
        // same order.
        return source?.Select(x => ToRdsCollectionCustomSetting(x)).ToList() ?? new List<RdsCollectionCustomSetting>();
    }

    private static List<RdsServer> AsAutoMapper435(List<RdsServerUi> source)
    {
        // ToList runs ToRdsServer for every element right away, so an exception from any single
        // conversion surfaces during this call rather than later when the list is enumerated.
        return source?.Select(x => ToRdsServer(x)).ToList() ?? new List<RdsServer>();
    }

    private static List<RdsServer> AsAutoMapper436(List<RdsServerUi> source)
    {
        return source?.Select(x => ToRdsServer(x)).ToList() ?? new List<RdsServer>();
    }

    private static List<DataSetQuotaValue> AsAutoMapper437(List<DataSetQuotaValueUi> source)
    {
        // The returned list is a new List instance, so adding or removing entries in it does not
        // change the caller's source list.
        return source?.Select(x => ToDataSetQuotaValue(x)).ToList() ?? new List<DataSetQuotaValue>();
    }

    private static List<DataSetQuotaValue> AsAutoMapper438(List<DataSetQuotaValueUi> source)
    {
        return source?.Select(x => ToDataSetQuotaValue(x)).ToList() ?? new List<DataSetQuotaValue>();
    }

    private static List<GroupTask> AsAutoMapper439(List<GroupTaskUi> source)
    {
        // Count and order are kept one-to-one, with no filtering or deduplication, so duplicate
        // tasks in the source appear as duplicates in the result.
        return source?.Select(x => ToGroupTask(x)).ToList() ?? new List<GroupTask>();
    }

    private static List<GroupTask> AsAutoMapper440(List<GroupTaskUi> source)
    {
        return source?.Select(x => ToGroupTask(x)).ToList() ?? new List<GroupTask>();
    }

    private static List<AzureApplicationCatalogInfo> AsAutoMapper441(List<AzureApplicationCatalogUi> source)
    {
        // Null elements inside the list are not filtered out here; each one is handed to
        // ToAzureApplicationCatalogInfo as it is.
        return source?.Select(x => ToAzureApplicationCatalogInfo(x)).ToList() ?? new List<AzureApplicationCatalogInfo>();
    }

    private static List<AzureApplicationCatalogInfo> AsAutoMapper442(List<AzureApplicationCatalogUi> source)
    {
        return source?.Select(x => ToAzureApplicationCatalogInfo(x)).ToList() ?? new List<AzureApplicationCatalogInfo>();
    }

    private static List<McpServerPolicyItem> AsAutoMapper443(List<McpServerItemUi> source)
    {
        // The source element type is McpServerItemUi and the target is McpServerPolicyItem, so the
        // two type names differ by more than the Ui suffix.
        return source?.Select(x => ToMcpServerPolicyItem(x)).ToList() ?? new List<McpServerPolicyItem>();
    }

    private static List<McpServerPolicyItem> AsAutoMapper444(List<McpServerItemUi> source)
    {
        return source?.Select(x => ToMcpServerPolicyItem(x)).ToList() ?? new List<McpServerPolicyItem>();
    }

    private static List<RoutingRule> AsAutoMapper445(List<RoutingRuleUi> source)
    {
        return source?.Select(x => ToRoutingRule(x)).ToList() ?? new List<RoutingRule>();
    }

    private static List<RoutingRule> AsAutoMapper446(List<RoutingRuleUi> source)
    {
        return source?.Select(x => ToRoutingRule(x)).ToList() ?? new List<RoutingRule>();
    }

    private static List<SkillsetUpdateRequestSkill> AsAutoMapper447(List<SkillsetUpdateRequestSkillUi> source)
    {
        return source?.Select(x => ToSkillsetUpdateRequestSkill(x)).ToList() ?? new List<SkillsetUpdateRequestSkill>();
    }

    private static List<SkillsetUpdateRequestSkill> AsAutoMapper448(List<SkillsetUpdateRequestSkillUi> source)
    {
        return source?.Select(x => ToSkillsetUpdateRequestSkill(x)).ToList() ?? new List<SkillsetUpdateRequestSkill>();
    }

    //
    // 🔴 Archived Asset Logs to UI
    //
    private static List<ArchivedAssetLogsUi> AsAutoMapper449(List<ArchivedAssetLogs> source)
    {
        // From here on the direction reverses: server-side archived records become UI DTOs, with
        // the same null-to-empty rule.
        return source?.Select(x => ToArchivedAssetLogsUi(x)).ToList() ?? new List<ArchivedAssetLogsUi>();
    }

    private static List<ArchivedAssetLogsUi> AsAutoMapper450(List<ArchivedAssetLogs> source)
    {
        return source?.Select(x => ToArchivedAssetLogsUi(x)).ToList() ?? new List<ArchivedAssetLogsUi>();
    }

    //
    // 🔴 Archived Asset Properties To UI
    //
    private static List<ArchivedAssetPropertiesUi> AsAutoMapper451(List<ArchivedAssetProperties> source)
    {
        return source?.Select(x => ToArchivedAssetPropertiesUi(x)).ToList() ?? new List<ArchivedAssetPropertiesUi>();
    }

    private static List<ArchivedAssetPropertiesUi> AsAutoMapper452(List<ArchivedAssetProperties> source)
    {
        return source?.Select(x => ToArchivedAssetPropertiesUi(x)).ToList() ?? new List<ArchivedAssetPropertiesUi>();
    }

    //
    // 🔴 ASM Asset Properties To UI
    //
    private static IList<AssetManagerAssetPropertyUi> AsAutoMapper453(List<AssetManagerAssetProperty> source)
    {
        // Although the method is declared to return IList, the value is always a concrete
        // List<AssetManagerAssetPropertyUi>, either from ToList or from the empty fallback.
        return source?.Select(x => ToAssetManagerAssetPropertyUi(x)).ToList() ?? new List<AssetManagerAssetPropertyUi>();
    }

    private static IList<AssetManagerAssetPropertyUi> AsAutoMapper454(List<AssetManagerAssetProperty> source)
    {
        return source?.Select(x => ToAssetManagerAssetPropertyUi(x)).ToList() ?? new List<AssetManagerAssetPropertyUi>();
    }

    //
    // 🔴 ASM Asset Type Properties To UI
    //
    private static List<AssetManagerAssetTypePropertyUi> AsAutoMapper455(List<AssetManagerAssetTypeProperty> source)
    {
        // As with the other converters, a null source gives an empty list with Count 0, never
        // null.
        return source?.Select(x => ToAssetManagerAssetTypePropertyUi(x)).ToList() ?? new List<AssetManagerAssetTypePropertyUi>();
    }

    private static List<AssetManagerAssetTypePropertyUi> AsAutoMapper456(List<AssetManagerAssetTypeProperty> source)
    {
        return source?.Select(x => ToAssetManagerAssetTypePropertyUi(x)).ToList() ?? new List<AssetManagerAssetTypePropertyUi>();
    }
}
