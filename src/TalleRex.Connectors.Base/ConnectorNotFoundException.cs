/*
 * Exception holding the connector key that a registry lookup failed to find.
 */
namespace TalleRex.Connectors.Base;

public sealed partial class ConnectorNotFoundException : Exception
{
    public string ConnectorKey { get; }
}
