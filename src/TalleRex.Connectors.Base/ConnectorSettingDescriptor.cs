namespace TalleRex.Connectors.Base;

/// <summary>
/// A non-secret connector config key the platform renders generically in the settings
/// panel. The connector declares these keyed by <c>Key</c>, with a <c>Scope</c> that
/// defaults to <see cref="ConnectorSettingScope.Connection"/>.
/// </summary>
public sealed record ConnectorSettingDescriptor
{
    public required string Key { get; init; }
    public required string Label { get; init; }
    /// <summary>
    /// Defaults to Text, so a setting renders as a plain input unless the connector declares
    /// another kind.
    /// </summary>
    public ConnectorSettingKind Kind { get; init; } = ConnectorSettingKind.Text;
    /// <summary>
    /// Defaults to Connection when the connector gives no scope.
    /// </summary>
    public ConnectorSettingScope Scope { get; init; } = ConnectorSettingScope.Connection;
    public string? HelpText { get; init; }
    /// <summary>
    /// Held as text whatever the Kind; null means the setting has no default.
    /// </summary>
    public string? DefaultValue { get; init; }
    public bool Required { get; init; }

    /// <summary>
    /// Allowed values for the setting. Empty by default.
    /// </summary>
    public IReadOnlyList<ConnectorSettingChoice> Choices { get; init; } = Array.Empty<ConnectorSettingChoice>();
}
