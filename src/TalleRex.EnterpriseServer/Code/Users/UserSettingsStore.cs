using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.Helpers;
using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.EnterpriseServer.Code.Users;

/// <summary>
/// The settings reads that the services apply themselves, with no caller to check: sign-in, first install and password
/// restore run before anyone is signed in, yet the user's password policy and the administrator's policies bind them.
/// What a caller asks to see goes through <see cref="UserController"/> and its access check instead.
/// </summary>
internal static class UserSettingsStore
{
    /// <summary>The account and its owners up to the top, nearest first.</summary>
    public static List<int> OwnerChain(EnterpriseServerContext db, int userId)
    {
        var chain = new List<int>();
        int? current = userId;
        while (current is int id && !chain.Contains(id) && chain.Count < 64)
        {
            chain.Add(id);
            current = db.Users.Where(u => u.UserID == id).Select(u => u.OwnerID).FirstOrDefault();
        }
        return chain;
    }

    /// <summary>Only the user's own rows of the group; null when it has none.</summary>
    public static UserSettings ReadOwn(EnterpriseServerContext db, int userId, string settingsName)
    {
        var rows = db.UserSettings.AsNoTracking().Where(s => s.UserID == userId && s.SettingsName == settingsName)
            .Select(s => new { s.PropertyName, s.PropertyValue }).ToList();
        if (rows.Count == 0)
            return null;
        return new UserSettings
        {
            UserId = userId,
            SettingsName = settingsName,
            SettingsArray = rows.Select(r => new[] { r.PropertyName, r.PropertyValue }).ToArray()
        };
    }

    /// <summary>The group of the user or, where it has none, of the nearest owner up the tree that has one.</summary>
    public static UserSettings Load(EnterpriseServerContext db, int userId, string settingsName)
    {
        UserSettings found = null;
        int? current = userId;
        for (var depth = 0; current.HasValue && found == null && depth < 64; depth++)
        {
            found = ReadOwn(db, current.Value, settingsName);
            if (found == null)
                current = db.Users.Where(u => u.UserID == current.Value).Select(u => u.OwnerID).FirstOrDefault();
        }
        return found ?? new UserSettings { UserId = userId, SettingsName = settingsName, SettingsArray = [] };
    }

    /// <summary>
    /// The stored TalleRex password policy of a settings group, in force (its policy page edits it with no switch,
    /// `AlwaysEnabled`); an empty one, not in force, when none or a damaged one is stored.
    /// </summary>
    public static UserPasswordPolicyExtended ParsePasswordPolicy(UserSettings policySettings)
    {
        var value = policySettings?[UserSettings.TALLEREX_POLICY_PASSWORD_POLICY];
        try
        {
            var policy = UserPasswordPolicyHelper.ParseUserPasswordPolicy(value, true, true, true);
            if (policy == null)
                return new UserPasswordPolicyExtended();
            policy.PolicyEnabled = true;
            return policy;
        }
        catch (global::System.Text.Json.JsonException)
        {
            return new UserPasswordPolicyExtended();
        }
    }

    /// <summary>The password policy that binds the user (inherited from its owners), as stored.</summary>
    public static UserPasswordPolicyExtended PasswordPolicyExtended(EnterpriseServerContext db, int userId)
        => ParsePasswordPolicy(Load(db, userId, UserSettings.TalleRex_POLICY));

    /// <summary>The rules that a new password must meet; none where the policy is off.</summary>
    public static UserPasswordPolicy ToPasswordRules(UserPasswordPolicyExtended policy)
    {
        if (policy is not { PolicyEnabled: true })
            return new UserPasswordPolicy();
        return new UserPasswordPolicy
        {
            MinLength = policy.MinLength,
            MaxLength = policy.MaxLength,
            MinNumbers = policy.MinNumbers,
            MinUpperCase = policy.MinUpperCase,
            MinSymbols = policy.MinSymbols,
            NotEqualToUserName = policy.NotEqualToUserName || policy.NotEqualToAccountName,
            BreachTolerance = policy.BreachTolerance
        };
    }

    public static UserPasswordPolicy PasswordRules(EnterpriseServerContext db, int userId)
        => ToPasswordRules(PasswordPolicyExtended(db, userId));
}
