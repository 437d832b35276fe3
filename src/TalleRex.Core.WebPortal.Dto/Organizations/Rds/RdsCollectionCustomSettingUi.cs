namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

/// <summary>
/// One custom RDP client setting of a collection. The server keeps Id, Code, Type, Name and
/// HideSetting in a nested RdpSetting; here they are flat. Value holds the setting as a string,
/// null when unset.
/// </summary>
public class RdsCollectionCustomSettingUi
{
    public int Id { get; set; }
    public int RdsCollectionId { get; set; }
    public RdpSettingCodeUi Code { get; set; }
    public string Type { get; set; }
    public string Name { get; set; }
    public string? Value { get; set; }
    public bool HideSetting { get; set; }
}
