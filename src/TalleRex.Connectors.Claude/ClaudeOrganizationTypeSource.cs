namespace TalleRex.Connectors.Claude;

/// <summary>
/// Source of a determined Claude organization type.
/// </summary>
public enum ClaudeOrganizationTypeSource
{
    /// <summary>
    /// Organization type was not determined.
    /// </summary>
    Undetermined = 0,

    /// <summary>
    /// Organization type was set by operator configuration.
    /// </summary>
    OperatorOverride = 1,

    /// <summary>
    /// Organization type was derived from the API key prefix.
    /// </summary>
    KeyPrefix = 2,
}
