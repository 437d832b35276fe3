/*
 * Declares the Mapperly-generated conversions between backend Microsoft 365 backup, guest user,
 * MFA method and Azure security types and their UI counterparts. It also adds one hand-written
 * mapping from UI security settings to organization settings. That method runs the generated
 * private core mapping first, then overwrites derived fields: location-type and include-users
 * enums become booleans, and the strong-auth type array becomes a comma-joined string.
 */
using Riok.Mapperly.Abstractions;
using System.Diagnostics.CodeAnalysis;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;
using TalleRex.EnterpriseServer.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Mapperly generates this pair of extension methods from matching property names, and their
    /// nullable signatures map a null source to null.
    /// </summary>
    public static partial Microsoft365BackupPropertiesUi? ToMicrosoft365BackupPropertiesUi(this Microsoft365BackupProperties? source);
    public static partial Microsoft365BackupProperties? ToMicrosoft365BackupProperties(this Microsoft365BackupPropertiesUi? source);

    /// <summary>
    /// ByValue matches members by their underlying numeric value rather than by name, so matching
    /// members must keep the same numbers; renaming one does not break the mapping, but renumbering
    /// it does.
    /// </summary>
    [MapEnum(EnumMappingStrategy.ByValue)]
    public static partial Microsoft365BackupUnitTypeUi ToMicrosoft365BackupUnitTypeUi(Microsoft365BackupUnitType source);
    [MapEnum(EnumMappingStrategy.ByValue)]
    public static partial Microsoft365BackupUnitType ToMicrosoft365BackupUnitType(Microsoft365BackupUnitTypeUi source);

    public static partial GuestUserUi? ToGuestUserUi(GuestUser? source);

    public static partial SecurityComplianceMfaMethodTypeUi? ToSecurityComplianceMfaMethodTypeUi(
        SecurityComplianceMfaMethodType? source
    );

    #region ToOrganizationAzureSecuritySettings custom mapping rules

    /// <summary>
    /// NotNullIfNotNull tells the compiler that a non-null source gives a non-null result, which
    /// lets the wrapper set properties on result without a null check.
    /// </summary>
    [return: NotNullIfNotNull(nameof(source))]
    private static partial OrganizationAzureSecuritySettings? ToOrganizationAzureSecuritySettingsCore(
        AzureSecuritySettingsUi? source
    );

    /// <summary>
    /// Each derived flag compares one enum to a single member, so any other value yields false. A
    /// strong-auth array such as [X, Y] becomes "X,Y", and a null array stays null.
    /// </summary>
    public static OrganizationAzureSecuritySettings? ToOrganizationAzureSecuritySettings(AzureSecuritySettingsUi? source)
    {
        // Returning early here also keeps the lambdas below from reading members of a null source.
        if (source == null) return null;
        // The generated mapping runs first, so the assignments below replace whatever it produced
        // for these derived fields.
        var result = ToOrganizationAzureSecuritySettingsCore(source);

        // EmsSettingsAllLocations is bool?, true only when the type is exactly AzureSecurityLocationsType.AllLocations.
        result.EmsSettingsAllLocations = Safe(() => source.EmsSettingsLocationsType == AzureSecurityLocationsType.AllLocations);

        // EmsSettingsLocationsNone is a non-nullable bool:
        // `source.EmsSettingsLocationsType == AzureSecurityLocationsType.None`.
        result.EmsSettingsLocationsNone = Safe(() => source.EmsSettingsLocationsType == AzureSecurityLocationsType.None);

        // EmsSettingsEnforceStrongAuthType is a string built by joining the array; the source
        // can be null.
        result.EmsSettingsEnforceStrongAuthType = Safe(() =>
            source.EmsSettingsEnforceStrongAuthTypes == null
                ? null
                : string.Join(",", source.EmsSettingsEnforceStrongAuthTypes));

        // EmsSettingsEnforceMfaWithConditionalAccessRuleAllLocations: bool? true only when Type is All.
        result.EmsSettingsEnforceMfaWithConditionalAccessRuleAllLocations = Safe(() =>
            source.EmsSettingsEnforceMfaWithConditionalAccessRuleLocationType == AzureSecurityLocationsType.AllLocations);

        // EmsSettingsBlockLegacyAuthenticationAllLocations: bool? true only when Type is All.
        result.EmsSettingsBlockLegacyAuthenticationAllLocations = Safe(() =>
            source.EmsSettingsBlockLegacyAuthenticationLocationType == AzureSecurityLocationsType.AllLocations);

        // IdentityProtection LowRiskySignInRequireMfaAllUsers / AllUsers for the other three flags.
        result.IdentityProtectionLowRiskySignInRequireMfaAllUsers = Safe(() =>
            source.IdentityProtectionLowRiskySignInRequireMfaIncludeUsersType == IdentityProtectionIncludeUsersTypeUi.AllUsers);
        // User-risk flags follow the same rule: only AllUsers gives true.
        result.IdentityProtectionLowRiskyUserRequirePwChangeAllUsers = Safe(() =>
            source.IdentityProtectionLowRiskyUserRequirePwChangeIncludeUsersType == IdentityProtectionIncludeUsersTypeUi.AllUsers);
        result.IdentityProtectionMedHighRiskySignInBlockAllUsers = Safe(() =>
            source.IdentityProtectionMedHighRiskySignInBlockIncludeUsersType == IdentityProtectionIncludeUsersTypeUi.AllUsers);
        result.IdentityProtectionMedHighRiskyUserBlockAllUsers = Safe(() =>
            source.IdentityProtectionMedHighRiskyUserBlockIncludeUsersType == IdentityProtectionIncludeUsersTypeUi.AllUsers);

        // A non-null source always reaches this line with the non-null object from the core
        // mapping.
        return result;
    }

    #endregion
}
