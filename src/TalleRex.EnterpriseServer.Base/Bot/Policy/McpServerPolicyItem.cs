namespace TalleRex.EnterpriseServer.Base.Bot.Policy;

/// <summary>
/// One AI tool (MCP) server in a bot policy: where it listens, how it is reached, which agents may
/// use it and which of its tools are allowed or read-only.
/// </summary>
public class McpServerPolicyItem
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    /// <summary>
    /// Name of the transport (e.g. "Http").
    /// </summary>
    public string Transport { get; set; } = "Http";
    public string Endpoint { get; set; } = string.Empty;
    public bool Enabled { get; set; } = true;
    public bool PerUserIdentity { get; set; }
    public bool UseExistingServiceApiKey { get; set; } = true;
    public string? ServiceApiKey { get; set; }
    public List<string> Agents { get; set; } = new List<string>();
    public bool AllReadOnly { get; set; }
    public List<string> AllowedTools { get; set; } = new List<string>();
    public List<string> ReadOnlyTools { get; set; } = new List<string>();
    public List<string> IndicatorOnlyActions { get; set; } = new List<string>();
}
