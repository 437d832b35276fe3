namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: userless key lifetime.
/// </summary>
public enum UserlessKeyLifetime
{
    TwoDays,
    Week,
    Month,
    HalfYear,
    Year,
}
