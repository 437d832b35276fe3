namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: the paged filter of the unmanaged devices list.
/// </summary>
public class UnmanagedDevicesFilterPaged : DevicesFilterPaged
{
    public UnmanagedDevicesFilter Status { get; set; }
    public bool ShowMdm { get; set; }
    public bool ShowMobile { get; set; }
}
