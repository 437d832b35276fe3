using System.Collections.Generic;

namespace TalleRex.EnterpriseServer.Base.Bot.Policy;

/// <summary>
/// Bot policy: the MCP servers an organization user's bot may use, and whether the policy is on.
/// </summary>
public class McpServerPolicyOptions
{
    public bool Enabled { get; set; }
    public List<McpServerPolicyItem> Servers { get; set; } = new();
}
