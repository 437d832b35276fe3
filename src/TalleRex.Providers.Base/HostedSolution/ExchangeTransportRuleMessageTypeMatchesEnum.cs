namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// MessageTypeMatches of New/Set-TransportRule.
/// </summary>
public enum ExchangeTransportRuleMessageTypeMatchesEnum
{
    OOF,
    AutoForward,
    Encrypted,
    Calendaring,
    PermissionControlled,
    Voicemail,
    Signed,
    ApprovalRequest,
    ReadReceipt
}
