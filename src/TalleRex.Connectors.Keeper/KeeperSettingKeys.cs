/*
 * Defines the single non-secret Keeper setting, a boolean that marks a connection read-only, and
 * the descriptor that shows it to users. The connector checks IsReadOnly before creating, locking
 * or unlocking anyone, and uses it to narrow its effective capabilities to inventory.
 */
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;

namespace TalleRex.Connectors.Keeper;

/// <summary>
/// Non-secret Keeper connection settings.
/// </summary>
public static class KeeperSettingKeys
{
    /// <summary>
    /// A missing value is read as "false"; only "true", in any letter case and with surrounding
    /// spaces, makes the connection read-only.
    /// </summary>
    public const string ExternallyProvisioned = "externallyProvisioned";

    /// <summary>True when this connection must not create, lock or unlock anybody.</summary>
    public static bool IsReadOnly(ConnectorConnection connection) =>
        connection.Setting(ExternallyProvisioned, "false").Trim().Equals("true", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// DefaultValue "false" matches the fallback IsReadOnly uses, so an unset setting behaves the
    /// same either way.
    /// </summary>
    public static IReadOnlyList<ConnectorSettingDescriptor> Descriptors { get; } =
    [
        new ConnectorSettingDescriptor
        {
            Key = ExternallyProvisioned,
            Label = "Accounts are provisioned by another system (read-only)",
            Kind = ConnectorSettingKind.Boolean,
            DefaultValue = "false",
            HelpText =
                "Keeper is most often provisioned straight from the identity provider — Microsoft Entra ID or Okta SCIM "
                    + "provisioning into the same node. If that is the case here, turn this on: TalleRex then keeps "
                    + "reporting who holds a Keeper vault but does not create, lock or unlock anybody, so "
                    + "the two systems cannot fight over the same people. Test Connection warns when the "
                    + "node looks provisioned from elsewhere.",
        },
    ];
}
