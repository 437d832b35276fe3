namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// The outcome recorded for a user verification.
/// </summary>
public enum UserVerificationStatus
{
    Success,
    Unsuccess
}
