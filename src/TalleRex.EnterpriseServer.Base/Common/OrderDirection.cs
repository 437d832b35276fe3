namespace TalleRex.EnterpriseServer.Base.Common;

/// <summary>
/// Sort direction of a query; Asc is 0, as in the portal's OrderDirection.
/// </summary>
public enum OrderDirection
{
    Asc,
    Desc
}
