using System.Linq;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Code.Users;

/// <summary>
/// The rules of a <see cref="UserPasswordPolicy"/>: each set limit is checked, an unset one is no rule.
/// </summary>
public static class PasswordPolicyValidator
{
    public static bool IsValid(UserPasswordPolicy? policy, string? password, string? userName)
    {
        if (string.IsNullOrEmpty(password))
            return false;
        if (policy == null)
            return true;

        return (policy.MinLength is not int min || password.Length >= min)
            && (policy.MaxLength is not int max || max <= 0 || password.Length <= max)
            && (policy.MinNumbers is not int numbers || password.Count(char.IsDigit) >= numbers)
            && (policy.MinUpperCase is not int upper || password.Count(char.IsUpper) >= upper)
            && (policy.MinSymbols is not int symbols || password.Count(c => !char.IsLetterOrDigit(c)) >= symbols)
            && (!policy.NotEqualToUserName || !string.Equals(password, userName, global::System.StringComparison.OrdinalIgnoreCase));
    }
}
