namespace TalleRex.Connectors.Claude;

/// <summary>
/// Claude organization type.
/// </summary>
public enum ClaudeOrganizationType
{
    /// <summary>
    /// Organization type is unknown.
    /// </summary>
    Unknown = 0,

    /// <summary>
    /// Console organization.
    /// </summary>
    Console = 1,

    /// <summary>
    /// Enterprise organization.
    /// </summary>
    Enterprise = 2,
}
