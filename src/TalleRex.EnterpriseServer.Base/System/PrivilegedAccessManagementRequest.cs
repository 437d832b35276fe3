namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// A request for privileged (elevated) access of an access user to a customer, valid for TimeToLeave seconds.
/// </summary>
public class PrivilegedAccessManagementRequest
{
    public int Id { get; set; }
    public Guid AccessTokenGuid { get; set; }
    public int CustomerId { get; set; }
    public int AccessUserId { get; set; }
    public int TimeToLeave { get; set; }
    public PrivilegedAccessManagementRequestStatusEnum AccessStatus { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime? UpdatedDate { get; set; }
    public int? UpdatedBy { get; set; }
    public string Comment { get; set; }
    public string ReasonForElevation { get; set; }
    public DateTime ExpirationDate { get; set; }
    public string IPAddress { get; set; }
    // State of the granted access (the entity's CurrentAccessStatus: 1 request, 2 active, 3 revoked, 4 expired), beside AccessStatus, the approval state
    public int CurrentAccessStatus { get; set; }
}
