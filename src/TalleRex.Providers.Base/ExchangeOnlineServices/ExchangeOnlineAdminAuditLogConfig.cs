using System;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The admin audit log settings (Get-/Set-AdminAuditLogConfig); an AdminAuditLogAgeLimit of null is not sent on update.
/// </summary>
public class ExchangeOnlineAdminAuditLogConfig
{
    public bool UnifiedAuditLogIngestionEnabled { get; set; }
    public TimeSpan? AdminAuditLogAgeLimit { get; set; }
}
