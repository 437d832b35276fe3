namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A quarantined message (Get-QuarantineMessage). No caller reads a member of it yet.
/// </summary>
public class ExchangeOnlineQuarantineMessage
{

}
