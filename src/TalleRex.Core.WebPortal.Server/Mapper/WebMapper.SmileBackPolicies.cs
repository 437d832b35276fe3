using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.EnterpriseServer.Base.Users;
using Newtonsoft.Json;
using System.CodeDom.Compiler;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    public static UserSettings? ToUserSettings(ManageEngineSdpPolicyUi? source)
    {
        if (source is null) return null;
        var target = Construct(source);
        FillUserSettingsTypeCore(source, target);
        return target;

        static UserSettings Construct(ManageEngineSdpPolicyUi src)
        {
            return new UserSettings
            {
                [UserSettings.MANAGE_ENGINE_SDP_POLICY_INTEGRATION_ENABLED] = src.IntegrationEnabled.ToString(CultureInfo.InvariantCulture),
                [UserSettings.MANAGE_ENGINE_SDP_POLICY_API_DOMAIN_URL] = src.ApiDomainUrl?.Trim(),
                [UserSettings.MANAGE_ENGINE_SDP_POLICY_ACCCOUNTS_SERVER_URL] = src.AccountsServerUrl?.Trim()
            };
        }
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    private static void FillUserSettingsTypeCore(SmileBackPolicyUi source, UserSettings target)
    {
        if(source != null)
        {
        }
    }

    public static UserSettings? ToUserSettings(SmileBackPolicyUi source)
    {
        if (source is null) return null;
        var target = Construct(source);
        FillUserSettingsTypeCore(source, target);
        return target;

        static UserSettings Construct(SmileBackPolicyUi src)
        {
            return new UserSettings
            {
                [UserSettings.SMILE_BACK_POLICY_INTEGRATION_ENABLED] = src.IntegrationEnabled.ToString(CultureInfo.InvariantCulture),
                [UserSettings.SMILE_BACK_POLICY_CLIENT_ID] = src.ClientId?.Trim(),
                [UserSettings.SMILE_BACK_POLICY_CLIENT_SECRET] = src.ClientSecret?.Trim(),
                [UserSettings.SMILE_BACK_POLICY_USER_NAME] = src.UserName?.Trim(),
                [UserSettings.SMILE_BACK_POLICY_PASSWORD] = src.Password?.Trim()
            };
        }
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    private static void FillSmileBackPolicyUiCore(UserSettings source, SmileBackPolicyUi target)
    {
        if(source != null)
        {
        }
    }

    public static SmileBackPolicyUi? ToSmileBackPolicyUi(UserSettings source)
    {
        if (source is null) return null;
        var target = Construct(source);
        FillSmileBackPolicyUiCore(source, target);
        return target;

        static SmileBackPolicyUi Construct(UserSettings src)
        {
            return new SmileBackPolicyUi
            {
                IntegrationEnabled = bool.TryParse(src[UserSettings.SMILE_BACK_POLICY_INTEGRATION_ENABLED], out var integrationEnabled) && integrationEnabled,
                ClientId = src[UserSettings.SMILE_BACK_POLICY_CLIENT_ID] ?? string.Empty,
                ClientSecret = src[UserSettings.SMILE_BACK_POLICY_CLIENT_SECRET] ?? string.Empty,
                UserName = src[UserSettings.SMILE_BACK_POLICY_USER_NAME] ?? string.Empty,
                Password = src[UserSettings.SMILE_BACK_POLICY_PASSWORD] ?? string.Empty
            };
        }
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    private static void FillUserSettingsTypeCore(ScheduledTasksParametersPolicyUi source, UserSettings target)
    {
        if(source != null)
        {
        }
    }

    public static UserSettings? ToUserSettings(ScheduledTasksParametersPolicyUi source)
    {
        if (source is null) return null;
        var target = Construct(source);
        FillUserSettingsTypeCore(source, target);
        return target;

        static UserSettings Construct(ScheduledTasksParametersPolicyUi src)
        {
            return new UserSettings
            {
                [UserSettings.SCHEDULED_TASKS_PARAMETERS_AAD_USERS_SYNC_TASK] =
                    JsonConvert.SerializeObject(src.MosO365UsersSyncTaskParameters),
                [UserSettings.SCHEDULED_TASKS_PARAMETERS_REPAIR_ONEDRIVE_SHORTCUTS_TASK] =
                    JsonConvert.SerializeObject(src.RepairSharepointOnlineOneDriveShortcutsTaskParams),
                [UserSettings.SCHEDULED_TASKS_PARAMETERS_INTUNE_SYNC_TASK] =
                    JsonConvert.SerializeObject(src.IntuneSyncTaskParameters),
                [UserSettings.SCHEDULED_TASKS_PARAMETERS_MANAGED_DEVICES_SYNC_TASK] =
                    JsonConvert.SerializeObject(src.ManagedDevicesSyncTaskParameters),
                [UserSettings.SCHEDULED_TASKS_PARAMETERS_ACTIVE_USER_ROLES_COMPLIANCE_CHECK_TASK] =
                    JsonConvert.SerializeObject(src.ActiveUserRolesComplianceCheckTaskParams)
            };
        }
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    private static void FillScheduledTasksParametersPolicyUiCore(UserSettings source, ScheduledTasksParametersPolicyUi target)
    {
        if(source != null)
        {
        }
    }

    public static ScheduledTasksParametersPolicyUi? ToScheduledTasksParametersPolicyUi(UserSettings source)
    {
        if (source is null) return null;
        var target = Construct(source);
        FillScheduledTasksParametersPolicyUiCore(source, target);
        return target;

        static ScheduledTasksParametersPolicyUi Construct(UserSettings src)
        {
            return new ScheduledTasksParametersPolicyUi()
            {
                MosO365UsersSyncTaskParameters = JsonConvert.DeserializeObject<MosO365UsersSyncTaskParametersUi>(src[UserSettings.SCHEDULED_TASKS_PARAMETERS_AAD_USERS_SYNC_TASK] ?? string.Empty) ?? new MosO365UsersSyncTaskParametersUi(),
                RepairSharepointOnlineOneDriveShortcutsTaskParams = JsonConvert.DeserializeObject<RepairSharepointOnlineOneDriveShortcutsTaskParamsUi>(src[UserSettings.SCHEDULED_TASKS_PARAMETERS_REPAIR_ONEDRIVE_SHORTCUTS_TASK] ?? string.Empty) ?? new RepairSharepointOnlineOneDriveShortcutsTaskParamsUi(),
                IntuneSyncTaskParameters = JsonConvert.DeserializeObject<IntuneSyncTaskParametersUi>(src[UserSettings.SCHEDULED_TASKS_PARAMETERS_INTUNE_SYNC_TASK] ?? string.Empty) ?? new IntuneSyncTaskParametersUi(),
                ManagedDevicesSyncTaskParameters = JsonConvert.DeserializeObject<ManagedDevicesSyncTaskParametersUi>(src[UserSettings.SCHEDULED_TASKS_PARAMETERS_MANAGED_DEVICES_SYNC_TASK] ?? string.Empty) ?? new ManagedDevicesSyncTaskParametersUi(),
                ActiveUserRolesComplianceCheckTaskParams = JsonConvert.DeserializeObject<ActiveUserRolesComplianceCheckTaskParamsUi>(src[UserSettings.SCHEDULED_TASKS_PARAMETERS_ACTIVE_USER_ROLES_COMPLIANCE_CHECK_TASK] ?? string.Empty) ?? new ActiveUserRolesComplianceCheckTaskParamsUi()
            };
        }
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    private static void FillUserSettingsTypeCore(WidgetSettingsUi source, UserSettings target)
    {
        if(source != null)
        {
        }
    }

    public static UserSettings? ToUserSettings(WidgetSettingsUi source)
    {
        if (source is null) return null;var target = ToUserSettings2(source);
        FillUserSettingsTypeCore(source, target);
        return target;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    private static void FillWidgetSettingsUiCore(UserSettings source, WidgetSettingsUi target)
    {
        if(source != null)
        {
        }
    }
}
