/*
 * Indexes connectors by key, ignoring case, so callers can resolve one connector or list
 * descriptors for display. The constructor fills the dictionary once. Get throws
 * ConnectorNotFoundException on an unknown key, TryGet reports a miss instead, and Describe sorts
 * the descriptors by display name.
 */
using System.Diagnostics.CodeAnalysis;

namespace TalleRex.Connectors.Base;

public sealed class ConnectorRegistry
{
    private readonly Dictionary<string, ISaaSConnector> _byKey;

    public ConnectorRegistry(IEnumerable<ISaaSConnector> connectors)
    {
        _byKey = new Dictionary<string, ISaaSConnector>(StringComparer.OrdinalIgnoreCase);
        // Duplicate keys, including ones that differ only in case, keep the last connector given.
        foreach (var c in connectors)
            _byKey[c.ConnectorKey] = c;
    }

    /// <summary>
    /// A null key is looked up as empty, so it fails like any unknown key.
    /// </summary>
    public ISaaSConnector Get(string connectorKey) =>
        _byKey.TryGetValue(connectorKey ?? string.Empty, out var c)
            ? c
            : throw new ConnectorNotFoundException(connectorKey ?? string.Empty);

    public bool TryGet(string connectorKey, [NotNullWhen(true)] out ISaaSConnector? connector) =>
        _byKey.TryGetValue(connectorKey ?? string.Empty, out connector);

    public IReadOnlyCollection<ISaaSConnector> All => _byKey.Values;

    public IReadOnlyList<ConnectorDescriptor> Describe() =>
        _byKey.Values
            .Select(c => new ConnectorDescriptor(c.ConnectorKey, c.DisplayName, c.Capabilities, c.ExternalOrgIdField))
            .OrderBy(d => d.DisplayName, StringComparer.OrdinalIgnoreCase)
            .ToList();
}
