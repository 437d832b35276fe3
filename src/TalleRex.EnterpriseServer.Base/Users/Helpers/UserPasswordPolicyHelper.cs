using System.Text.Json;

namespace TalleRex.EnterpriseServer.Base.Users.Helpers;

/// <summary>
/// Reads and writes a password policy setting value. No part shows the stored format, so the value is
/// the policy serialized as JSON (System.Text.Json), both ways here. The three flags are taken as the
/// portal's mapper passes them; the JSON holds the whole policy, so they don't change the value.
/// </summary>
public static class UserPasswordPolicyHelper
{
    /// <summary>The stored value of the policy; null for no policy.</summary>
    public static string FormatUserPasswordPolicy(UserPasswordPolicyExtended policy, bool flag1, bool flag2, bool flag3)
    {
        return policy == null ? null : JsonSerializer.Serialize(policy);
    }

    /// <summary>The policy of a stored value; a new (empty) policy when nothing is stored.</summary>
    public static UserPasswordPolicyExtended ParseUserPasswordPolicy(string value, bool flag1, bool flag2, bool flag3)
    {
        return string.IsNullOrWhiteSpace(value)
            ? new UserPasswordPolicyExtended()
            : JsonSerializer.Deserialize<UserPasswordPolicyExtended>(value);
    }
}
