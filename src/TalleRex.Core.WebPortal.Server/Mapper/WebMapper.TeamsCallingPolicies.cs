/*
 * Declares compile-time mappings, whose bodies the Mapperly source generator writes, between
 * Microsoft Teams calling policy models and the web portal's UI DTOs, mostly in pairs that convert
 * each way. In every mapping, a target member named OrganizationModifyHash is left unset. It
 * therefore keeps whatever value the new object starts with, rather than being copied across. On
 * the methods that produce UI DTOs, the source member named TeamsUserPlanUserModel is also
 * excluded, except for the update management one. For the dial plan, ExternalAccessPrefix is
 * passed through StringAsIs instead of Mapperly's default string handling. Because both the source
 * and the return type are nullable, each generated method returns null when it is given null.
 */
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    // ========================================
    // CallParkPolicy
    // ========================================

    [MapperIgnoreTarget(nameof(CallParkPolicy.OrganizationModifyHash))]
    public static partial CallParkPolicy? ToCallParkPolicy(TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.CallParkPolicyUi? source);

    // ========================================
    // CallingPolicy
    // ========================================

    [MapperIgnoreTarget(nameof(CallingPolicy.OrganizationModifyHash))]
    [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.CallingPolicyUi.TeamsUserPlanUserModel))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.CallingPolicyUi? ToCallingPolicyUi(CallingPolicy? source);

    /// <summary>
    /// Converts a calling policy DTO back into the provider model. No source member is ignored in
    /// this direction, unlike in ToCallingPolicyUi, so any matching DTO member is copied.
    /// OrganizationModifyHash on the resulting model is not filled from the DTO.
    /// </summary>
    [MapperIgnoreTarget(nameof(CallingPolicy.OrganizationModifyHash))]
    public static partial CallingPolicy? ToCallingPolicy(TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.CallingPolicyUi? source);

    // ========================================
    // CallerIdPolicy
    // ========================================

    [MapperIgnoreTarget(nameof(CallerIdPolicy.OrganizationModifyHash))]
    [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.CallerIdPolicyUi.TeamsUserPlanUserModel))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.CallerIdPolicyUi? ToCallerIdPolicyUi(CallerIdPolicy? source);

    /// <summary>
    /// Converts a caller ID DTO back into the provider model. Only OrganizationModifyHash is
    /// excluded, so the DTO's other matching members reach the model.
    /// </summary>
    [MapperIgnoreTarget(nameof(CallerIdPolicy.OrganizationModifyHash))]
    public static partial CallerIdPolicy? ToCallerIdPolicy(TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.CallerIdPolicyUi? source);

    // ========================================
    // ChannelsPolicy
    // ========================================

    [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.ChannelsPolicyUi.TeamsUserPlanUserModel))]
    [MapperIgnoreTarget(nameof(ChannelsPolicy.OrganizationModifyHash))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.ChannelsPolicyUi? ToChannelsPolicyUi(ChannelsPolicy? source);

    /// <summary>
    /// Converts a channels DTO back into the provider model. Attribute order carries no meaning to
    /// Mapperly, so the swapped order on ToChannelsPolicyUi has no effect on either mapping.
    /// </summary>
    [MapperIgnoreTarget(nameof(ChannelsPolicy.OrganizationModifyHash))]
    public static partial ChannelsPolicy? ToChannelsPolicy(TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.ChannelsPolicyUi? source);

    // ========================================
    // UpdateManagementPolicy
    // ========================================

    [MapperIgnoreTarget(nameof(UpdateManagementPolicy.OrganizationModifyHash))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.UpdateManagementPolicyUi? ToUpdateManagementPolicyUi(UpdateManagementPolicy? source);

    /// <summary>
    /// Converts the DTO back into the provider model. Neither direction of update management
    /// excludes a source member, so both mappings are symmetric apart from OrganizationModifyHash.
    /// </summary>
    [MapperIgnoreTarget(nameof(UpdateManagementPolicy.OrganizationModifyHash))]
    public static partial UpdateManagementPolicy? ToUpdateManagementPolicy(TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.UpdateManagementPolicyUi? source);

    // ========================================
    // EmergencyCallingPolicy
    // ========================================

    [MapperIgnoreTarget(nameof(EmergencyCallingPolicy.OrganizationModifyHash))]
    [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.EmergencyCallingPolicyUi.TeamsUserPlanUserModel))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.EmergencyCallingPolicyUi? ToEmergencyCallingPolicyUi(EmergencyCallingPolicy? source);

    /// <summary>
    /// Converts an emergency calling DTO back into the provider model, leaving
    /// OrganizationModifyHash unset. A null DTO produces a null model.
    /// </summary>
    [MapperIgnoreTarget(nameof(EmergencyCallingPolicy.OrganizationModifyHash))]
    public static partial EmergencyCallingPolicy? ToEmergencyCallingPolicy(TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.EmergencyCallingPolicyUi? source);

    // ========================================
    // DialPlan
    // ========================================

    [MapperIgnoreTarget(nameof(DialPlan.OrganizationModifyHash))]
    [MapperIgnoreSource(nameof(TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.DialPlanUi.TeamsUserPlanUserModel))]
    [MapProperty(nameof(TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.DialPlanUi.ExternalAccessPrefix), nameof(DialPlan.ExternalAccessPrefix), Use = nameof(StringAsIs))]
    public static partial TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.DialPlanUi? ToDialPlanUi(DialPlan? source);
}
