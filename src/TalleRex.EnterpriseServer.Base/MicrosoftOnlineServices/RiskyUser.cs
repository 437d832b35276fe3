namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

/// <summary>
/// An active risky user of a customer organization together with the ticket raised for it.
/// </summary>
public class RiskyUser
{
    public int TicketId { get; set; }
    public string AzureObjectId { get; set; }
    public string UserDisplayName { get; set; }
    public string UserPrincipalName { get; set; }
    public int ItemId { get; set; }
    public string OrganizationName { get; set; }
    public string TicketPriority { get; set; }
    public int AccountId { get; set; }
    public int CustomerId { get; set; }
    public int PackageId { get; set; }
    public DateTimeOffset CreatedDate { get; set; }
    public bool TicketExists { get; set; }
}
