/*
 * Newtonsoft.Json shapes for an MDM application's URL settings and for directory group entries.
 * The JsonProperty names fix the wire keys, so the properties can be renamed without changing the
 * JSON.
 */
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AdExtAzureRestApi;

public class MdmApplicationJsonModelAppData
{
    [JsonProperty("mamEnrollmentUrl")]
    public string MamEnrollmentUrl { get; set; }

    [JsonProperty("mamComplianceUrl")]
    public string MamComplianceUrl { get; set; }

    [JsonProperty("mamTermsOfUseUrl")]
    public string MamTermsOfUseUrl { get; set; }

    [JsonProperty("enrollmentUrl")]
    public string EnrollmentUrl { get; set; }

    [JsonProperty("complianceUrl")]
    public string ComplianceUrl { get; set; }

    [JsonProperty("termsOfUseUrl")]
    public string TermsOfUseUrl { get; set; }
}

public class MdmApplicationJsonModelGroups
{
    [JsonProperty("objectId")]
    public string ObjectId { get; set; }

    [JsonProperty("displayName")]
    public string DisplayName { get; set; }

    /// <summary>
    /// Typed object, so any JSON value, null or boolean alike, is accepted without conversion.
    /// </summary>
    [JsonProperty("dirSyncEnabled")]
    public object DirSyncEnabled { get; set; }

    [JsonProperty("groupTypes")]
    public string[] GroupTypes { get; set; }

    /// <summary>
    /// Non-nullable: a missing key leaves false, while an explicit JSON null fails deserialization.
    /// The same holds for MailEnabled.
    /// </summary>
    [JsonProperty("securityEnabled")]
    public bool SecurityEnabled { get; set; }

    [JsonProperty("mailEnabled")]
    public bool MailEnabled { get; set; }
}
