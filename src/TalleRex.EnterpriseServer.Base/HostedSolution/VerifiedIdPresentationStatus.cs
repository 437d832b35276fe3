namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// Where a Verified ID presentation request stands: created, opened by the wallet, verified, failed
/// or expired.
/// </summary>
public enum VerifiedIdPresentationStatus
{
    Created,
    Retrieved,
    Verified,
    Error,
    Expired
}
