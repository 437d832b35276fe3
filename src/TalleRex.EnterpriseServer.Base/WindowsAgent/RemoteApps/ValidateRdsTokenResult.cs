namespace TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteApps;

/// <summary>
/// The answer to a <see cref="ValidateRdsTokenRequest"/>: whether the token hash matches the login's stored one.
/// </summary>
public class ValidateRdsTokenResult
{
    public bool IsValid { get; set; }
}
