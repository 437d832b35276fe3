namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: unmanaged devices paged.
/// </summary>
public class UnmanagedDevicesPaged
{
    public int Count { get; set; }
    public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.ManagedDeviceInfo[] Items { get; set; }
}
