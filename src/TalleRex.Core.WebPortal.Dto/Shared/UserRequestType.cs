namespace TalleRex.Core.WebPortal.Dto.Shared;

/// <summary>
/// How a user request (verification, password reset) reaches the user. Written from its callers:
/// the request forms, their validators and the server controllers that send the code.
/// </summary>
public enum UserRequestType
{
    Email,
    Mobile,
    ResetPasswordByEmail,
    Other,
    // The request forms send Mobile; the verification and peer controllers check the same request as Sms.
    Sms = Mobile
}
