/*
 * Newtonsoft.Json shape for a self-service password reset policy document. It covers which
 * verification methods are enabled and allowed, how many are required, the registration and skip
 * rules, the help-desk link, the notification settings and the groups the policy applies to. The
 * JsonProperty strings decide which keys bind, so keep them exactly as they are, even when
 * renaming properties.
 */
using Newtonsoft.Json;
using System;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AdExtAzureRestApi;

public class PasswordResetPoliciesJsonModel
{
    [JsonProperty("objectId")]
    public string ObjectId { get; set; }

    /// <summary>
    /// Kept as a raw int with no enum mapping, so callers must interpret the number themselves.
    /// </summary>
    [JsonProperty("enablementType")]
    public int EnablementType { get; set; }

    /// <summary>
    /// Non-nullable int: an absent key gives 0 and a JSON null fails deserialization. The same
    /// holds for every int and bool property in this class.
    /// </summary>
    [JsonProperty("numberOfAuthenticationMethodsRequired")]
    public int NumberOfAuthenticationMethodsRequired { get; set; }

    [JsonProperty("emailOptionEnabled")]
    public bool EmailOptionEnabled { get; set; }

    [JsonProperty("mobilePhoneOptionEnabled")]
    public bool MobilePhoneOptionEnabled { get; set; }

    [JsonProperty("officePhoneOptionEnabled")]
    public bool OfficePhoneOptionEnabled { get; set; }

    [JsonProperty("securityQuestionsOptionEnabled")]
    public bool SecurityQuestionsOptionEnabled { get; set; }

    [JsonProperty("mobileAppNotificationEnabled")]
    public bool MobileAppNotificationEnabled { get; set; }

    [JsonProperty("mobileAppCodeEnabled")]
    public bool MobileAppCodeEnabled { get; set; }

    [JsonProperty("numberOfQuestionsToRegister")]
    public int NumberOfQuestionsToRegister { get; set; }

    [JsonProperty("numberOfQuestionsToReset")]
    public int NumberOfQuestionsToReset { get; set; }

    [JsonProperty("registrationRequiredOnSignIn")]
    public bool RegistrationRequiredOnSignIn { get; set; }

    /// <summary>
    /// The JSON key must match the service's spelling exactly; the property name follows that
    /// spelling.
    /// </summary>
    [JsonProperty("registrationReconfirmIntevalInDays")]
    public int RegistrationReconfirmIntevalInDays { get; set; }

    [JsonProperty("skipRegistrationAllowed")]
    public bool SkipRegistrationAllowed { get; set; }

    [JsonProperty("skipRegistrationMaxAllowedDays")]
    public int SkipRegistrationMaxAllowedDays { get; set; }

    [JsonProperty("customizeHelpdeskLink")]
    public bool CustomizeHelpdeskLink { get; set; }

    [JsonProperty("customHelpdeskEmailOrUrl")]
    public string CustomHelpdeskEmailOrUrl { get; set; }

    [JsonProperty("notifyUsersOnPasswordReset")]
    public bool NotifyUsersOnPasswordReset { get; set; }

    [JsonProperty("notifyOnAdminPasswordReset")]
    public bool NotifyOnAdminPasswordReset { get; set; }

    /// <summary>
    /// Each element must be a GUID string that Newtonsoft can parse, or deserialization fails. A
    /// JSON null leaves the array null.
    /// </summary>
    [JsonProperty("passwordResetEnabledGroupIds")]
    public Guid[] PasswordResetEnabledGroupIds { get; set; }

    [JsonProperty("passwordResetEnabledGroupName")]
    public string PasswordResetEnabledGroupName { get; set; }

    /// <summary>
    /// The Allowed flags are separate keys from the Enabled flags above, and deserialization links
    /// none of them to another.
    /// </summary>
    [JsonProperty("emailOptionAllowed")]
    public bool EmailOptionAllowed { get; set; }

    [JsonProperty("mobilePhoneOptionAllowed")]
    public bool MobilePhoneOptionAllowed { get; set; }

    [JsonProperty("officePhoneOptionAllowed")]
    public bool OfficePhoneOptionAllowed { get; set; }

    [JsonProperty("securityQuestionsOptionAllowed")]
    public bool SecurityQuestionsOptionAllowed { get; set; }

    [JsonProperty("mobileAppNotificationOptionAllowed")]
    public bool MobileAppNotificationOptionAllowed { get; set; }

    [JsonProperty("mobileAppCodeOptionAllowed")]
    public bool MobileAppCodeOptionAllowed { get; set; }
}
