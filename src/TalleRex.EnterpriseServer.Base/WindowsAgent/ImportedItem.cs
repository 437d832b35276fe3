namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: imported item.
/// </summary>
public class ImportedItem
{
    public IntuneSetting Setting { get; set; }
    public string Value { get; set; }
}
