namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// The portal's reply to an agent call: the registration result code, an error text when the call failed, and the
/// commands the agent is to run.
/// </summary>
public class AgentResult
{
    public int ResultCode { get; set; }
    public string? Error { get; set; }
    public AgentCommand[]? CommandsToExecute { get; set; }
}
