namespace TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;

/// <summary>
/// An event in the delivery of a traced message (Get-MessageTraceDetailV2). No caller reads a member of it yet.
/// </summary>
public class ExchangeOnlineMessageTraceDetail
{

}
