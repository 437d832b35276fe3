namespace TalleRex.Core.WebPortal.Dto.Auth
{
    /// <summary>
    /// Ordinal callback kinds.
    /// </summary>
    public enum ExternalLoginCallbackTypeUi
    {
        Authorization,
        UserAssociation,
        AuthorizationWithoutAssociation
    }
}
