namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    public enum RestorePasswordResultCodeUi
    {
        Success,
        Used,
        Error,
        CodeExpired,
        InvalidRecaptcha
    }
}
