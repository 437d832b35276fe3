namespace TalleRex.Providers.Base.Virtualization;

/// <summary>
/// A network adapter of a virtual machine; IPAddresses is a comma-separated list.
/// </summary>
public class VirtualMachineNetworkAdapter
{
    public string Name { get; set; }
    public string MacAddress { get; set; }
    public string SwitchName { get; set; }
    public string Status { get; set; }
    public string IPAddresses { get; set; }
    public bool DynamicMacAddressEnabled { get; set; }
}
