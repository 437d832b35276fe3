namespace TalleRex.EnterpriseServer.Base.Log;

/// <summary>
/// A named value an audited task recorded, with the form it is shown in.
/// </summary>
public class ExecutionLogParameter
{
    public string Name { get; set; }
    public string Value { get; set; }
    public int Level { get; set; }
    public string FormattedValue { get; set; }
    public bool IsMisformatted { get; set; }
}
