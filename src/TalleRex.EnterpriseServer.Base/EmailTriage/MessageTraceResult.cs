namespace TalleRex.EnterpriseServer.Base.EmailTriage;

/// <summary>
/// The messages found by a message trace. No caller reads a member of it yet.
/// </summary>
public class MessageTraceResult
{
}
