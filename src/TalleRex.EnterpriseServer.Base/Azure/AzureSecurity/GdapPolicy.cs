using System.Globalization;
using Newtonsoft.Json;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Base.Azure.AzureSecurity;

/// <summary>
/// A GDAP relationship policy (roles, group assignments, duration, partner name). Read from the
/// AzureGdapPolicy settings: the single policy's values are kept under their own keys as JSON or
/// invariant text, and the named policies as one JSON list under <see cref="UserSettings.AZURE_GDAP_POLICY_VALUE"/>.
/// </summary>
public class GdapPolicy
{
    public string PolicyName { get; set; }
    public bool IsDefault { get; set; }
    public string[] RoleDefinitionsIds { get; set; } = [];
    public List<GdapAccessAssignment> AccessAssignments { get; set; } = [];
    public int Duration { get; set; }
    public string PartnerName { get; set; }

    /// <summary>The named policies; empty when none were saved.</summary>
    [JsonIgnore]
    public List<GdapPolicy> AllPolicies { get; set; } = [];

    public GdapPolicy()
    {
    }

    public GdapPolicy(UserSettings settings)
    {
        if (settings == null) return;

        RoleDefinitionsIds = FromJson<string[]>(settings[UserSettings.AZURE_GDAP_ROLE_DEFINITIONS_IDS]) ?? [];
        AccessAssignments = FromJson<List<GdapAccessAssignment>>(settings[UserSettings.AZURE_GDAP_ACCESS_ASSIGNMEENTS]) ?? [];
        Duration = int.TryParse(settings[UserSettings.AZURE_GDAP_RELATIONSHIP_DURATION], NumberStyles.Integer, CultureInfo.InvariantCulture, out var days) ? days : 0;
        PartnerName = settings[UserSettings.AZURE_GDAP_PARTNER_NAME];
        AllPolicies = FromJson<List<GdapPolicy>>(settings[UserSettings.AZURE_GDAP_POLICY_VALUE]) ?? [];
    }

    private static T FromJson<T>(string json) where T : class
    {
        return string.IsNullOrWhiteSpace(json) ? null : JsonConvert.DeserializeObject<T>(json);
    }
}
