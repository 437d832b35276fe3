namespace TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;

/// <summary>
/// A customer that has an app, with its status and whether an admin consented.
/// </summary>
public class AzureApplicationCustomerInfo
{
    public int ItemId { get; set; }
    public string CustomerName { get; set; }
    public int Status { get; set; }
    public bool AdminConsented { get; set; }
}
