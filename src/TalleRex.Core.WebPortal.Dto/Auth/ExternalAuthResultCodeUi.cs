namespace TalleRex.Core.WebPortal.Dto.Auth
{
    /// <summary>
    /// Success is 0, the default value.
    /// </summary>
    public enum ExternalAuthResultCodeUi
    {
        Success,
        NotAssociated,
        Redirect,
        SelectPeer,
        Error,
        // Names that the portal's login page and AuthController use for the codes above.
        ExternalUserNotFound = NotAssociated,
        MultipleUsernames = SelectPeer,
        GenericError = Error,
        UnkownError = Error,
    }
}
