namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnosis housekeeping item.
/// </summary>
public class DiagnosisHousekeepingItem
{
    public string Category { get; set; }
    public string Text { get; set; }
    public List<DiagnosisEvidence> Evidence { get; set; }
}
