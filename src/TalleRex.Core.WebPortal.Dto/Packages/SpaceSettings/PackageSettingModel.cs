/*
 * Package settings: package id, settings name, and optional child folder, name server, Exchange
 * server and temporary domain values.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages.SpaceSettings;

public class PackageSettingModel
{
    public int PackageId { get; set; }
    public string? SettingsName { get; set; }
    public string? ChildSpacesFolder { get; set; }
    public string? NameServers { get; set; }
    public string? ExchangeServer { get; set; }
    public string? TempDomain { get; set; }
}
