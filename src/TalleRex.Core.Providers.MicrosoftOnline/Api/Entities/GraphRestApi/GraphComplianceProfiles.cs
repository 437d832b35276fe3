/*
 * Models the JSON bodies sent to and read from the Graph device compliance endpoints, using
 * Newtonsoft attributes to map each C# property to its wire name. A listing response deserializes
 * into GraphComplianceProfiles, whose Value holds summaries with only an id and a name. Full
 * profiles come in four platform shapes that share their identity fields through
 * GraphComplianceBase, and each shape writes its own fixed @odata.type. The create variants add
 * per-rule scheduled actions to a platform shape, so one object carries both the settings and what
 * happens when a rule is not met. These types only hold values; nothing here checks them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi
{

    /// <summary>
    /// Envelope for a listing call: Value holds the summaries, and the inherited error fields let
    /// the same object carry a failed response.
    /// </summary>
    public class GraphComplianceProfiles : RestApiErrorModel
    {
        /// <summary>
        /// Only read back from responses; nothing in these types fills it in.
        /// </summary>
        [JsonProperty(PropertyName = "@odata.context")]
        public string OdataContext { get; set; }

        [JsonProperty(PropertyName = "@odata.count")]
        public int Count { get; set; }

        /// <summary>
        /// Stays null, not an empty list, when the response has no "value" array, so iterating it
        /// without a null check throws.
        /// </summary>
        [JsonProperty("value")]
        public List<GraphComplianceProfile> Value { get; set; }
    }

    /// <summary>
    /// Summary shape with only id and displayName, used when listing profiles; inherits the error
    /// fields so a failed call can be read from the same object.
    /// </summary>
    public class GraphComplianceProfile : RestApiErrorModel
    {
        /// <summary>
        /// Because Id is a Guid, a missing id leaves Guid.Empty, and an id string that is not a
        /// GUID makes deserialization fail.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public Guid Id { get; set; }

        /// <summary>
        /// The attribute alone sets the JSON key, so renaming the C# property leaves the wire
        /// format unchanged, while editing the attribute string changes it.
        /// </summary>
        [JsonProperty(PropertyName = "displayName")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Groups the actions run when the rule named by RuleName is not met.
    /// </summary>
    public class ScheduledActionsForRule
    {
        /// <summary>
        /// Free text with no enum behind it, so any value is passed through as given.
        /// </summary>
        [JsonProperty(PropertyName = "ruleName")]
        public string RuleName { get; set; }

        /// <summary>
        /// Null when the key is absent; each entry is one action with its own grace period and
        /// recipients.
        /// </summary>
        [JsonProperty(PropertyName = "scheduledActionConfigurations")]
        public ScheduledActionConfiguration[] ScheduledActionConfigurations { get; set; }
    }

    /// <summary>
    /// One action inside a ScheduledActionsForRule entry; every field is plain data with no
    /// defaults beyond the type defaults.
    /// </summary>
    public class ScheduledActionConfiguration
    {
        /// <summary>
        /// An unrecognised action name is not rejected here and is only seen by whatever reads the
        /// serialized body.
        /// </summary>
        [JsonProperty(PropertyName = "actionType")]
        public string ActionType { get; set; }

        /// <summary>
        /// Whole hours; 0 leaves no grace period before the action runs.
        /// </summary>
        [JsonProperty(PropertyName = "gracePeriodHours")]
        public int GracePeriodHours { get; set; }

        /// <summary>
        /// Null and empty both mean no extra recipients.
        /// </summary>
        [JsonProperty(PropertyName = "notificationMessageCCList")]
        public string[] NotificationMessageCcList { get; set; }

        /// <summary>
        /// Kept as a string, unlike the Guid ids, so an empty or malformed template id is
        /// serialized as given instead of failing.
        /// </summary>
        [JsonProperty(PropertyName = "notificationTemplateId")]
        public string NotificationTemplateId { get; set; }
    }

    /// <summary>
    /// Shared identity for the per-platform profiles; each subclass fixes ODataType so the service
    /// knows which concrete type a body holds.
    /// </summary>
    public class GraphComplianceBase
    {
        /// <summary>
        /// A Guid can never be null, so an unset Id is still written into a create body as
        /// Guid.Empty.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Null unless assigned, and then written as a JSON null unless the serializer skips nulls.
        /// </summary>
        [JsonProperty(PropertyName = "displayName")]
        public string Name { get; set; }

        /// <summary>
        /// Getter only, so it is written on serialization but never set from incoming JSON; the
        /// subclass constant always wins.
        /// </summary>
        [JsonProperty(PropertyName = "@odata.type")]
        public virtual string ODataType { get; }
    }

    /// <summary>
    /// Create shapes add Actions on top of the profile; Actions is written under the name
    /// "scheduledActionsForRule" that IGraphComplianceCreateBase gives it.
    /// </summary>
    public class GraphWindowsComplianceProfileCreate : GraphWindowsComplianceProfile, IGraphComplianceCreateBase
    {
        /// <summary>
        /// C# allows only one base class, and the platform profile already fills that slot, so each
        /// create class declares Actions itself rather than inheriting it.
        /// </summary>
        public ScheduledActionsForRule[] Actions { get; set; }
    }

    public class GraphMacOsComplianceProfileCreate : GraphMacOsComplianceProfile, IGraphComplianceCreateBase
    {
        public ScheduledActionsForRule[] Actions { get; set; }
    }

    public class GraphAndroidComplianceProfileCreate : GraphAndroidComplianceProfile, IGraphComplianceCreateBase
    {
        public ScheduledActionsForRule[] Actions { get; set; }
    }

    public class GraphiOsComplianceProfileCreate : GraphiOsComplianceProfile, IGraphComplianceCreateBase
    {
        public ScheduledActionsForRule[] Actions { get; set; }
    }

    /// <summary>
    /// Setting values are strings, so booleans and numbers are sent as text exactly as assigned,
    /// and unset ones are written as null unless the serializer is told to skip nulls.
    /// </summary>
    public class GraphAndroidComplianceProfile : GraphComplianceBase
    {
        /// <summary>
        /// Written into every Android body; changing this string changes which concrete type the
        /// body claims to be.
        /// </summary>
        public override string ODataType => "#microsoft.graph.androidCompliancePolicy";

        [JsonProperty(PropertyName = "advancedThreatProtectionRequiredSecurityLevel")]
        public string AdvancedThreatProtectionRequiredSecurityLevel { get; set; }

        [JsonProperty(PropertyName = "securityBlockJailbrokenDevices")]
        public string SecurityBlockJailbrokenDevices { get; set; }

        [JsonProperty(PropertyName = "deviceThreatProtectionRequiredSecurityLevel")]
        public string DeviceThreatProtectionRequiredSecurityLevel { get; set; }

        /// <summary>
        /// The evaluation type is plain text, so a misspelt value reaches the serialized body
        /// unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "securityRequiredAndroidSafetyNetEvaluationType")]
        public string SecurityRequiredAndroidSafetyNetEvaluationType { get; set; }

        [JsonProperty(PropertyName = "securityRequireSafetyNetAttestationBasicIntegrity")]
        public string SecurityRequireSafetyNetAttestationBasicIntegrity { get; set; }

        /// <summary>
        /// Nothing here checks that the minimum is not above OsMaximumVersion; both are written as
        /// given.
        /// </summary>
        [JsonProperty(PropertyName = "osMinimumVersion")]
        public string OsMinimumVersion { get; set; }

        [JsonProperty(PropertyName = "osMaximumVersion")]
        public string OsMaximumVersion { get; set; }

        /// <summary>
        /// A patch level is stored as text with no date or format parsing.
        /// </summary>
        [JsonProperty(PropertyName = "minAndroidSecurityPatchLevel")]
        public string MinAndroidSecurityPatchLevel { get; set; }

        /// <summary>
        /// Assigning "true" produces "passwordRequired": "true", a quoted string rather than a JSON
        /// boolean.
        /// </summary>
        [JsonProperty(PropertyName = "passwordRequired")]
        public string PasswordRequired { get; set; }

        [JsonProperty(PropertyName = "passwordRequiredType")]
        public string PasswordRequiredType { get; set; }

        /// <summary>
        /// A string rather than an int, so a number such as 8 must be supplied as "8" and is not
        /// range checked here.
        /// </summary>
        [JsonProperty(PropertyName = "passwordMinimumLength")]
        public string PasswordMinimumLength { get; set; }

        /// <summary>
        /// Letter, lower-case, upper-case, non-letter, numeric and symbol minimums are independent
        /// fields, and none of them is checked against PasswordMinimumLength.
        /// </summary>
        [JsonProperty(PropertyName = "passwordMinimumLetterCharacters")]
        public string PasswordMinimumLetterCharacters { get; set; }

        [JsonProperty(PropertyName = "passwordMinimumLowerCaseCharacters")]
        public string PasswordMinimumLowerCaseCharacters { get; set; }

        [JsonProperty(PropertyName = "passwordMinimumUpperCaseCharacters")]
        public string PasswordMinimumUpperCaseCharacters { get; set; }

        [JsonProperty(PropertyName = "passwordMinimumNonLetterCharacters")]
        public string PasswordMinimumNonLetterCharacters { get; set; }

        [JsonProperty(PropertyName = "passwordMinimumNumericCharacters")]
        public string PasswordMinimumNumericCharacters { get; set; }

        [JsonProperty(PropertyName = "passwordMinimumSymbolCharacters")]
        public string PasswordMinimumSymbolCharacters { get; set; }

        /// <summary>
        /// A value such as "15" is sent as the text "15"; no unit conversion happens here.
        /// </summary>
        [JsonProperty(PropertyName = "passwordMinutesOfInactivityBeforeLock")]
        public string PasswordMinutesOfInactivityBeforeLock { get; set; }

        [JsonProperty(PropertyName = "passwordExpirationDays")]
        public string PasswordExpirationDays { get; set; }

        /// <summary>
        /// This Android key differs from the passwordPreviousPasswordBlockCount key that the macOS
        /// and Windows shapes use.
        /// </summary>
        [JsonProperty(PropertyName = "passwordPreviousPasswordCountToBlock")]
        public string PasswordPreviousPasswordCountToBlock { get; set; }

        [JsonProperty(PropertyName = "storageRequireEncryption")]
        public string StorageRequireEncryption { get; set; }

        [JsonProperty(PropertyName = "securityRequireIntuneAppIntegrity")]
        public string SecurityRequireIntuneAppIntegrity { get; set; }
    }

    /// <summary>
    /// Same string-valued pattern as the Android shape, plus build version bounds and a restricted
    /// app list.
    /// </summary>
    public class GraphiOsComplianceProfile : GraphComplianceBase
    {
        /// <summary>
        /// Written into every iOS body as the type discriminator.
        /// </summary>
        public override string ODataType => "#microsoft.graph.iosCompliancePolicy";

        [JsonProperty(PropertyName = "managedEmailProfileRequired")]
        public string ManagedEmailProfileRequired { get; set; }

        [JsonProperty(PropertyName = "securityBlockJailbrokenDevices")]
        public string SecurityBlockJailbrokenDevices { get; set; }

        [JsonProperty(PropertyName = "deviceThreatProtectionRequiredSecurityLevel")]
        public string DeviceThreatProtectionRequiredSecurityLevel { get; set; }

        [JsonProperty(PropertyName = "osMinimumVersion")]
        public string OsMinimumVersion { get; set; }

        [JsonProperty(PropertyName = "osMaximumVersion")]
        public string OsMaximumVersion { get; set; }

        /// <summary>
        /// Build versions are kept separate from OsMinimumVersion and OsMaximumVersion, so a body
        /// can bound either one or both.
        /// </summary>
        [JsonProperty(PropertyName = "osMinimumBuildVersion")]
        public string OsMinimumBuildVersion { get; set; }

        [JsonProperty(PropertyName = "osMaximumBuildVersion")]
        public string OsMaximumBuildVersion { get; set; }

        [JsonProperty(PropertyName = "advancedThreatProtectionRequiredSecurityLevel")]
        public string AdvancedThreatProtectionRequiredSecurityLevel { get; set; }

        [JsonProperty(PropertyName = "passcodeRequired")]
        public string PasscodeRequired { get; set; }

        /// <summary>
        /// iOS names these settings passcode rather than password, so its keys differ from the
        /// other platforms even where the meaning matches.
        /// </summary>
        [JsonProperty(PropertyName = "passcodeMinimumLength")]
        public string PasscodeMinimumLength { get; set; }

        [JsonProperty(PropertyName = "passcodeRequiredType")]
        public string PasscodeRequiredType { get; set; }

        /// <summary>
        /// Stored as text, so "2" and "two" are equally accepted here.
        /// </summary>
        [JsonProperty(PropertyName = "passcodeMinimumCharacterSetCount")]
        public string PasscodeMinimumCharacterSetCount { get; set; }

        [JsonProperty(PropertyName = "passcodeMinutesOfInactivityBeforeLock")]
        public string PasscodeMinutesOfInactivityBeforeLock { get; set; }

        /// <summary>
        /// Separate from PasscodeMinutesOfInactivityBeforeLock; the two values are written
        /// independently, with no ordering enforced.
        /// </summary>
        [JsonProperty(PropertyName = "passcodeMinutesOfInactivityBeforeScreenTimeout")]
        public string PasscodeMinutesOfInactivityBeforeScreenTimeout { get; set; }

        [JsonProperty(PropertyName = "passcodeExpirationDays")]
        public string PasscodeExpirationDays { get; set; }

        [JsonProperty(PropertyName = "passcodePreviousPasscodeBlockCount")]
        public string PasscodePreviousPasscodeBlockCount { get; set; }

        /// <summary>
        /// Kept as a raw JArray so app entries of any shape pass through unchanged.
        /// </summary>
        [JsonProperty(PropertyName = "restrictedApps")]
        public Newtonsoft.Json.Linq.JArray RestrictedApps { get; set; }
    }

    /// <summary>
    /// Uses passwordPreviousPasswordBlockCount, unlike the Android name
    /// passwordPreviousPasswordCountToBlock, so the two shapes are not interchangeable.
    /// </summary>
    public class GraphMacOsComplianceProfile : GraphComplianceBase
    {
        /// <summary>
        /// Written into every macOS body as the type discriminator.
        /// </summary>
        public override string ODataType => "#microsoft.graph.macOSCompliancePolicy";

        [JsonProperty(PropertyName = "systemIntegrityProtectionEnabled")]
        public string SystemIntegrityProtectionEnabled { get; set; }

        [JsonProperty(PropertyName = "osMinimumVersion")]
        public string OsMinimumVersion { get; set; }

        [JsonProperty(PropertyName = "osMaximumVersion")]
        public string OsMaximumVersion { get; set; }

        [JsonProperty(PropertyName = "osMinimumBuildVersion")]
        public string OsMinimumBuildVersion { get; set; }

        [JsonProperty(PropertyName = "osMaximumBuildVersion")]
        public string OsMaximumBuildVersion { get; set; }

        [JsonProperty(PropertyName = "passwordRequired")]
        public string PasswordRequired { get; set; }

        [JsonProperty(PropertyName = "passwordBlockSimple")]
        public string PasswordBlockSimple { get; set; }

        [JsonProperty(PropertyName = "passwordMinimumLength")]
        public string PasswordMinimumLength { get; set; }

        [JsonProperty(PropertyName = "passwordRequiredType")]
        public string PasswordRequiredType { get; set; }

        /// <summary>
        /// A count stored as text, with no range check.
        /// </summary>
        [JsonProperty(PropertyName = "passwordMinimumCharacterSetCount")]
        public string PasswordMinimumCharacterSetCount { get; set; }

        [JsonProperty(PropertyName = "passwordMinutesOfInactivityBeforeLock")]
        public string PasswordMinutesOfInactivityBeforeLock { get; set; }

        [JsonProperty(PropertyName = "passwordExpirationDays")]
        public string PasswordExpirationDays { get; set; }

        [JsonProperty(PropertyName = "passwordPreviousPasswordBlockCount")]
        public string PasswordPreviousPasswordBlockCount { get; set; }

        [JsonProperty(PropertyName = "storageRequireEncryption")]
        public string StorageRequireEncryption { get; set; }

        /// <summary>
        /// FirewallEnabled, FirewallBlockAllIncoming and FirewallEnableStealthMode are written
        /// independently; nothing ties the last two to the first.
        /// </summary>
        [JsonProperty(PropertyName = "firewallEnabled")]
        public string FirewallEnabled { get; set; }

        [JsonProperty(PropertyName = "firewallBlockAllIncoming")]
        public string FirewallBlockAllIncoming { get; set; }

        [JsonProperty(PropertyName = "firewallEnableStealthMode")]
        public string FirewallEnableStealthMode { get; set; }

        /// <summary>
        /// Free text, passed through as assigned.
        /// </summary>
        [JsonProperty(PropertyName = "gatekeeperAllowedAppSource")]
        public string GatekeeperAllowedAppSource { get; set; }
    }

    /// <summary>
    /// Carries both desktop and mobile OS version bounds; all values are strings like the other
    /// platforms.
    /// </summary>
    public class GraphWindowsComplianceProfile : GraphComplianceBase
    {
        /// <summary>
        /// Written into every Windows body as the type discriminator.
        /// </summary>
        public override string ODataType => "#microsoft.graph.windows10CompliancePolicy";

        /// <summary>
        /// BitLockerEnabled, SecureBootEnabled and CodeIntegrityEnabled are separate string flags;
        /// leaving one null omits it only when nulls are skipped.
        /// </summary>
        [JsonProperty(PropertyName = "bitLockerEnabled")]
        public string BitLockerEnabled { get; set; }

        [JsonProperty(PropertyName = "secureBootEnabled")]
        public string SecureBootEnabled { get; set; }

        [JsonProperty(PropertyName = "codeIntegrityEnabled")]
        public string CodeIntegrityEnabled { get; set; }

        [JsonProperty(PropertyName = "osMinimumVersion")]
        public string OsMinimumVersion { get; set; }

        [JsonProperty(PropertyName = "osMaximumVersion")]
        public string OsMaximumVersion { get; set; }

        /// <summary>
        /// Mobile bounds sit beside the desktop bounds in the same body, and neither pair is
        /// compared with the other.
        /// </summary>
        [JsonProperty(PropertyName = "mobileOsMinimumVersion")]
        public string MobileOsMinimumVersion { get; set; }

        [JsonProperty(PropertyName = "mobileOsMaximumVersion")]
        public string MobileOsMaximumVersion { get; set; }

        [JsonProperty(PropertyName = "configurationManagerComplianceRequired")]
        public string ConfigurationManagerComplianceRequired { get; set; }

        [JsonProperty(PropertyName = "passwordRequired")]
        public string PasswordRequired { get; set; }

        [JsonProperty(PropertyName = "passwordBlockSimple")]
        public string PasswordBlockSimple { get; set; }

        [JsonProperty(PropertyName = "passwordRequiredType")]
        public string PasswordRequiredType { get; set; }

        [JsonProperty(PropertyName = "passwordMinimumLength")]
        public string PasswordMinimumLength { get; set; }

        [JsonProperty(PropertyName = "passwordMinutesOfInactivityBeforeLock")]
        public string PasswordMinutesOfInactivityBeforeLock { get; set; }

        [JsonProperty(PropertyName = "passwordExpirationDays")]
        public string PasswordExpirationDays { get; set; }

        [JsonProperty(PropertyName = "passwordPreviousPasswordBlockCount")]
        public string PasswordPreviousPasswordBlockCount { get; set; }

        /// <summary>
        /// Separate from PasswordRequired; setting one does not set the other.
        /// </summary>
        [JsonProperty(PropertyName = "passwordRequiredToUnlockFromIdle")]
        public string PasswordRequiredToUnlockFromIdle { get; set; }

        [JsonProperty(PropertyName = "storageRequireEncryption")]
        public string StorageRequireEncryption { get; set; }

        [JsonProperty(PropertyName = "activeFirewallRequired")]
        public string ActiveFirewallRequired { get; set; }

        [JsonProperty(PropertyName = "tpmRequired")]
        public string TpmRequired { get; set; }

        [JsonProperty(PropertyName = "antivirusRequired")]
        public string AntivirusRequired { get; set; }

        [JsonProperty(PropertyName = "antiSpywareRequired")]
        public string AntiSpywareRequired { get; set; }

        [JsonProperty(PropertyName = "defenderEnabled")]
        public string DefenderEnabled { get; set; }

        /// <summary>
        /// A version kept as text, so no version ordering is applied here.
        /// </summary>
        [JsonProperty(PropertyName = "defenderVersion")]
        public string DefenderVersion { get; set; }

        [JsonProperty(PropertyName = "signatureOutOfDate")]
        public string SignatureOutOfDate { get; set; }

        [JsonProperty(PropertyName = "rtpEnabled")]
        public string RtpEnabled { get; set; }

        /// <summary>
        /// The same key appears on the Android and iOS shapes, each as a separate string property.
        /// </summary>
        [JsonProperty(PropertyName = "deviceThreatProtectionRequiredSecurityLevel")]
        public string DeviceThreatProtectionRequiredSecurityLevel { get; set; }
    }
}
