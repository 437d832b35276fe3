namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: backup package.
/// </summary>
public class BackupPackage
{
}
