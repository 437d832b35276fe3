namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device facets.
/// </summary>
public class DeviceFacets
{
}
