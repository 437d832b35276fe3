namespace TalleRex.EnterpriseServer.Base.Virtualization;

public class PrivateIPAddress
{
    public string IPAddress { get; set; }
    public int ItemId { get; set; }
    public string ItemName { get; set; }
    public bool IsPrimary { get; set; }
}
