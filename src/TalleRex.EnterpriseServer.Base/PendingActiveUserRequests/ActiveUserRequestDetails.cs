namespace TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;

/// <summary>
/// One pending user request in full: the listed fields, the reason it was declined, and the fields it was
/// submitted with (name to value).
/// </summary>
public class ActiveUserRequestDetails : PendingActiveUserRequest
{
    public string RejectionReason { get; set; }
    public Dictionary<string, string> PayloadFields { get; set; }
}
