namespace TalleRex.EnterpriseServer.Base.GuardedActions;

/// <summary>
/// The state of an e-mail action approval request; the portal shows 1-5 as pending, approved,
/// declined, expired and used.
/// </summary>
public enum EmailActionApprovalStatus
{
    Pending = 1,
    Approved = 2,
    Declined = 3,
    Expired = 4,
    Used = 5,
}
