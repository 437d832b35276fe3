namespace TalleRex.Core.WebPortal.Dto.Shared;

/// <summary>
/// Written from its callers: an IP address of the pool, with the server, package and item it is
/// given to (ItemId 0 when it is free).
/// </summary>
public class IPAddressInfoUi
{
    public int AddressId { get; set; }
    public string? ExternalIP { get; set; }
    public string? InternalIP { get; set; }
    public string? DefaultGateway { get; set; }
    public string? ServerName { get; set; }
    public string? Username { get; set; }
    public int PackageId { get; set; }
    public string? PackageName { get; set; }
    public int ItemId { get; set; }
    public string? ItemName { get; set; }
    public string? LocationName { get; set; }
    public string? Comments { get; set; }
}
