namespace TalleRex.Connectors.Base;

/// <summary>
/// Thrown by <see cref="ConnectorRegistry.Get"/> when no connector is registered under the key.
/// </summary>
public sealed partial class ConnectorNotFoundException
{
    public ConnectorNotFoundException(string connectorKey)
        : base($"No connector is registered with key '{connectorKey}'.")
    {
        ConnectorKey = connectorKey;
    }
}
