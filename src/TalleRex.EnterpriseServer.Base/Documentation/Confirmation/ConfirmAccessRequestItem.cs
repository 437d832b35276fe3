namespace TalleRex.EnterpriseServer.Base.Documentation.Confirmation;

/// <summary>
/// The approver's answer to an access request.
/// </summary>
public enum ConfirmAccessRequestItem
{
    Approve,
    Reject
}
