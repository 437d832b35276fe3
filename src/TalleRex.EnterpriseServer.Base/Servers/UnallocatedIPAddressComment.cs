namespace TalleRex.EnterpriseServer.Base.Servers;

/// <summary>
/// A comment kept for an external IP address seen on an item but not allotted to it.
/// </summary>
public class UnallocatedIPAddressComment
{
    public int ID { get; set; }
    public int ItemID { get; set; }
    public string ExternalIP { get; set; }
    public string Comments { get; set; }
    public DateTime? LastSeen { get; set; }
    public DateTime CreatedDate { get; set; }
}
