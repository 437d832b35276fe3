/*
 * Two image kinds, valued by position: Login (0) and ResetPassword (1).
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
    public enum FocusImageType
    {
        Login,
        ResetPassword
    }
}
