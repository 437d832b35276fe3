namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// Email signatures assigned to an Exchange account: the one for new messages and the one for replies.
/// </summary>
public class ExchangeAccountSignatureIds
{
    public int? SignatureId { get; set; }
    public int? ReplySignatureId { get; set; }
}
