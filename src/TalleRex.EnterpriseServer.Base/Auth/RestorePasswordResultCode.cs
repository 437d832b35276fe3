namespace TalleRex.EnterpriseServer.Base.Auth;

public enum RestorePasswordResultCode
{
    Success,
    Used,
    Error,
    CodeExpired,
    InvalidRecaptcha
}
