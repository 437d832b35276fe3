namespace TalleRex.Core.WebPortal.Controllers
{

    using TalleRex.Core.WebPortal.Dto.Auth;

    /// <summary>
    /// Actions of the WebPortal server's AuthInvitationController, called by the client through its proxy.
    /// </summary>
    public interface IAuthInvitationController
    {
        Task<AuthResultBaseUi<InviteUserPasswordPolicyResultUi>> GetInviteUserPasswordPolicyByLinkCode(string linkCode, string recaptcha);

        Task<AuthRecaptchaResultUi> ChangePasswordByLinkCode(string linkCode, string password, string recaptcha);
    }
}
