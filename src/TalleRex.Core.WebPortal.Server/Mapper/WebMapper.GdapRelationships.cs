/*
 * Converts between the web portal's UI DTOs and the provider and server entities for GDAP
 * relationships and for two hosted-organization policies. Most pairs are Mapperly-generated
 * partial methods. Where a member needs custom conversion, a private generated "Core" method skips
 * that member and a public wrapper fills it by hand. For the two policies, each value lives in
 * UserSettings under its own key, so reading parses strings with fallback defaults and writing
 * formats them back.
 */
using Riok.Mapperly.Abstractions;

using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// Mapper between Web.Dto and Data entities.
/// </summary>
public static partial class WebMapper
{
    /// <summary>
    /// Status is left to the wrapper below, because the entity holds it as a string and the UI
    /// model holds it as an enum.
    /// </summary>
    [MapperIgnoreTarget(nameof(DelegatedAdminRelationshipUi.Status))]
    private static partial DelegatedAdminRelationshipUi ToDelegatedAdminRelationshipUiCore(DelegatedAdminRelationship source);

    public static DelegatedAdminRelationshipUi? ToDelegatedAdminRelationshipUi(DelegatedAdminRelationship? source)
    {
        // A null source returns null before the generated core runs, so the core only ever sees a
        // non-null relationship.
        if (source == null) return null;
        var ui = ToDelegatedAdminRelationshipUiCore(source);
        // Parsing ignores case, so the lower-case strings written by ToDelegatedAdminRelationship
        // parse back to the same enum member.
        ui.Status = Safe(() => Enum.Parse<DelegatedAdminRelationshipStatus>(source.Status, true));
        return ui;
    }

    /// <summary>
    /// The generated core does not read the UI Status; the wrapper writes the string form itself.
    /// </summary>
    [MapperIgnoreSource(nameof(DelegatedAdminRelationshipUi.Status))]
    private static partial DelegatedAdminRelationship ToDelegatedAdminRelationshipCore(DelegatedAdminRelationshipUi? source);

    public static DelegatedAdminRelationship? ToDelegatedAdminRelationship(DelegatedAdminRelationshipUi? source)
    {
        if (source == null) return null;
        var target = ToDelegatedAdminRelationshipCore(source);
        // The enum member's name is lower-cased, so a member named Active would be stored as
        // "active".
        target.Status = Safe(() => source.Status.ToString().ToLowerInvariant());
        return target;
    }

    /// <summary>
    /// Mapper methods for AccessDetails.
    /// </summary>
    public static partial AccessDetailsUi? ToAccessDetailsUi(AccessDetails? source);
    /// <summary>
    /// Generated by Mapperly in both directions with no custom members.
    /// </summary>
    public static partial AccessDetails? ToAccessDetails(AccessDetailsUi? source);

    /// <summary>
    /// Mapper methods for GdapCustomer.
    /// </summary>
    public static partial GdapCustomerUi? ToGdapCustomerUi(GdapCustomer? source);
    /// <summary>
    /// Generated pair with no overrides.
    /// </summary>
    public static partial GdapCustomer? ToGdapCustomer(GdapCustomerUi? source);

    /// <summary>
    /// Mapper methods for UnifiedRole.
    /// </summary>
    public static partial UnifiedRoleUi? ToUnifiedRoleUi(UnifiedRole? source);
    /// <summary>
    /// Generated pair with no overrides.
    /// </summary>
    public static partial UnifiedRole? ToUnifiedRole(UnifiedRoleUi? source);

    /// <summary>
    /// Mapper methods for AccessContainer.
    /// </summary>
    public static partial AccessContainerUi? ToAccessContainerUi(AccessContainer? source);
    /// <summary>
    /// Generated pair with no overrides.
    /// </summary>
    public static partial AccessContainer? ToAccessContainer(AccessContainerUi? source);

    /// <summary>
    /// Mapper methods for AccessAssignment.
    /// </summary>
    public static partial AccessAssignmentUi? ToAccessAssignmentUi(AccessAssignment? source);
    /// <summary>
    /// Generated pair with no overrides.
    /// </summary>
    public static partial AccessAssignment? ToAccessAssignment(AccessAssignmentUi? source);

