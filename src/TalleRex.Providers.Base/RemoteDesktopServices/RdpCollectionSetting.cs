namespace TalleRex.Providers.Base.RemoteDesktopServices;

/// <summary>
/// An RDP file setting that collections can set (its numeric code, RDP type letter, name and
/// default value), and whether it is hidden from the settings list.
/// </summary>
public class RdpCollectionSetting
{
    public int Id { get; set; }
    public int Code { get; set; }
    public string Type { get; set; }
    public string Name { get; set; }
    public string DefaultValue { get; set; }
    public bool HideSetting { get; set; }
}
