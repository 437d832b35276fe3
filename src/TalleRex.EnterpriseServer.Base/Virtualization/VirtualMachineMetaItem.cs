namespace TalleRex.EnterpriseServer.Base.Virtualization;

public class VirtualMachineMetaItem
{
    public int ItemID { get; set; }
    public string ItemName { get; set; }
    public int PackageId { get; set; }
    public string PackageName { get; set; }
    public string Username { get; set; }
    public string StorageSpaceName { get; set; }
    public string ExternalIP { get; set; }
    public string VirtualIP { get; set; }
    public string IPAddress { get; set; }
}
