namespace TalleRex.Connectors.Claude.Services;

/// <summary>The Anthropic organization an Admin API key manages, and which product it is.</summary>
public sealed record ClaudeOrganizationContext(
    string OrganizationId,
    string OrganizationName,
    ClaudeOrganizationType Type,
    ClaudeOrganizationTypeSource TypeSource)
{
    public bool IsConsole => Type == ClaudeOrganizationType.Console;
    public bool IsEnterprise => Type == ClaudeOrganizationType.Enterprise;

    /// <summary>The product's name as shown to the operator.</summary>
    public string ProductName => Type switch
    {
        ClaudeOrganizationType.Console => "Claude Console",
        ClaudeOrganizationType.Enterprise => "Claude Enterprise",
        _ => "Anthropic",
    };

    /// <summary>The organization's name and id, for messages.</summary>
    public string Describe() => $"'{OrganizationName}' ({OrganizationId})";
}
