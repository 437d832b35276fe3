namespace TalleRex.EnterpriseServer.Base.PowerBi;

/// <summary>
/// A hosting package as exported to Power BI. No caller reads a member of it yet.
/// </summary>
public class Package
{
}
