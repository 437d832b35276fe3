namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// A Remote Desktop session host server, and the collection it belongs to.
/// </summary>
public class RdsServer
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string FqdName { get; set; }
    public string Description { get; set; }
    public string Address { get; set; }
    public int? ItemId { get; set; }
    public string ItemName { get; set; }
    public int? RdsCollectionId { get; set; }
    public bool ConnectionEnabled { get; set; }
    public int? ServerId { get; set; }
    public int? AzureServiceId { get; set; }
    public bool IsConnected { get; set; }
    public bool IsEnabled { get; set; }
    public bool IsIgnored { get; set; }
    public bool IsInstalled { get; set; }
    public bool IsProcessing { get; set; }
    public string NumberOfConnectionsMessage { get; set; }
    public string ReadyForUpdateMessage { get; set; }
    public bool ViaMove { get; set; }
    public bool ViaRemove { get; set; }
}
