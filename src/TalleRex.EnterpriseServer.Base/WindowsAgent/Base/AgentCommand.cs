namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// A one-off command handed to the agent in its heartbeat reply: the command's type name and its serialized body.
/// </summary>
public class AgentCommand
{
    public int Id { get; set; }
    public string? CommandType { get; set; }
    public string? SerializedContent { get; set; }
}
