namespace TalleRex.Core.WebPortal.Dto.Shared;

/// <summary>
/// How a user request (verification, password reset) reaches the user. Written from its callers:
/// the request forms, their validators and the server controllers that send the code.
/// </summary>
public enum UserRequestType
{
    Email,
    Mobile,
    // The forms send Email; the request validator names an e-mail request Other and the reset form's notice
    // ResetPasswordByEmail (as their own values, an e-mail request was held for a mobile number and never sent).
    ResetPasswordByEmail = Email,
    Other = Email,
    // The request forms send Mobile; the verification and peer controllers check the same request as Sms.
    Sms = Mobile
}
