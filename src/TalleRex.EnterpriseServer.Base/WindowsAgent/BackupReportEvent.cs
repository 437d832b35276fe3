namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: backup report event.
/// </summary>
public class BackupReportEvent
{
    public string Id { get; set; }
    public string NameFormatResourceKey { get; set; }
    public string Name { get; set; }
    public DateTime Start { get; set; }
    public DateTime End { get; set; }
    public BackupReportObjectResult Result { get; set; }
    public bool AllDay { get; set; }
    public int? EventOrder { get; set; }
    public int? PolicyValue { get; set; }
}
