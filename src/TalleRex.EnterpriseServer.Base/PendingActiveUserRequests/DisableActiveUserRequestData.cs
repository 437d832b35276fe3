namespace TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;

/// <summary>
/// A request, submitted through the automation integration, to disable a user of an organization (its account id, as
/// the users lookup keys it).
/// </summary>
public class DisableActiveUserRequestData
{
    public int OrganizationId { get; set; }
    public int AccountId { get; set; }
}