    /// <summary>
    /// Each of these six members is stored under its own UserSettings key rather than as a
    /// property, so the public wrapper computes them after the generated core runs.
    /// </summary>
    [MapperIgnoreTarget(nameof(VeeamBackupReportPolicyUi.MinRestorePointsCount))]
    [MapperIgnoreTarget(nameof(VeeamBackupReportPolicyUi.MaxLastSeenDaysCount))]
    [MapperIgnoreTarget(nameof(VeeamBackupReportPolicyUi.MinCopiesCount))]
    [MapperIgnoreTarget(nameof(VeeamBackupReportPolicyUi.MinRpoDaysAllowed))]
    [MapperIgnoreTarget(nameof(VeeamBackupReportPolicyUi.AllowCustomerOverride))]
    [MapperIgnoreTarget(nameof(VeeamBackupReportPolicyUi.AiSummaryPromptHint))]
    private static partial VeeamBackupReportPolicyUi? ToVeeamBackupReportPolicyUiCore(UserSettings? source);

    /// <summary>
    /// Maps the Veeam backup report policy settings into the web UI model.
    /// </summary>
    public static VeeamBackupReportPolicyUi? ToVeeamBackupReportPolicyUi(UserSettings? source)
    {
        // Null settings give a null policy rather than a model filled with defaults.
        if (source == null) return null;
        var ui = ToVeeamBackupReportPolicyUiCore(source);
        // A missing key falls back to 1, written with the shared culture so that the same culture
        // parses it. A value that is present but not numeric, including an empty string, makes
        // Convert.ToInt32 throw inside the Safe call.
        ui.MinRestorePointsCount = Safe(() =>
            Convert.ToInt32(source[UserSettings.DEVICE_BACKUP_REPORT_POLICY_MIN_RESTORE_POINTS_COUNT] ?? 1.ToString(culture),
                culture));
        // Default when the key is missing: 10.
        ui.MaxLastSeenDaysCount = Safe(() =>
            Convert.ToInt32(source[UserSettings.DEVICE_BACKUP_REPORT_POLICY_MAX_LAST_SEEN_DAYS_COUNT] ?? 10.ToString(culture),
                culture));
        // Default when the key is missing: 1.
        ui.MinCopiesCount = Safe(() =>
            Convert.ToInt32(source[UserSettings.DEVICE_BACKUP_REPORT_POLICY_MIN_COPIES_COUNT] ?? 1.ToString(culture),
                culture));
        // Default when the key is missing: 10.
        ui.MinRpoDaysAllowed = Safe(() =>
            Convert.ToInt32(source[UserSettings.DEVICE_BACKUP_REPORT_POLICY_MIN_RPO_DAYS_ALLOWED] ?? 10.ToString(culture),
                culture));
        // The result is true unless the stored value parses as false. A missing value, "True" or
        // "yes" gives true, while "false" in any case gives false.
        ui.AllowCustomerOverride = Safe(() =>
            !bool.TryParse(source[UserSettings.DEVICE_BACKUP_REPORT_POLICY_ALLOW_CUSTOMER_OVERRIDE], out var allowOverride) ||
            allowOverride);
        // Only a missing (null) value takes the built-in prompt text; an empty stored string stays
        // empty.
        ui.AiSummaryPromptHint = Safe(() => source[UserSettings.DEVICE_BACKUP_REPORT_POLICY_AI_SUMMARY_PROMPT_HINT] ??
                                            """
                                            Reply in plain text only - no markdown, no HTML tags (no #, *, backticks, <, >).
                                            Structure the reply as:
                                            1. First, a list of the affected machines/objects, one line per group. Group together machines
                                               that share the same (or a very similar) failure reason, e.g.:
                                               "SQL01, SQL02, SQL03: backup failed - disk full"
                                               "WEB01, WEB02: backup failed - agent unreachable"
                                               Every item given below must appear in exactly one group; do not omit or invent any.
                                            2. Then a blank line, followed by a short (2-4 sentence) plain-language story a non-technical
                                               reader can understand, grouping similar issues together instead of repeating every name.
                                            Be concise and professional. Call out any machines that have been failing for several days in a row
                                            as higher priority than one-off/transient failures.
                                            """);
        return ui;
    }

