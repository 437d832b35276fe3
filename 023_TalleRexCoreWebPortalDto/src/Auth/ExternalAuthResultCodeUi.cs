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
    }
}
