namespace TalleRex.Core.WebPortal.Dto.Auth
{
    /// <summary>
    /// Ordinal callback kinds.
    /// </summary>
    public enum ExternalLoginCallbackTypeUi
    {
        Authorization,
        UserAssociation,
        AuthorizationWithoutAssociation,
        // Names that the portal's pages and AuthController use for the kinds above: signing in, and
        // linking an external login to the signed-in user.
        Login = Authorization,
        Autorization = Authorization,
        AutorizationWithoutAssociation = AuthorizationWithoutAssociation,
        ExternalLoginChange = UserAssociation,
        AssociateUser = UserAssociation
    }
}
