using Newtonsoft.Json;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The user settings written back to the tenant's directory properties. Only the properties that are
/// set are sent (null ones are left out of the request), so the rest keep their values.
/// </summary>
public class DirectoriesPropertiesUpdateModel
{
    [JsonProperty("usersCanRegisterApps")]
    public bool? UsersCanRegisterApps { get; set; }

    [JsonProperty("restrictNonAdminUsers")]
    public bool? RestrictNonAdminUsers { get; set; }

    [JsonProperty("enableLinkedInAppFamily")]
    public int? EnableLinkedInAppFamily { get; set; }

    [JsonProperty("linkedInSelectedGroupObjectId")]
    public string LinkedInSelectedGroupObjectId { get; set; }
}
