namespace TalleRex.Connectors.Base;

/// <summary>
/// Well-known <see cref="Models.ConnectorConnection.Settings"/> keys shared by more than
/// one connector. Only keys that mean the same thing across connectors belong here, so the
/// admin UI and configuration can render them consistently.
/// </summary>
public static class ConnectorCommonSettingKeys
{
    /// <summary>
    /// Which account-removal behaviours a connection's deployment permits
    /// (<see cref="DeleteBehaviorRemoveFromOrg"/>, <see cref="DeleteBehaviorDeleteAccount"/>,
    /// or both, comma-separated).
    /// </summary>
    public const string DeleteBehavior = "deleteBehavior";

    /// <summary>The user is removed while the account is left in place.</summary>
    public const string DeleteBehaviorRemoveFromOrg = "removeFromOrg";

    /// <summary>Permanent account deletion.</summary>
    public const string DeleteBehaviorDeleteAccount = "deleteAccount";
}
