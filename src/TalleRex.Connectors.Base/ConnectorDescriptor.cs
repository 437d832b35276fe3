namespace TalleRex.Connectors.Base;

/// <summary>
/// Flat summary of one registered connector for listing; ExternalOrgIdField stays null when the
/// connector contributes no bespoke field.
/// </summary>
public readonly record struct ConnectorDescriptor(
    string ConnectorKey,
    string DisplayName,
    ConnectorCapabilities Capabilities,
    ConnectorExternalOrgIdField? ExternalOrgIdField = null);

/// <summary>
/// The connector's bespoke external-org-id UI field. Connectors contribute a
/// label/help text and whether the field is required.
/// </summary>
public sealed record ConnectorExternalOrgIdField
{
    public required string Label { get; init; }
    public string? HelpText { get; init; }
    public bool Required { get; init; }
}
