namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// How a user proved their identity for a verification request.
/// </summary>
public enum UserVerificationMethod
{
    PhoneValidation,
    AuthenticatorApp
}