    /// <summary>
    /// Mapperly reports any UserSettings member this method leaves unmapped.
    /// </summary>
    [MapperRequiredMapping(RequiredMappingStrategy.Target)]
    private static partial void FillUserSettingsTypeCore(VeeamBackupReportPolicyUi source, UserSettings target);

    public static UserSettings? ToUserSettings(VeeamBackupReportPolicyUi? source)
    {
        if (source is null) return null;
        // Construct builds the instance and writes the six policy keys first. The generated fill
        // then copies the remaining matching members onto that same instance, so it must run
        // second.
        var target = Construct(source);
        FillUserSettingsTypeCore(source, target);
        return target;

        UserSettings Construct(VeeamBackupReportPolicyUi src)
        {
            var d = new UserSettings();
            // These integers are formatted without a culture argument, while the reader parses
            // them with the shared culture.
            d[UserSettings.DEVICE_BACKUP_REPORT_POLICY_MIN_RESTORE_POINTS_COUNT] =
                src.MinRestorePointsCount.ToString();
            d[UserSettings.DEVICE_BACKUP_REPORT_POLICY_MAX_LAST_SEEN_DAYS_COUNT] =
                src.MaxLastSeenDaysCount.ToString();
            d[UserSettings.DEVICE_BACKUP_REPORT_POLICY_MIN_COPIES_COUNT] =
                src.MinCopiesCount.ToString();
            d[UserSettings.DEVICE_BACKUP_REPORT_POLICY_MIN_RPO_DAYS_ALLOWED] =
                src.MinRpoDaysAllowed.ToString();
            // Bool formatting gives "True" or "False", and bool.TryParse on the read path accepts
            // either.
            d[UserSettings.DEVICE_BACKUP_REPORT_POLICY_ALLOW_CUSTOMER_OVERRIDE] =
                src.AllowCustomerOverride.ToString(culture);
            // A null hint is stored as null, and reading it back yields the default prompt again.
            d[UserSettings.DEVICE_BACKUP_REPORT_POLICY_AI_SUMMARY_PROMPT_HINT] =
                src.AiSummaryPromptHint;
            return d;
        }
    }

    /// <summary>
    /// All twelve policy members come from separate UserSettings keys, so the wrapper fills them
    /// after the generated core.
    /// </summary>
    [MapperIgnoreTarget(nameof(DeviceAutoDeepDivePolicyUi.Enabled))]
    [MapperIgnoreTarget(nameof(DeviceAutoDeepDivePolicyUi.OnCaution))]
    [MapperIgnoreTarget(nameof(DeviceAutoDeepDivePolicyUi.OnDegraded))]
    [MapperIgnoreTarget(nameof(DeviceAutoDeepDivePolicyUi.OnCritical))]
    [MapperIgnoreTarget(nameof(DeviceAutoDeepDivePolicyUi.HysteresisMinutes))]
    [MapperIgnoreTarget(nameof(DeviceAutoDeepDivePolicyUi.CooldownHours))]
    [MapperIgnoreTarget(nameof(DeviceAutoDeepDivePolicyUi.MaxPerHourPerOrganization))]
    [MapperIgnoreTarget(nameof(DeviceAutoDeepDivePolicyUi.MaxPerHourPlatform))]
    [MapperIgnoreTarget(nameof(DeviceAutoDeepDivePolicyUi.MaxConcurrentPerOrganization))]
    [MapperIgnoreTarget(nameof(DeviceAutoDeepDivePolicyUi.MaxConcurrentPlatform))]
    [MapperIgnoreTarget(nameof(DeviceAutoDeepDivePolicyUi.ReuseBundleHours))]
    [MapperIgnoreTarget(nameof(DeviceAutoDeepDivePolicyUi.CoveredServiceLevelIds))]
    private static partial DeviceAutoDeepDivePolicyUi? ToDeviceAutoDeepDivePolicyUiCore(UserSettings? source);

