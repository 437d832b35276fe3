namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers
{
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserVerification;

    /// <summary>
    /// Actions of the WebPortal server's UserVerificationController, called by the client through its proxy.
    /// </summary>
    public interface IUserVerificationController
    {
        Task<UserVerificationRequestModel> GetUserVerificationRequestModel(int orgItemId, int accountId);

        Task UserVerificationRequest(UserVerificationRequestModel model);
    }
}
