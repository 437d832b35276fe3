namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// A ConnectWise ticket that a check-in is made on.
/// </summary>
public class CheckInTicket
{
    public string Id { get; set; }
    public string Summary { get; set; }
    public string Status { get; set; }
    public string UserUpdated { get; set; }
    public string Company { get; set; }
    public CheckInCustomer CheckInCustomer { get; set; }
}
