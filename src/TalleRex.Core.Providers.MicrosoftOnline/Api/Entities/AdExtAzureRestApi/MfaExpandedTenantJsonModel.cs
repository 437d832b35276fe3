/*
 * Newtonsoft.Json shape for an expanded MFA tenant settings document. It also carries the fields
 * of RestApiErrorModel, and its group entries are MfaExpandedTenantJsonModelGroup. Properties
 * typed object or object[] take whatever JSON the service sends, without conversion. The nullable
 * numbers accept JSON null, and the plain booleans default to false when a key is absent.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AdExtAzureRestApi;

public class MfaExpandedTenantJsonModel : RestApiErrorModel
{
    [JsonProperty("tenantId")]
    public string TenantId { get; set; }

    [JsonProperty("licenseKey")]
    public string LicenseKey { get; set; }

    /// <summary>
    /// Nullable, so a null or missing customerId stays null rather than failing or becoming zero.
    /// </summary>
    [JsonProperty("customerId")]
    public long? CustomerId { get; set; }

    /// <summary>
    /// Typed object: a number arrives as a boxed long or double, a string as a string and a nested
    /// object as a JSON token. Readers must check the runtime type before using the value.
    /// </summary>
    [JsonProperty("accountLockoutDurationMinutes")]
    public object AccountLockoutDurationMinutes { get; set; }

    [JsonProperty("accountLockoutResetMinutes")]
    public object AccountLockoutResetMinutes { get; set; }

    [JsonProperty("accountLockoutThreshold")]
    public object AccountLockoutThreshold { get; set; }

    /// <summary>
    /// Plain bool: an absent key gives false, while a JSON null here fails the whole
    /// deserialization.
    /// </summary>
    [JsonProperty("allowPhoneMenu")]
    public bool AllowPhoneMenu { get; set; }

    [JsonProperty("blockForFraud")]
    public bool BlockForFraud { get; set; }

    [JsonProperty("callerId")]
    public string CallerId { get; set; }

    [JsonProperty("defaultBypassTimespan")]
    public long? DefaultBypassTimespan { get; set; }

    [JsonProperty("enableFraudAlert")]
    public bool EnableFraudAlert { get; set; }

    [JsonProperty("fraudCode")]
    public object FraudCode { get; set; }

    [JsonProperty("fraudNotificationEmailAddresses")]
    public object FraudNotificationEmailAddresses { get; set; }

    [JsonProperty("oneTimeBypassEmailAddresses")]
    public object OneTimeBypassEmailAddresses { get; set; }

    [JsonProperty("pinAttempts")]
    public int? PinAttempts { get; set; }

    [JsonProperty("sayExtensionDigits")]
    public bool SayExtensionDigits { get; set; }

    [JsonProperty("smsTimeoutSeconds")]
    public object SmsTimeoutSeconds { get; set; }

    /// <summary>
    /// Each element keeps the JSON shape of its source; objects in the array are not mapped to any
    /// type.
    /// </summary>
    [JsonProperty("caches")]
    public object[] Caches { get; set; }

    [JsonProperty("notifications")]
    public object Notifications { get; set; }

    [JsonProperty("notificationEmailAddresses")]
    public object[] NotificationEmailAddresses { get; set; }

    [JsonProperty("greetings")]
    public object[] Greetings { get; set; }

    [JsonProperty("blockedUsers")]
    public object[] BlockedUsers { get; set; }

    [JsonProperty("bypassedUsers")]
    public object[] BypassedUsers { get; set; }

    /// <summary>
    /// Each element binds to MfaExpandedTenantJsonModelGroup, and a null groups value leaves the
    /// array null.
    /// </summary>
    [JsonProperty("groups")]
    public MfaExpandedTenantJsonModelGroup[] Groups { get; set; }

    [JsonProperty("etag")]
    public string Etag { get; set; }
}

/// <summary>
/// One entry in the tenant's groups array. Id is nullable, so a group without an id still
/// deserializes.
/// </summary>
public class MfaExpandedTenantJsonModelGroup
{
    [JsonProperty("id")]
    public long? Id { get; set; }

    [JsonProperty("groupName")]
    public string GroupName { get; set; }

    [JsonProperty("etag")]
    public string Etag { get; set; }
}
