namespace TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;

/// <summary>
/// A request, submitted through the automation integration, to disable a user of an organization.
/// </summary>
public class DisableActiveUserRequestData
{
    public int OrganizationId { get; set; }
}
