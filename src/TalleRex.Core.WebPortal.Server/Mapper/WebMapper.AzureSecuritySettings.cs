/*
 * Converts Azure security settings, diagnostic settings and system-preferred MFA policies between
 * the enterprise server models and the web portal UI objects, using Mapperly-generated partial
 * methods. Two conversions are split in two: a private generated Core method copies the properties
 * that match by name and skips a listed set of members, then a public hand-written wrapper checks
 * for null, calls the Core method and fills each skipped member from the source. Each of those
 * derived values is computed inside a lambda passed to Safe. The diagnostic settings and MFA state
 * enum conversions are generated alone, with no wrapper.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Riok.Mapperly.Abstractions;
using AzureSecurityLocationsType = TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.AzureSecurityLocationsType;
using DayOfWeek = System.DayOfWeek;
using IdentityProtectionIncludeUsersTypeUi = TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity.IdentityProtectionIncludeUsersTypeUi;

// ReSharper disable InconsistentNaming
namespace TalleRex.Core.WebPortal.Server.Mapper;
// ReSharper restore InconsistentNaming

public static partial class WebMapper
{
    /// <summary>
    /// Every target ignored here is assigned by ToAzureSecuritySettingsUi after this method runs,
    /// so the values shown in the UI come only from the wrapper's rules. A new derived UI property
    /// must be both ignored here and set in the wrapper, or the generator will try to map it by
    /// name.
    /// </summary>
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.EmsSettingsLocationsType))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.EmsSettingsEnforceStrongAuthTypes))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.EmsSettingsEnforceMfaWithConditionalAccessRuleLocationType))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.EmsSettingsBlockLegacyAuthenticationLocationType))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseAutoTicketCreationForIncidentsDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseAutoTicketCreationForSecurityRecommendationsHighDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseAutoTicketCreationForSecurityRecommendationsMediumDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseAutoTicketCreationForSecurityRecommendationsLowDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseAutoTicketCreationForRiskyUsersDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseAutoTicketCreationForDeviceDiagnosisDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseAutoTicketCreationForRiskySignInsDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseAutoTicketCreationForRiskDetectionsDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseAutoTicketCreationForExpiringAppleCertificatesDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseAutoTicketCreationForExpiringAppleVppTokensDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseAutoTicketCreationForSecurityComplianceBaselinePolicyDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseAutoTicketCreationForBaselineUserConsentSettingsDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseAutoTicketCreationForBaselineStandardProtectionDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseAutoTicketCreationForEmailSecurityAlertsDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseAutoTicketCreationForDomainsDkimSignatureDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseAutoTicketCreationForGlobalAdminsWithoutMfaDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseAutoTicketCreationForIntuneSettingsDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.ConnectWiseSyncContactsDisabled))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.IdentityProtectionLowRiskySignInRequireMfaIncludeUsersType))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.IdentityProtectionLowRiskyUserRequirePwChangeIncludeUsersType))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.IdentityProtectionMedHighRiskySignInBlockIncludeUsersType))]
    [MapperIgnoreTarget(nameof(AzureSecuritySettingsUi.IdentityProtectionMedHighRiskyUserBlockIncludeUsersType))]
    private static partial AzureSecuritySettingsUi? ToAzureSecuritySettingsUiCore(OrganizationAzureSecuritySettings? source);

    /// <summary>
    /// Entry point for converting server Azure security settings to the UI form. It runs the
    /// generated copy first and then overwrites the ignored members with values derived from the
    /// source, so the order of these two steps matters.
    /// </summary>
    public static AzureSecuritySettingsUi? ToAzureSecuritySettingsUi(OrganizationAzureSecuritySettings? source)
    {
        // The null case is handled here, before the Core call, so the settings object used below
        // comes from a non-null source.
        if (source == null)
        {
            return null;
        }
        var settings = ToAzureSecuritySettingsUiCore(source);

        // AllLocations is checked before the "none" flag, so it wins when both are set. For
        // example, EmsSettingsAllLocations = null and EmsSettingsLocationsNone = true gives
        // SelectedNone. EmsSettingsAllLocations = true gives AllLocations whatever the other flag
        // says. Both flags false or null give Selected.
        settings.EmsSettingsLocationsType =
            Safe(() =>
            {
                if (source.EmsSettingsAllLocations != null && source.EmsSettingsAllLocations.Value)
                {
                    return AzureSecurityLocationsType.AllLocations;
                }
                return source.EmsSettingsLocationsNone
                    ? AzureSecurityLocationsType.SelectedNone
                    : AzureSecurityLocationsType.Selected;
            });

        // A blank or whitespace-only string becomes null rather than an empty array.
        settings.EmsSettingsEnforceStrongAuthTypes =
            Safe(() =>
            {
                if (string.IsNullOrWhiteSpace(source.EmsSettingsEnforceStrongAuthType))
                {
                    return null;
                }
                // Empty entries are dropped, so "a,,b" gives ["a", "b"]. Entries are not trimmed,
                // so "a, b" gives ["a", " b"].
                return source.EmsSettingsEnforceStrongAuthType.Split(',', StringSplitOptions.RemoveEmptyEntries);
            });

        // Only two outcomes are possible here: AllLocations when the flag is true, otherwise
        // Selected, with null treated like false. Unlike the general locations type, there is no
        // SelectedNone state.
        settings.EmsSettingsEnforceMfaWithConditionalAccessRuleLocationType =
            Safe(() =>
            {
                if (source.EmsSettingsEnforceMfaWithConditionalAccessRuleAllLocations != null && source.EmsSettingsEnforceMfaWithConditionalAccessRuleAllLocations.Value)
                {
                    return AzureSecurityLocationsType.AllLocations;
                }

                return AzureSecurityLocationsType.Selected;
            });

        // Same rule as the conditional access location type: a null or false flag maps to
        // Selected.
        settings.EmsSettingsBlockLegacyAuthenticationLocationType =
            Safe(() =>
            {
                if (source.EmsSettingsBlockLegacyAuthenticationAllLocations != null && source.EmsSettingsBlockLegacyAuthenticationAllLocations.Value)
                {
                    return AzureSecurityLocationsType.AllLocations;
                }

                return AzureSecurityLocationsType.Selected;
            });

        // A missing (null) ConnectWise flag is shown as disabled (true). The same default applies
        // to every auto-ticket flag below except device diagnosis.
        settings.ConnectWiseAutoTicketCreationForIncidentsDisabled =
            Safe(() => source.ConnectWiseAutoTicketCreationForIncidentsDisabled ?? true);


        settings.ConnectWiseAutoTicketCreationForSecurityRecommendationsHighDisabled =
            Safe(() => source.ConnectWiseAutoTicketCreationForSecurityRecommendationsHighDisabled ?? true);

        settings.ConnectWiseAutoTicketCreationForSecurityRecommendationsMediumDisabled =
            Safe(() => source.ConnectWiseAutoTicketCreationForSecurityRecommendationsMediumDisabled ?? true);

        settings.ConnectWiseAutoTicketCreationForSecurityRecommendationsLowDisabled =
            Safe(() => source.ConnectWiseAutoTicketCreationForSecurityRecommendationsLowDisabled ?? true);

        settings.ConnectWiseAutoTicketCreationForRiskyUsersDisabled =
            Safe(() => source.ConnectWiseAutoTicketCreationForRiskyUsersDisabled ?? true);

        // This is the one flag that defaults to false, so a null value shows device diagnosis
        // ticket creation as enabled.
        settings.ConnectWiseAutoTicketCreationForDeviceDiagnosisDisabled =
            Safe(() => source.ConnectWiseAutoTicketCreationForDeviceDiagnosisDisabled ?? false);

        settings.ConnectWiseAutoTicketCreationForRiskySignInsDisabled =
            Safe(() => source.ConnectWiseAutoTicketCreationForRiskySignInsDisabled ?? true);

        settings.ConnectWiseAutoTicketCreationForRiskDetectionsDisabled =
            Safe(() => source.ConnectWiseAutoTicketCreationForRiskDetectionsDisabled ?? true);

        settings.ConnectWiseAutoTicketCreationForExpiringAppleCertificatesDisabled =
            Safe(() => source.ConnectWiseAutoTicketCreationForExpiringAppleCertificatesDisabled ?? true);

        settings.ConnectWiseAutoTicketCreationForExpiringAppleVppTokensDisabled =
            Safe(() => source.ConnectWiseAutoTicketCreationForExpiringAppleVppTokensDisabled ?? true);

        settings.ConnectWiseAutoTicketCreationForSecurityComplianceBaselinePolicyDisabled =
            Safe(() => source.ConnectWiseAutoTicketCreationForSecurityComplianceBaselinePolicyDisabled ?? true);

        settings.ConnectWiseAutoTicketCreationForBaselineUserConsentSettingsDisabled =
            Safe(() => source.ConnectWiseAutoTicketCreationForBaselineUserConsentSettingsDisabled ?? true);

        settings.ConnectWiseAutoTicketCreationForBaselineStandardProtectionDisabled =
            Safe(() => source.ConnectWiseAutoTicketCreationForBaselineStandardProtectionDisabled ?? true);

        settings.ConnectWiseAutoTicketCreationForEmailSecurityAlertsDisabled =
            Safe(() => source.ConnectWiseAutoTicketCreationForEmailSecurityAlertsDisabled ?? true);

        settings.ConnectWiseAutoTicketCreationForDomainsDkimSignatureDisabled =
            Safe(() => source.ConnectWiseAutoTicketCreationForDomainsDkimSignatureDisabled ?? true);

        settings.ConnectWiseAutoTicketCreationForGlobalAdminsWithoutMfaDisabled =
            Safe(() => source.ConnectWiseAutoTicketCreationForGlobalAdminsWithoutMfaDisabled ?? true);

        settings.ConnectWiseAutoTicketCreationForIntuneSettingsDisabled =
            Safe(() => source.ConnectWiseAutoTicketCreationForIntuneSettingsDisabled ?? true);

        // Contact sync also shows as disabled when the source has no value.
        settings.ConnectWiseSyncContactsDisabled =
            Safe(() => source.ConnectWiseSyncContactsDisabled ?? true);

        // The four identity protection include-user types share one rule: AllUsers only when the
        // matching AllUsers flag is true, otherwise SelectedUsersGroups, with null counting as
        // false.
        settings.IdentityProtectionLowRiskySignInRequireMfaIncludeUsersType =
            Safe(() =>
            {
                if (source.IdentityProtectionLowRiskySignInRequireMfaAllUsers is not null &&
                    source.IdentityProtectionLowRiskySignInRequireMfaAllUsers.Value)
                {
                    return IdentityProtectionIncludeUsersTypeUi.AllUsers;
                }

                return IdentityProtectionIncludeUsersTypeUi.SelectedUsersGroups;
            });

        // Low-risk user password change, following the same all-users-or-selected rule.
        settings.IdentityProtectionLowRiskyUserRequirePwChangeIncludeUsersType =
            Safe(() =>
            {
                if (source.IdentityProtectionLowRiskyUserRequirePwChangeAllUsers is not null &&
                    source.IdentityProtectionLowRiskyUserRequirePwChangeAllUsers.Value)
                {
                    return IdentityProtectionIncludeUsersTypeUi.AllUsers;
                }

                return IdentityProtectionIncludeUsersTypeUi.SelectedUsersGroups;
            });

        // Medium/high risky sign-in block, following the same rule.
        settings.IdentityProtectionMedHighRiskySignInBlockIncludeUsersType =
            Safe(() =>
            {
                if (source.IdentityProtectionMedHighRiskySignInBlockAllUsers is not null &&
                    source.IdentityProtectionMedHighRiskySignInBlockAllUsers.Value)
                {
                    return IdentityProtectionIncludeUsersTypeUi.AllUsers;
                }

                return IdentityProtectionIncludeUsersTypeUi.SelectedUsersGroups;
            });

        // Medium/high risky user block, following the same rule.
        settings.IdentityProtectionMedHighRiskyUserBlockIncludeUsersType =
            Safe(() =>
            {
                if (source.IdentityProtectionMedHighRiskyUserBlockAllUsers is not null &&
                    source.IdentityProtectionMedHighRiskyUserBlockAllUsers.Value)
                {
                    return IdentityProtectionIncludeUsersTypeUi.AllUsers;
                }

                return IdentityProtectionIncludeUsersTypeUi.SelectedUsersGroups;
            });

        // The returned object mixes the generated copy with the derived values set above.
        return settings;
    }

    /// <summary>
    /// Name and WorkspaceId are mapped explicitly. Any other target properties follow the
    /// generator's default name matching.
    /// </summary>
    [MapProperty(
        source: nameof(DiagnosticSettingsModel.Name),
        target: nameof(DiagnosticSettingsUi.Name))]
    [MapProperty(
        source: nameof(DiagnosticSettingsModel.WorkspaceId),
        target: nameof(DiagnosticSettingsUi.WorkspaceId))]
    public static partial DiagnosticSettingsUi? ToDiagnosticSettingsUi(DiagnosticSettingsModel? source);


    /// <summary>
    /// Converts the create/update form into the server request model. ItemId, WorkspaceId and
    /// DiagnosticSettingName are mapped explicitly, and a null form gives null.
    /// </summary>
    [MapProperty(
        source: nameof(DiagnosticSettingsCreateUpdateUi.ItemId),
        target: nameof(CreateOrUpdateOfDiagnosticSettingsDataModel.ItemId))]
    [MapProperty(
        source: nameof(DiagnosticSettingsCreateUpdateUi.WorkspaceId),
        target: nameof(CreateOrUpdateOfDiagnosticSettingsDataModel.WorkspaceId))]
    [MapProperty(
        source: nameof(DiagnosticSettingsCreateUpdateUi.DiagnosticSettingName),
        target: nameof(CreateOrUpdateOfDiagnosticSettingsDataModel.DiagnosticSettingName))]
    public static partial CreateOrUpdateOfDiagnosticSettingsDataModel? ToCreateOrUpdateOfDiagnosticSettingsDataModel(DiagnosticSettingsCreateUpdateUi? source);

    /// <summary>
    /// Generated enum conversions in both directions. The generator decides how members correspond,
    /// so a change to either enum should be checked against both methods.
    /// </summary>
    public static partial SystemPreferredMfaPolicyState ToSystemPreferredMfaPolicyState(SystemPreferredMfaPolicyStateUi source);

    public static partial SystemPreferredMfaPolicyStateUi ToSystemPreferredMfaPolicyStateUi(SystemPreferredMfaPolicyState source);

    /// <summary>
    /// The source's target type and group ids are skipped, and the target's user and group members
    /// are left unset. ToSystemPreferredMfaPolicy rebuilds those members from the skipped source
    /// fields, so the two lists must stay in step.
    /// </summary>
    [MapProperty(
        source: nameof(SystemPreferredMfaPolicyUi.State),
        target: nameof(SystemPreferredMfaPolicy.State))]
    [MapperIgnoreSource(nameof(SystemPreferredMfaPolicyUi.IncludeTargetType))]
    [MapperIgnoreSource(nameof(SystemPreferredMfaPolicyUi.IncludeGroupId))]
    [MapperIgnoreSource(nameof(SystemPreferredMfaPolicyUi.ExcludeGroupId))]
    [MapperIgnoreTarget(nameof(SystemPreferredMfaPolicy.IncludeAllUsers))]
    [MapperIgnoreTarget(nameof(SystemPreferredMfaPolicy.IncludeTargets))]
    [MapperIgnoreTarget(nameof(SystemPreferredMfaPolicy.ExcludeTargets))]
    private static partial SystemPreferredMfaPolicy? ToSystemPreferredMfaPolicyCore(SystemPreferredMfaPolicyUi? source);

    /// <summary>
    /// Converts the UI MFA policy into the server model: a generated copy of State and other
    /// matching properties, followed by hand-built targeting.
    /// </summary>
    public static SystemPreferredMfaPolicy? ToSystemPreferredMfaPolicy(SystemPreferredMfaPolicyUi? source)
    {
        // Returning early here means the Core method only ever receives a non-null source from
        // this wrapper.
        if (source == null)
        {
            return null;
        }

        var result = ToSystemPreferredMfaPolicyCore(source);

        // This is true only when the UI target type is exactly AllUsers. Every other target type
        // gives false.
        result.IncludeAllUsers =
            Safe(() => source.IncludeTargetType == SystemPreferredMfaPolicyIncludeTargetTypeUi.AllUsers);

        // A blank include group id gives an empty array, not null. A value such as "g1" gives a
        // one-element array holding a target with Id "g1", so the UI can express at most one
        // included group.
        result.IncludeTargets =
            Safe(() =>
                string.IsNullOrWhiteSpace(source.IncludeGroupId)
                    ? Array.Empty<SystemPreferredMfaPolicyTarget>()
                    : [new SystemPreferredMfaPolicyTarget { Id = source.IncludeGroupId }]);

        // Exclusions use the same rule: a blank id gives an empty array, and any other id gives a
        // single target carrying that id.
        result.ExcludeTargets =
            Safe(() =>
                string.IsNullOrWhiteSpace(source.ExcludeGroupId)
                    ? Array.Empty<SystemPreferredMfaPolicyTarget>()
                    : [new SystemPreferredMfaPolicyTarget { Id = source.ExcludeGroupId }]);

        // IncludeAllUsers and IncludeTargets are set independently, so a policy can carry both
        // AllUsers and a group id if the UI supplied both.
        return result;
    }
}
