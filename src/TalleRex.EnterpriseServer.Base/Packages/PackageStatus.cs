namespace TalleRex.EnterpriseServer.Base.Packages;

/// <summary>
/// Status of a hosting space (package) or add-on; values are the status ids the portal's PackageStatusUi uses.
/// </summary>
public enum PackageStatus
{
    Active = 1,
    Suspended = 2,
    Cancelled = 3,
    New = 4
}
