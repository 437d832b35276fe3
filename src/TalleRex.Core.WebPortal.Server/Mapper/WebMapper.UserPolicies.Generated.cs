using TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Dto.Users;
using Newtonsoft.Json;
using System.Globalization;
using System.CodeDom.Compiler;
using System.Linq;
using TalleRex.Core.WebPortal.Dto.NotificationGroups;
using System.Diagnostics.CodeAnalysis;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static TalleRex.Core.WebPortal.Dto.Users.AuthOtpCodeUi ToAuthOtpCodeUi(TalleRex.EnterpriseServer.Base.Users.AuthOtpCode source)
    {
        if (source == null)
        {
            return null!;
        }

        var target = new TalleRex.Core.WebPortal.Dto.Users.AuthOtpCodeUi();
        target.Code = source.Code;
        target.RemainingSeconds = source.RemainingSeconds;
        return target;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static TalleRex.Core.WebPortal.Dto.Users.AuthOtpSetupUi ToAuthOtpSetupUi(TalleRex.EnterpriseServer.Base.Users.AuthOtpSetup source)
    {
        if (source == null)
        {
            return null!;
        }

        var target = new TalleRex.Core.WebPortal.Dto.Users.AuthOtpSetupUi();
        target.Secret = StringAsIs(source.Secret);
        target.Url = StringAsIs(source.Url);
        return target;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static TalleRex.Core.WebPortal.Dto.Users.AiApiKeyMetadataUi ToAiApiKeyMetadataUi(TalleRex.EnterpriseServer.Base.Users.AiApiKeyMetadata source)
    {
        if (source == null)
        {
            return null!;
        }

        var target = new TalleRex.Core.WebPortal.Dto.Users.AiApiKeyMetadataUi();
        target.Prefix = StringAsIs(source.Prefix);
        target.CreatedAt = source.CreatedAt;
        target.ValidTo = source.ValidTo;
        target.LastUsedAt = source.LastUsedAt;
        return target;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static TalleRex.Core.WebPortal.Dto.NotificationGroups.NotificationGroupPeerUi ToNotificationGroupPeerUi(TalleRex.EnterpriseServer.Base.Users.NotificationGroupUserInfo source)
    {
        if (source == null)
        {
            return null!;
        }

        var target = new TalleRex.Core.WebPortal.Dto.NotificationGroups.NotificationGroupPeerUi();
        target.Id = source.Id;
        target.Email = source.Email;
        target.FirstName = source.FirstName;
        target.LastName = source.LastName;
        return target;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static TalleRex.EnterpriseServer.Base.Users.NotificationGroupUserInfo ToNotificationGroupUserInfo(TalleRex.Core.WebPortal.Dto.NotificationGroups.NotificationGroupPeerUi source)
    {
        if (source == null)
        {
            return null!;
        }

        var target = new TalleRex.EnterpriseServer.Base.Users.NotificationGroupUserInfo();
        target.Id = source.Id;
        target.Email = source.Email;
        target.FirstName = source.FirstName;
        target.LastName = source.LastName;
        return target;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static TalleRex.Core.WebPortal.Dto.NotificationGroups.NotificationGroupUi ToNotificationGroupUi(this TalleRex.EnterpriseServer.Base.Users.NotificationGroupInfo source)
    {
        if (source == null)
        {
            return null!;
        }

        var target = new TalleRex.Core.WebPortal.Dto.NotificationGroups.NotificationGroupUi();
        target.Id = source.Id;
        target.Name = source.Name;
        target.Description = source.Description;
        target.UserId = source.UserId;
        target.Recipients = AsAutoMapper201(source.Recipients);
        return target;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static TalleRex.EnterpriseServer.Base.Users.NotificationGroupInfo ToNotificationGroupInfo(this TalleRex.Core.WebPortal.Dto.NotificationGroups.NotificationGroupUi source)
    {
        if (source == null)
        {
            return null!;
        }

        var target = new TalleRex.EnterpriseServer.Base.Users.NotificationGroupInfo();
        target.Id = source.Id;
        target.Name = source.Name;
        target.Description = source.Description;
        target.UserId = source.UserId;
        target.Recipients = AsAutoMapper29(source.Recipients);
        return target;
    }

    private static System.Text.RegularExpressions.Regex GuiRegex()
    {
        return UserGuidPattern.Guid();
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.GdapAccessAssignmentUi ToGdapAccessAssignmentUi(TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.GdapAccessAssignment source)
    {
        if (source == null)
        {
            return null!;
        }

        var target = new TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.GdapAccessAssignmentUi();
        target.SecurityGroupId = source.SecurityGroupId;
        target.SecurityGroupName = source.SecurityGroupName;
        target.RoleDefinitionsIds = AsAutoMapper715(source.RoleDefinitionsIds);
        return target;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    private static void FillGdapPoliciesCore(TalleRex.EnterpriseServer.Base.Users.UserSettings source, TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.GdapPolicies target)
    {
        if (source == null)
        {
            return;
        }
    }

    public static TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.GdapPolicies ToGdapPolicies(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
    {
        TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.GdapPolicies Construct(TalleRex.EnterpriseServer.Base.Users.UserSettings src)
        {
            #nullable disable
            var target = new TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.GdapPolicies();
            var model = new TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.GdapPolicy(src);

            if (model.AllPolicies.Any())
            {
                target.Policies = [.. model.AllPolicies.Select(p => new TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.GdapPolicyUi
                {
                    RoleDefinitionsIds = p.RoleDefinitionsIds,
                    AccessAssignments = p.AccessAssignments.ToList(ToGdapAccessAssignmentUi),
                    Duration = p.Duration,
                    PartnerName = p.PartnerName,
                    IsDefault = p.IsDefault,
                    PolicyName = p.PolicyName
                })];
            }
            else
            {
                target.Policies =
                [
                    new TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.GdapPolicyUi
                    {
                        RoleDefinitionsIds = model.RoleDefinitionsIds,
                        AccessAssignments = model.AccessAssignments.ToList(ToGdapAccessAssignmentUi),
                        Duration = model.Duration,
                        PartnerName = model.PartnerName,
                        IsDefault = true,
                        PolicyName = "Default GDAP Policy"
                    }
                ];
            }

            return target;
            #nullable restore
        }

        if (source == null)
        {
            return null!;
        }

        var target = Construct(source);
        FillGdapPoliciesCore(source, target);
        return target;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    private static void FillUserSettingsTypeCore(TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.GdapPolicies source, TalleRex.EnterpriseServer.Base.Users.UserSettings target)
    {
        if (source == null)
        {
            return;
        }
    }

    public static TalleRex.EnterpriseServer.Base.Users.UserSettings ToUserSettings(TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.GdapPolicies source)
    {
        TalleRex.EnterpriseServer.Base.Users.UserSettings Construct(TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.GdapPolicies src)
        {
            #nullable disable
            var target = new TalleRex.EnterpriseServer.Base.Users.UserSettings()
            {
                [TalleRex.EnterpriseServer.Base.Users.UserSettings.AZURE_GDAP_POLICY_VALUE] = JsonConvert.SerializeObject(src.Policies),
            };
            return target;
            #nullable restore
        }

        if (source == null)
        {
            return null!;
        }

        var target = Construct(source);
        FillUserSettingsTypeCore(source, target);
        return target;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    private static TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.GdapPolicyUi ToGdapPolicyUiCore(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
    {
        if (source == null)
        {
            return null!;
        }

        var target = new TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.GdapPolicyUi();
        return target;
    }

    public static TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.GdapPolicyUi ToGdapPolicyUi(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
    {
        #nullable disable
        if (source == null)
        {
            return null!;
        }

        var target = ToGdapPolicyUiCore(source);
        target.Duration = Safe(() => new TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.GdapPolicy(source).Duration);
        target.PartnerName = Safe(() => new TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.GdapPolicy(source).PartnerName);
        target.RoleDefinitionsIds = Safe(() => new TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.GdapPolicy(source).RoleDefinitionsIds);
        target.AccessAssignments = Safe(() => new TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.GdapPolicy(source).AccessAssignments.ToList(y => ToGdapAccessAssignmentUi(y)));
        return target;
        #nullable restore
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    private static void FillUserSettingsTypeCore(TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.GdapPolicyUi source, TalleRex.EnterpriseServer.Base.Users.UserSettings target)
    {
        if (source == null)
        {
            return;
        }
    }

    public static TalleRex.EnterpriseServer.Base.Users.UserSettings ToUserSettings(TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.GdapPolicyUi source)
    {
        TalleRex.EnterpriseServer.Base.Users.UserSettings Construct(TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.GdapPolicyUi src)
        {
            #nullable disable
            var target = new TalleRex.EnterpriseServer.Base.Users.UserSettings()
            {
                [TalleRex.EnterpriseServer.Base.Users.UserSettings.AZURE_GDAP_ROLE_DEFINITIONS_IDS] = JsonConvert.SerializeObject(src.RoleDefinitionsIds),
                [TalleRex.EnterpriseServer.Base.Users.UserSettings.AZURE_GDAP_ACCESS_ASSIGNMEENTS] = JsonConvert.SerializeObject(src.AccessAssignments),
                [TalleRex.EnterpriseServer.Base.Users.UserSettings.AZURE_GDAP_RELATIONSHIP_DURATION] = src.Duration.ToString(System.Globalization.CultureInfo.InvariantCulture),
                [TalleRex.EnterpriseServer.Base.Users.UserSettings.AZURE_GDAP_PARTNER_NAME] = src.PartnerName.ToString(System.Globalization.CultureInfo.InvariantCulture),
            };
            return target;
            #nullable restore
        }

        if (source == null)
        {
            return null!;
        }

        var target = Construct(source);
        FillUserSettingsTypeCore(source, target);
        return target;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskDetectionSettings ToRiskDetectionSettings(TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetectionPolicyUi source)
    {
        if (source == null)
        {
            return null!;
        }

        var target = new TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskDetectionSettings();
        target.RiskDetectionDetails = AsAutoMapper106(source.RiskDetectionDetails);
        target.RiskDetectionEventTypes = AsAutoMapper107(source.RiskDetectionEventTypes);
        target.RiskDetectionLevels = AsAutoMapper108(source.RiskDetectionLevels);
        target.RiskDetectionStates = AsAutoMapper109(source.RiskDetectionStates);
        target.RiskDetectionDays = source.RiskDetectionDays;
        target.RiskSigninDays = source.RiskSigninDays;
        target.RiskSigninStates = AsAutoMapper109(source.RiskSigninStates);
        return target;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    public static TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetectionPolicyUi ToRiskDetectionPolicyUi(TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskDetectionSettings source)
    {
        if (source == null)
        {
            return null!;
        }

        var target = new TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetectionPolicyUi();
        target.RiskDetectionDetails = AsAutoMapper155(source.RiskDetectionDetails);
        target.RiskDetectionEventTypes = AsAutoMapper157(source.RiskDetectionEventTypes);
        target.RiskDetectionLevels = AsAutoMapper158(source.RiskDetectionLevels);
        target.RiskDetectionStates = AsAutoMapper159(source.RiskDetectionStates);
        target.RiskDetectionDays = source.RiskDetectionDays;
        target.RiskSigninStates = AsAutoMapper159(source.RiskSigninStates);
        target.RiskSigninDays = source.RiskSigninDays;
        return target;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    private static TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetectionPolicyUi ToRiskDetectionPolicyUiCore(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
    {
        if (source == null)
        {
            return null!;
        }

        var target = new TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetectionPolicyUi();
        return target;
    }

    public static TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetectionPolicyUi ToRiskDetectionPolicyUi(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
    {
        #nullable disable
        if (source == null)
        {
            return null!;
        }

        var target = ToRiskDetectionPolicyUiCore(source);
        target.RiskDetectionDays = Safe(() => new TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskDetectionPolicy(source).RiskDetectionDays);
        target.RiskDetectionDetails = Safe(() => new TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskDetectionPolicy(source).RiskDetectionDetails.ToArray(y => TalleRex.Core.WebPortal.Server.Mapper.WebMapper.ToRiskDetailUi(y)));
        target.RiskDetectionEventTypes = Safe(() => new TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskDetectionPolicy(source).RiskDetectionEventTypes.ToArray(y => TalleRex.Core.WebPortal.Server.Mapper.WebMapper.ToRiskEventTypeUi(y)));
        target.RiskDetectionLevels = Safe(() => new TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskDetectionPolicy(source).RiskDetectionLevels.ToArray(y => TalleRex.Core.WebPortal.Server.Mapper.WebMapper.ToRiskLevelUi(y)));
        target.RiskDetectionStates = Safe(() => new TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskDetectionPolicy(source).RiskDetectionStates.ToArray(y => TalleRex.Core.WebPortal.Server.Mapper.WebMapper.ToRiskStateUi(y)));
        target.RiskSigninDays = Safe(() => new TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskDetectionPolicy(source).RiskSigninDays);
        target.RiskSigninStates = Safe(() => new TalleRex.EnterpriseServer.Base.Azure.AzureSecurity.RiskDetectionPolicy(source).RiskSigninStates.ToArray(y => TalleRex.Core.WebPortal.Server.Mapper.WebMapper.ToRiskStateUi(y)));
        return target;
        #nullable restore
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    private static void FillUserSettingsTypeCore(TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetectionPolicyUi source, TalleRex.EnterpriseServer.Base.Users.UserSettings target)
    {
        if (source == null)
        {
            return;
        }
    }

    public static TalleRex.EnterpriseServer.Base.Users.UserSettings ToUserSettings(TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetectionPolicyUi source)
    {
        TalleRex.EnterpriseServer.Base.Users.UserSettings Construct(TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection.RiskDetectionPolicyUi src)
        {
            #nullable disable
            var target = new TalleRex.EnterpriseServer.Base.Users.UserSettings()
            {
                [TalleRex.EnterpriseServer.Base.Users.UserSettings.RISK_DETECTION_DETAILS] = JsonConvert.SerializeObject(src.RiskDetectionDetails),
                [TalleRex.EnterpriseServer.Base.Users.UserSettings.RISK_DETECTION_EVENT_TYPES] = JsonConvert.SerializeObject(src.RiskDetectionEventTypes),
                [TalleRex.EnterpriseServer.Base.Users.UserSettings.RISK_DETECTION_LEVELS] = JsonConvert.SerializeObject(src.RiskDetectionLevels),
                [TalleRex.EnterpriseServer.Base.Users.UserSettings.RISK_DETECTION_STATES] = JsonConvert.SerializeObject(src.RiskDetectionStates),
                [TalleRex.EnterpriseServer.Base.Users.UserSettings.RISK_DETECTION_DAYS] = src.RiskDetectionDays.ToString(System.Globalization.CultureInfo.InvariantCulture),
                [TalleRex.EnterpriseServer.Base.Users.UserSettings.RISK_SIGNIN_STATES] = JsonConvert.SerializeObject(src.RiskSigninStates),
                [TalleRex.EnterpriseServer.Base.Users.UserSettings.RISK_SIGNIN_DAYS] = src.RiskSigninDays.ToString(System.Globalization.CultureInfo.InvariantCulture),
            };
            return target;
            #nullable restore
        }

        if (source == null)
        {
            return null!;
        }

        var target = Construct(source);
        FillUserSettingsTypeCore(source, target);
        return target;
    }

    [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
    [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
    private static TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure.AzureCspPolicyFullModel ToAzureCspPolicyFullModelCore(TalleRex.EnterpriseServer.Base.Users.UserSettings source)
    {
        if (source == null)
        {
            return null!;
        }

        var target = new TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure.AzureCspPolicyFullModel();
        return target;
    }
}
