namespace TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;

/// <summary>
/// A message found by a message trace (Get-MessageTraceV2). No caller reads a member of it yet.
/// </summary>
public class ExchangeOnlineMessageTrace
{

}
