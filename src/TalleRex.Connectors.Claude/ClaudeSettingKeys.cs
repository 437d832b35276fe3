using TalleRex.Connectors.Base.Models;
using TalleRex.Connectors.Claude.Api;

namespace TalleRex.Connectors.Claude;

/// <summary>
/// Settings Claude management adds on top of a Claude Connection's own configuration.
/// </summary>
public static class ClaudeSettingKeys
{
    /// <summary>Which Anthropic product the organization is: "console" or "enterprise".</summary>
    public const string Product = "product";
    public const string ProductConsole = "console";
    public const string ProductEnterprise = "enterprise";

    public const string DefaultInviteRole = "inviteRole";
    public const string DefaultGroups = "defaultGroups";
    public const string ExternallyProvisioned = "externallyProvisioned";

    /// <summary>
    /// The product the operator set on the connection; <see cref="ClaudeOrganizationType.Unknown"/>
    /// when unset or not one of the two values.
    /// </summary>
    public static ClaudeOrganizationType ProductOverride(ConnectorConnection connection) =>
        connection.Setting(Product, "").Trim().ToLowerInvariant() switch
        {
            ProductConsole => ClaudeOrganizationType.Console,
            ProductEnterprise => ClaudeOrganizationType.Enterprise,
            _ => ClaudeOrganizationType.Unknown,
        };

    /// <summary>Organization role new members are invited with; "user" when unset.</summary>
    public static string InviteRole(ConnectorConnection connection)
    {
        string role = connection.Setting(DefaultInviteRole, "").Trim();
        return role.Length > 0 ? role : ClaudeAdminApiClient.RoleUser;
    }

    /// <summary>Comma-separated group names or ids; blank items are dropped.</summary>
    public static IReadOnlyList<string> Groups(ConnectorConnection connection) =>
        connection.Setting(DefaultGroups, "")
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .ToList();

    /// <summary>Only "true" (any case, trimmed) marks the organization as provisioned by another system.</summary>
    public static bool IsReadOnly(ConnectorConnection connection) =>
        connection.Setting(ExternallyProvisioned, "false").Trim()
            .Equals("true", StringComparison.OrdinalIgnoreCase);
}
