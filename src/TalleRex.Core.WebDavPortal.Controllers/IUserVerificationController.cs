namespace TalleRex.Core.WebDavPortal.Controllers
{
    using TalleRex.Core.WebDavPortal.Dto.Auth;

    /// <summary>
    /// Actions of the WebDavPortal server's UserVerificationController (verifying a user through a link token), called by the client through its proxy.
    /// </summary>
    public interface IUserVerificationController
    {
        Task<UserVerificationDto> GetVerificationMethods(Guid token);

        Task<UserVerificationResultDto> SendVerificationSms(Guid token);

        Task<UserVerificationResultDto> BeginAuthenticatorVerification(Guid token);

        Task<UserVerificationResultDto> VerifyPinCode(Guid token, string code);

        Task<VerifiedIdPresentationDto> BeginVerifiedIdVerification(Guid token);

        Task<VerifiedIdPresentationDto> GetVerifiedIdVerificationStatus(Guid token);
    }
}
