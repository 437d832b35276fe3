/*
 * Distinguishes an authorization callback (0) from a user-association callback (1).
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    public enum ExternalLoginCallbackTypeUi
    {
        Authorization,
        UserAssociation
    }
}
