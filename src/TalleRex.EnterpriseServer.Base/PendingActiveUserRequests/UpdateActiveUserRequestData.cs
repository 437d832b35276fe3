namespace TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;

/// <summary>
/// A request, submitted through the automation integration, to update a user of an organization.
/// </summary>
public class UpdateActiveUserRequestData
{
    public int OrganizationId { get; set; }
}
