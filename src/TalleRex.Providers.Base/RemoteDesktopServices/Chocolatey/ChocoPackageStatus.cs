namespace TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey;

/// <summary>
/// Whether a package (or a feed) of a Chocolatey source is offered. Same numbers as the portal's ChocoPackageStatusUi,
/// which is cast to and from it.
/// </summary>
public enum ChocoPackageStatus
{
    Inactive = 0,
    Active = 1
}
