/*
 * Converts Microsoft Teams voice-routing, PSTN usage, emergency number, policy enum, audit-log
 * action and Entra authentication-method objects between the provider types and the web portal UI
 * types. Riok.Mapperly supplies each partial method's body by matching members, and the attributes
 * here override that matching for single properties and enum values.
 */
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// WebPortal Mapper
/// </summary>
public static partial class WebMapper
{
	#region DialPlans
	/// <summary>
	/// Nullable in, nullable out: a null source yields null rather than an empty object.
	/// </summary>
	public static partial DialPlan? ToDialPlan(DialPlanUi? source);
    public static partial OnlineVoiceRoutingPolicyUi? ToOnlineVoiceRoutingPolicyUi(OnlineVoiceRoutingPolicy? source);
    public static partial OnlineVoiceRoutingPolicy? ToOnlineVoiceRoutingPolicy(OnlineVoiceRoutingPolicyUi? source);
    public static partial EmergencyCallRoutingPolicyUi? ToEmergencyCallRoutingPolicyUi(EmergencyCallRoutingPolicy? source);
    public static partial EmergencyCallRoutingPolicy? ToEmergencyCallRoutingPolicy(EmergencyCallRoutingPolicyUi? source);
    public static partial NormalizationRuleUi? ToNormalizationRuleUi(NormalizationRule? source);
    /// <summary>
    /// Declared as an extension, so a UI rule can be converted with rule.ToNormalizationRule().
    /// </summary>
    public static partial NormalizationRule? ToNormalizationRule(this NormalizationRuleUi? source);
    #endregion

    #region Online PSTN Usages    
    public static partial OnlinePstnUsageUi? ToOnlinePstnUsageUi(OnlinePstnUsage? source);
    public static partial OnlinePstnUsage? ToOnlinePstnUsage(this OnlinePstnUsageUi? source);
    #endregion    

    #region Emergency Numbers
    public static partial EmergencyNumberUi? ToEmergencyNumberUi(EmergencyNumber? source);
    public static partial EmergencyNumber? ToEmergencyNumber(this EmergencyNumberUi? source);
    #endregion

    #region Enums
    /// <summary>
    /// Enum conversions go both ways, so a value read from Teams can be shown in the UI and sent
    /// back as the same provider value.
    /// </summary>
    public static partial TeamsUserPlanTypeUi ToTeamsUserPlanTypeUi(TeamsUserPlanType source);
    public static partial TeamsUserPlanType ToTeamsUserPlanType(TeamsUserPlanTypeUi source);
    public static partial AudioMessageEnabledTypeUi ToAudioMessageEnabledTypeUi(AudioMessageEnabledTypeEnum source);
    public static partial AudioMessageEnabledTypeEnum ToAudioMessageEnabledTypeEnum(AudioMessageEnabledTypeUi source);
    public static partial ChannelsInChatListEnabledTypeUi ToChannelsInChatListEnabledTypeUi(ChannelsInChatListEnabledTypeEnum source);
    public static partial ChannelsInChatListEnabledTypeEnum ToChannelsInChatListEnabledTypeEnum(ChannelsInChatListEnabledTypeUi source);
    public static partial CallingIDSubstituteTypeUi ToCallingIDSubstituteTypeUi(CallingIDSubstituteType source);
    public static partial CallingIDSubstituteType ToCallingIDSubstituteType(CallingIDSubstituteTypeUi source);


    /// <summary>
    /// The audit-log action type is fully qualified because its namespace is not among the usings.
    /// </summary>
    public static partial ObjectAuditLogActionTypeUi ToObjectAuditLogActionTypeUi(TalleRex.EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogActionType source);
    public static partial TalleRex.EnterpriseServer.Base.ObjectAuditLog.ObjectAuditLogActionType ToObjectAuditLogActionType(this ObjectAuditLogActionTypeUi source);
    #endregion


    #region EntraAuthMethods
    /// <summary>
    /// SerializedObject is routed through StringAsIs, a method of this partial class, instead of
    /// Mapperly's default handling for that property.
    /// </summary>
    [MapProperty(nameof(AuthMethod.SerializedObject), nameof(AuthMethodUi.SerializedObject), Use = nameof(StringAsIs))]
    public static partial AuthMethodUi? ToAuthMethodUi(AuthMethod? source);
    /// <summary>
    /// No MapProperty here, so SerializedObject falls back to Mapperly's default handling on the
    /// way back.
    /// </summary>
    public static partial AuthMethod? ToAuthMethod(AuthMethodUi? source);    
    /// <summary>
    /// nameof only yields the name "SerializedObject", so this override applies to the same-named
    /// property on the phone types.
    /// </summary>
    [MapProperty(nameof(AuthMethod.SerializedObject), nameof(AuthMethodUi.SerializedObject), Use = nameof(StringAsIs))]
    public static partial PhoneAuthMethodUi? ToPhoneAuthMethodUi(this PhoneAuthMethod? source);
    public static partial PhoneAuthMethod? ToPhoneAuthMethod(PhoneAuthMethodUi? source);
    /// <summary>
    /// The kinds go by name, but Windows Hello for Business is Whfb on the provider's side.
    /// </summary>
    [MapEnumValue(AuthMethodType.Whfb, AuthMethodTypeUi.WindowsHelloForBusiness)]
    private static partial AuthMethodTypeUi ToAuthMethodTypeUi(AuthMethodType source);
    /// <summary>
    /// Private, so callers cannot use these two directly; Mapperly reuses them for properties of
    /// these enum types in the auth method mappings above.
    /// </summary>
    [MapEnumValue(AuthMethodTypeUi.WindowsHelloForBusiness, AuthMethodType.Whfb)]
    private static partial AuthMethodType ToAuthMethodType(AuthMethodTypeUi source);
    #endregion


}
