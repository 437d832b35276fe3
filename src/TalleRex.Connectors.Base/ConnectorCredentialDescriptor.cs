namespace TalleRex.Connectors.Base;

/// <summary>
/// A settings-UI render descriptor for one credential-kind config key of a connector: a
/// password or client secret the settings page should render as a masked secret field.
/// </summary>
public sealed record ConnectorCredentialDescriptor
{
    /// <summary>
    /// Config key this secret field stands for, and the only identity of the descriptor.
    /// </summary>
    public required string Key { get; init; }
    public required string Label { get; init; }
    /// <summary>
    /// Defaults to Secret, so a descriptor that sets no kind still counts as secret through
    /// IsSecret and renders masked.
    /// </summary>
    public ConnectorCredentialKind Kind { get; init; } = ConnectorCredentialKind.Secret;
    public string? HelpText { get; init; }

    /// <summary>
    /// True if the connector cannot run without this secret.
    /// </summary>
    public bool Required { get; init; }

    /// <summary>
    /// Known options for the field. Empty by default.
    /// </summary>
    public IReadOnlyList<ConnectorSettingChoice> Choices { get; init; } = Array.Empty<ConnectorSettingChoice>();

    /// <summary>
    /// True for both secret kinds.
    /// </summary>
    public bool IsSecret => Kind is ConnectorCredentialKind.Secret or ConnectorCredentialKind.MultiLineSecret;
}
