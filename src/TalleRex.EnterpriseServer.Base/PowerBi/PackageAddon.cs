namespace TalleRex.EnterpriseServer.Base.PowerBi;

/// <summary>
/// A package add-on as exported to Power BI. No caller reads a member of it yet.
/// </summary>
public class PackageAddon
{
}
