namespace TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;

/// <summary>
/// A request, submitted through the automation integration, to create a user in an organization.
/// </summary>
public class CreateActiveUserRequestData
{
    public int OrganizationId { get; set; }
}
