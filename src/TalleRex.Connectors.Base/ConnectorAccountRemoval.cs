namespace TalleRex.Connectors.Base;

/// <summary>
/// Account-removal behaviours a connector can offer.
/// </summary>
public enum ConnectorAccountRemoval
{
    /// <summary>
    /// Zero makes RemoveFromOrg the default value of the enum, the same as the default argument of
    /// DeprovisionUserAsync.
    /// </summary>
    RemoveFromOrg = 0,
    /// <summary>
    /// Permanent deletion, to be used only where AccountDelete is advertised.
    /// </summary>
    DeleteAccount = 1,
}
