namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// The kind of a check-in approval request.
/// </summary>
public enum CheckInApprovalRequestType
{
    ChangeRequest,
    Overtime,
}
