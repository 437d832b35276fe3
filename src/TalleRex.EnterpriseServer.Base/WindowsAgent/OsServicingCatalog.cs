namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: os servicing catalog.
/// </summary>
public class OsServicingCatalog
{
}