    /// <summary>
    /// Maps the automatic Device Deep Dive policy settings into the web UI model.
    /// </summary>
    /// <param name="source">Settings to map.</param>
    /// <returns>The UI policy model.</returns>
    public static DeviceAutoDeepDivePolicyUi? ToDeviceAutoDeepDivePolicyUi(UserSettings? source)
    {
        // Null settings map to a null policy.
        if (source == null) return null;
        var ui = ToDeviceAutoDeepDivePolicyUiCore(source);
        // Enabled and OnCaution are true only when the stored value parses as true, so a missing
        // or unparsable value means false.
        ui.Enabled = Safe(() => bool.TryParse(source[UserSettings.DEVICE_AUTO_DEEPDIVE_ENABLED], out var enabled) && enabled);
        ui.OnCaution = Safe(() => bool.TryParse(source[UserSettings.DEVICE_AUTO_DEEPDIVE_ON_CAUTION], out var onCaution) && onCaution);
        // OnDegraded and OnCritical work the opposite way: they stay true unless the value parses
        // as false, so a missing key turns them on.
        ui.OnDegraded = Safe(() => !bool.TryParse(source[UserSettings.DEVICE_AUTO_DEEPDIVE_ON_DEGRADED], out var onDegraded) || onDegraded);
        ui.OnCritical = Safe(() => !bool.TryParse(source[UserSettings.DEVICE_AUTO_DEEPDIVE_ON_CRITICAL], out var onCritical) || onCritical);
        // Each numeric limit falls back to a fixed default when its key is missing (20, 24, 20,
        // 100, 5, 25 and 6, in order). Non-numeric text throws inside Safe.
        ui.HysteresisMinutes = Safe(() => Convert.ToInt32(source[UserSettings.DEVICE_AUTO_DEEPDIVE_HYSTERESIS] ?? 20.ToString(culture), culture));
        ui.CooldownHours = Safe(() => Convert.ToInt32(source[UserSettings.DEVICE_AUTO_DEEPDIVE_COOLDOWN] ?? 24.ToString(culture), culture));
        ui.MaxPerHourPerOrganization = Safe(() => Convert.ToInt32(source[UserSettings.DEVICE_AUTO_DEEPDIVE_MAX_PER_HOUR_ORG] ?? 20.ToString(culture), culture));
        ui.MaxPerHourPlatform = Safe(() => Convert.ToInt32(source[UserSettings.DEVICE_AUTO_DEEPDIVE_MAX_PER_HOUR_PLATFORM] ?? 100.ToString(culture), culture));
        ui.MaxConcurrentPerOrganization = Safe(() => Convert.ToInt32(source[UserSettings.DEVICE_AUTO_DEEPDIVE_MAX_CONCURRENT_ORG] ?? 5.ToString(culture), culture));
        ui.MaxConcurrentPlatform = Safe(() => Convert.ToInt32(source[UserSettings.DEVICE_AUTO_DEEPDIVE_MAX_CONCURRENT_PLATFORM] ?? 25.ToString(culture), culture));
        ui.ReuseBundleHours = Safe(() => Convert.ToInt32(source[UserSettings.DEVICE_AUTO_DEEPDIVE_REUSE_HOURS] ?? 6.ToString(culture), culture));
        // The raw string, which may be null when the key is absent, is passed unchanged to
        // DeviceAutoDeepDivePolicy.ParseServiceLevelIds.
        ui.CoveredServiceLevelIds = Safe(() => DeviceAutoDeepDivePolicy.ParseServiceLevelIds(source[UserSettings.DEVICE_AUTO_DEEPDIVE_COVERED_SERVICE_LEVELS]));
        return ui;
    }

    /// <summary>
    /// Copies matching members onto an existing UserSettings instance, and Mapperly reports any
    /// target member left unmapped.
    /// </summary>
    [MapperRequiredMapping(RequiredMappingStrategy.Target)]
    private static partial void FillUserSettingsTypeCore(DeviceAutoDeepDivePolicyUi source, UserSettings target);
}
