/*
 * Converts web portal DTOs into the enterprise server and provider types, one small static helper
 * per source and target pair. Array helpers run each element through its matching To… converter
 * via LINQ Select, keeping input order. Nullable enum helpers pass the unwrapped value to MapEnum.
 * A null input never produces null: arrays become empty arrays or lists, and enums fall back to
 * the target type's default. The helpers share no state, so they can be called in any order.
 */
using System.Linq;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Null input becomes an empty array, so callers can loop over the result without a null check.
    /// Otherwise Select converts each item lazily, and ToArray forces that conversion right away.
    /// For example, three settings in give three items out, in the same order.
    /// </summary>
    static TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneComplianceProfileSettingItem[] AsAutoMapper69(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneComplianceProfileSettingUi[]? source)
        => ((source is not null) ? source.Select(x => ToIntuneComplianceProfileSettingItem(x)).ToArray() : []);
    /// <summary>
    /// A null ownership type maps to default(IntuneDeviceOwnershipType), which is the enum member
    /// whose numeric value is zero. A non-null value is unwrapped with .Value before it reaches
    /// MapEnum.
    /// </summary>
    static TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneDeviceOwnershipType AsAutoMapper70(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneDeviceOwnershipTypeUi? source)
        => ((source is not null) ? MapEnum<TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneDeviceOwnershipType>(source.Value) : default(TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneDeviceOwnershipType));
    /// <summary>
    /// Produces the same array as the next helper for the same input, since both convert each
    /// template setting with ToIntuneDeviceTemplateSetting.
    /// </summary>
    static TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneDeviceTemplateSetting[] AsAutoMapper71(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneDeviceTemplateSettingUi[]? source)
        => ((source is not null) ? source.Select(x => ToIntuneDeviceTemplateSetting(x)).ToArray() : []);
    static TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneDeviceTemplateSetting[] AsAutoMapper72(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneDeviceTemplateSettingUi[]? source)
        => ((source is not null) ? source.Select(x => ToIntuneDeviceTemplateSetting(x)).ToArray() : []);
    /// <summary>
    /// Null yields an empty dependency array. Otherwise each element goes through
    /// ToIntuneSettingDependency, with the same output as AsAutoMapper74.
    /// </summary>
    static TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneSettingDependency[] AsAutoMapper73(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneSettingDependencyUi[]? source)
        => ((source is not null) ? source.Select(x => ToIntuneSettingDependency(x)).ToArray() : []);
    static TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneSettingDependency[] AsAutoMapper74(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneSettingDependencyUi[]? source)
        => ((source is not null) ? source.Select(x => ToIntuneSettingDependency(x)).ToArray() : []);
    /// <summary>
    /// The target here is the server-side IntuneSettingsPlatformType. The next helper reads the
    /// same UI enum but feeds a different target enum to MapEnum.
    /// </summary>
    static TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneSettingsPlatformType AsAutoMapper75(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneSettingsPlatformTypeUi? source)
        => ((source is not null) ? MapEnum<TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneSettingsPlatformType>(source.Value) : default(TalleRex.EnterpriseServer.Base.WindowsAgent.IntuneSettingsPlatformType));
    /// <summary>
    /// Takes the same IntuneSettingsPlatformTypeUi input as AsAutoMapper75 but returns the
    /// provider's IntuneComplianceProfilePlatform. Null gives that enum's zero value.
    /// </summary>
    static TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneComplianceProfilePlatform AsAutoMapper76(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneSettingsPlatformTypeUi? source)
        => ((source is not null) ? MapEnum<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneComplianceProfilePlatform>(source.Value) : default(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneComplianceProfilePlatform));
    /// <summary>
    /// A missing ring mode becomes default(ProcessRingMode) rather than null, because the return
    /// type is a non-nullable enum.
    /// </summary>
    static TalleRex.EnterpriseServer.Base.WindowsAgent.ProcessRingMode AsAutoMapper77(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.ProcessRingModeUi? source)
        => ((source is not null) ? MapEnum<TalleRex.EnterpriseServer.Base.WindowsAgent.ProcessRingMode>(source.Value) : default(TalleRex.EnterpriseServer.Base.WindowsAgent.ProcessRingMode));
    /// <summary>
    /// Each UI account is converted with ToExchangeAccount. A null array gives an empty array, and
    /// AsAutoMapper79 returns an identical result.
    /// </summary>
    static TalleRex.Providers.Base.HostedSolution.ExchangeAccount[] AsAutoMapper78(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountUi[]? source)
        => ((source is not null) ? source.Select(x => ToExchangeAccount(x)).ToArray() : []);
    static TalleRex.Providers.Base.HostedSolution.ExchangeAccount[] AsAutoMapper79(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountUi[]? source)
        => ((source is not null) ? source.Select(x => ToExchangeAccount(x)).ToArray() : []);
    /// <summary>
    /// Builds a List instead of an array. A null source gives a new empty list, so the caller
    /// always gets its own list that it can add to.
    /// </summary>
    static System.Collections.Generic.List<TalleRex.Providers.Base.HostedSolution.ExchangeAccount> AsAutoMapper80(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountUi[]? source)
        => ((source is not null) ? source.Select(x => ToExchangeAccount(x)).ToList() : new System.Collections.Generic.List<TalleRex.Providers.Base.HostedSolution.ExchangeAccount>());
    /// <summary>
    /// Mapperly's UserMapping with Default = true makes this the mapping that generated code picks
    /// for ExchangeAccountUi[] to List&lt;ExchangeAccount&gt;. The parameter is declared
    /// non-nullable, yet the body still turns null into an empty list.
    /// </summary>
    [Riok.Mapperly.Abstractions.UserMapping(Default = true)]
    static System.Collections.Generic.List<TalleRex.Providers.Base.HostedSolution.ExchangeAccount> AsAutoMapper81(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountUi[] source)
        => ((source is not null) ? source.Select(x => ToExchangeAccount(x)).ToList() : new System.Collections.Generic.List<TalleRex.Providers.Base.HostedSolution.ExchangeAccount>());
    /// <summary>
    /// A null SDP field type maps to the zero-valued member of the server's
    /// ManageEngineSdpMappingFieldType. AsAutoMapper83 does the same for the mapping type.
    /// </summary>
    static TalleRex.EnterpriseServer.Base.ManageEngine.Mapping.ManageEngineSdpMappingFieldType AsAutoMapper82(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine.ManageEngineSdpMappingFieldType? source)
        => ((source is not null) ? MapEnum<TalleRex.EnterpriseServer.Base.ManageEngine.Mapping.ManageEngineSdpMappingFieldType>(source.Value) : default(TalleRex.EnterpriseServer.Base.ManageEngine.Mapping.ManageEngineSdpMappingFieldType));
    static TalleRex.EnterpriseServer.Base.ManageEngine.Mapping.ManageEngineSdpMappingType AsAutoMapper83(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ManageEngine.ManageEngineSdpMappingType? source)
        => ((source is not null) ? MapEnum<TalleRex.EnterpriseServer.Base.ManageEngine.Mapping.ManageEngineSdpMappingType>(source.Value) : default(TalleRex.EnterpriseServer.Base.ManageEngine.Mapping.ManageEngineSdpMappingType));
    /// <summary>
    /// Each adapter goes through ToRdsNetworkAdapterInfo, and null gives an empty array.
    /// AsAutoMapper85 and the drive helpers in AsAutoMapper86 and AsAutoMapper87 follow the same
    /// pattern.
    /// </summary>
    static TalleRex.Providers.Base.RemoteDesktopServices.RdsNetworkAdapterInfo[] AsAutoMapper84(TalleRex.Core.WebPortal.Dto.Organizations.Rds.RdsNetworkAdapterInfoUi[]? source)
        => ((source is not null) ? source.Select(x => ToRdsNetworkAdapterInfo(x)).ToArray() : []);
    static TalleRex.Providers.Base.RemoteDesktopServices.RdsNetworkAdapterInfo[] AsAutoMapper85(TalleRex.Core.WebPortal.Dto.Organizations.Rds.RdsNetworkAdapterInfoUi[]? source)
        => ((source is not null) ? source.Select(x => ToRdsNetworkAdapterInfo(x)).ToArray() : []);
    static TalleRex.Providers.Base.RemoteDesktopServices.RdsServerDriveInfo[] AsAutoMapper86(TalleRex.Core.WebPortal.Dto.Organizations.Rds.RdsServerDriveInfoUi[]? source)
        => ((source is not null) ? source.Select(x => ToRdsServerDriveInfo(x)).ToArray() : []);
    static TalleRex.Providers.Base.RemoteDesktopServices.RdsServerDriveInfo[] AsAutoMapper87(TalleRex.Core.WebPortal.Dto.Organizations.Rds.RdsServerDriveInfoUi[]? source)
        => ((source is not null) ? source.Select(x => ToRdsServerDriveInfo(x)).ToArray() : []);
    /// <summary>
    /// A null tag action becomes the zero-valued ExchangeRetentionPolicyTagAction. The tag type in
    /// AsAutoMapper89 is handled the same way.
    /// </summary>
    static TalleRex.Providers.Base.HostedSolution.ExchangeRetentionPolicyTagAction AsAutoMapper88(TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy.ExchangeRetentionPolicyTagAction? source)
        => ((source is not null) ? MapEnum<TalleRex.Providers.Base.HostedSolution.ExchangeRetentionPolicyTagAction>(source.Value) : default(TalleRex.Providers.Base.HostedSolution.ExchangeRetentionPolicyTagAction));
    static TalleRex.Providers.Base.HostedSolution.ExchangeRetentionPolicyTagType AsAutoMapper89(TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy.ExchangeRetentionPolicyTagType? source)
        => ((source is not null) ? MapEnum<TalleRex.Providers.Base.HostedSolution.ExchangeRetentionPolicyTagType>(source.Value) : default(TalleRex.Providers.Base.HostedSolution.ExchangeRetentionPolicyTagType));
    /// <summary>
    /// Null gives an empty permission array. Otherwise each element is converted with
    /// ToLibraryUserPermission, matching AsAutoMapper91.
    /// </summary>
    static TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.LibraryUserPermission[] AsAutoMapper90(TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.LibraryUserPermissionUi[]? source)
        => ((source is not null) ? source.Select(x => ToLibraryUserPermission(x)).ToArray() : []);
    static TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.LibraryUserPermission[] AsAutoMapper91(TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.LibraryUserPermissionUi[]? source)
        => ((source is not null) ? source.Select(x => ToLibraryUserPermission(x)).ToArray() : []);
    /// <summary>
    /// A single nullable role is unwrapped with .Value before MapEnum, and a missing one becomes
    /// default(RoleDefinition).
    /// </summary>
    static TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.RoleDefinition AsAutoMapper92(TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.RoleDefinitionUi? source)
        => ((source is not null) ? MapEnum<TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.RoleDefinition>(source.Value) : default(TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.RoleDefinition));
    /// <summary>
    /// The array elements are non-nullable enums, so each one goes to MapEnum directly without
    /// .Value. The result is a List, and null input gives a new empty list.
    /// </summary>
    static System.Collections.Generic.List<TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.RoleDefinition> AsAutoMapper93(TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline.RoleDefinitionUi[]? source)
        => ((source is not null) ? source.Select(x => MapEnum<TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.RoleDefinition>(x)).ToList() : new System.Collections.Generic.List<TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline.RoleDefinition>());
    /// <summary>
    /// A missing priority falls back to default(SchedulePriority), the member with numeric value
    /// zero.
    /// </summary>
    static TalleRex.EnterpriseServer.Base.Scheduling.SchedulePriority AsAutoMapper94(TalleRex.Core.WebPortal.Dto.ScheduledTasks.SchedulePriorityUi? source)
        => ((source is not null) ? MapEnum<TalleRex.EnterpriseServer.Base.Scheduling.SchedulePriority>(source.Value) : default(TalleRex.EnterpriseServer.Base.Scheduling.SchedulePriority));
    /// <summary>
    /// Each task parameter is converted with ToScheduleTaskParameterInfo, and null gives an empty
    /// array. AsAutoMapper96 has the same body.
    /// </summary>
    static TalleRex.EnterpriseServer.Base.Scheduling.ScheduleTaskParameterInfo[] AsAutoMapper95(TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[]? source)
        => ((source is not null) ? source.Select(x => ToScheduleTaskParameterInfo(x)).ToArray() : []);
    static TalleRex.EnterpriseServer.Base.Scheduling.ScheduleTaskParameterInfo[] AsAutoMapper96(TalleRex.Core.WebPortal.Dto.ScheduledTasks.ScheduleTaskParameterInfoUi[]? source)
        => ((source is not null) ? source.Select(x => ToScheduleTaskParameterInfo(x)).ToArray() : []);
    /// <summary>
    /// Source and target types share the name AgentModelEndpoint but live in different namespaces.
    /// Each endpoint is therefore converted with ToAgentModelEndpoint, and null gives an empty
    /// array.
    /// </summary>
    static TalleRex.EnterpriseServer.Base.AgentModel.AgentModelEndpoint[] AsAutoMapper97(TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelEndpoint[]? source)
        => ((source is not null) ? source.Select(x => ToAgentModelEndpoint(x)).ToArray() : []);
}
