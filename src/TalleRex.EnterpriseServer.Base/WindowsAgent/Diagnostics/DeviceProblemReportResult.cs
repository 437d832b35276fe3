namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: the answer to a problem a user reported from a device, with the message shown to them.
/// </summary>
public class DeviceProblemReportResult
{
    public string Message { get; set; }
}
