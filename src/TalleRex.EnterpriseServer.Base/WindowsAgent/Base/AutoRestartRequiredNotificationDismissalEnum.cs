namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// Windows agent: auto restart required notification dismissal enum.
/// </summary>
public enum AutoRestartRequiredNotificationDismissalEnum
{
    NoPersist,
    DisableAutoRequest,
}
