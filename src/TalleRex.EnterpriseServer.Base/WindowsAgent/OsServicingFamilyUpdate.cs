namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: os servicing family update.
/// </summary>
public class OsServicingFamilyUpdate
{
}
