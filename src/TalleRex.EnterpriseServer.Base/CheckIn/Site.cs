namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// Where a check-in is worked from.
/// </summary>
public enum Site
{
    OnSite,
    Remote,
    Travel,
}
