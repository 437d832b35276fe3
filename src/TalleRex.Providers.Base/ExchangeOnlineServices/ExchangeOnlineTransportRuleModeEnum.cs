namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public enum ExchangeOnlineTransportRuleModeEnum
{
    Enforce,
    AuditAndNotify,
    Audit
}
