namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

    /// <summary>
    /// Actions of the WebPortal server's ActiveUsersResetPasswordController, called by the client through its proxy.
    /// </summary>
    public interface IActiveUsersResetPasswordController
    {
        Task<ActiveUserResetPasswordRequestModel> GetUserResetPasswordRequestModel(int orgItemId, int accountId);

        Task UserResetPasswordRequest(ActiveUserResetPasswordRequestModel model);
    }
}
