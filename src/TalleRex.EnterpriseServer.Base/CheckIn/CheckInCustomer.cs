namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// A customer that a check-in is made for.
/// </summary>
public class CheckInCustomer
{
    public int Id { get; set; }
    public string CompanyName { get; set; }
    public string UserName { get; set; }
    public string Company { get; set; }
    public string Status { get; set; }
    public bool AccountDisabled { get; set; }
    public string TelegramGroupId { get; set; }
}
