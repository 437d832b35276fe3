namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// Quarantine policy applied to quarantined mail. The services hold it by name (Enum.Parse), the global policy stores the name too.
/// </summary>
public enum Microsoft365SecurityQuarantineTagUi
{
    AdminOnlyAccessPolicy,
    DefaultFullAccessPolicy,
    DefaultFullAccessWithNotificationPolicy,
    DefaultQuarantineTag,
    DefaultFullAccess,
    NotificationEnabled
}
