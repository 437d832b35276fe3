namespace TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;

/// <summary>
/// A request, submitted through the automation integration, to update a user of an organization (its account id, as
/// the users lookup keys it) with the settings it carries.
/// </summary>
public class UpdateActiveUserRequestData : ActiveUserRequestFields
{
    public int AccountId { get; set; }
}
