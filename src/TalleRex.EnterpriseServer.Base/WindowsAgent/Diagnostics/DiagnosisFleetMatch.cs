namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// A diagnosis signature also seen on other devices: how many devices and organizations, and since when.
/// </summary>
public class DiagnosisFleetMatch
{
	public string Reference { get; set; }
	public string Signature { get; set; }
	public int DeviceCount { get; set; }
	public int OrgCount { get; set; }
	public DateTime? FirstSeenUtc { get; set; }
}
