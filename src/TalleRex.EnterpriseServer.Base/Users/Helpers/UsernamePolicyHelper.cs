using System.Text.Json;

namespace TalleRex.EnterpriseServer.Base.Users.Helpers;

/// <summary>
/// Reads and writes a name policy setting value (account, group, database names). No part shows the
/// stored format, so the value is the policy serialized as JSON (System.Text.Json), both ways here.
/// </summary>
public static class UsernamePolicyHelper
{
    /// <summary>The stored value of the policy; null for no policy.</summary>
    public static string FormatUsernamePolicy(UsernamePolicy policy)
    {
        return policy == null ? null : JsonSerializer.Serialize(policy);
    }

    /// <summary>The policy of a stored value; a new (empty) policy when nothing is stored.</summary>
    public static UsernamePolicy ParseUsernamePolicy(string value)
    {
        return string.IsNullOrWhiteSpace(value)
            ? new UsernamePolicy()
            : JsonSerializer.Deserialize<UsernamePolicy>(value);
    }
}
