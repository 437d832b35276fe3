namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// The state of a paid time off request.
/// </summary>
public enum PtoRequestStatus
{
    Pending,
    Approved,
    Rejected,
}
