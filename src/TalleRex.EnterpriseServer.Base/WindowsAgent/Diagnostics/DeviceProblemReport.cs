namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: a problem a user reports from a device, in their own words.
/// </summary>
public class DeviceProblemReport
{
    public string Description { get; set; }
}
