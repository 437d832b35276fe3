namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;

/// <summary>
/// Windows agent: diagnostic bundle upload ticket.
/// </summary>
public class DiagnosticBundleUploadTicket
{
}
