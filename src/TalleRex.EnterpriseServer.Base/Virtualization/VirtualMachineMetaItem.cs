namespace TalleRex.EnterpriseServer.Base.Virtualization;

public class VirtualMachineMetaItem
{
    public int ItemId { get; set; }
    public string ItemName { get; set; }
    public int PackageId { get; set; }
    public string PackageName { get; set; }
    public string UserName { get; set; }
    public string StorageSpaceName { get; set; }
    public string ExternalIp { get; set; }
    public string VirtualIp { get; set; }
    public string IpAddress { get; set; }
}
