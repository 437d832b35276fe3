namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers
{
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.VerifiedId;

    /// <summary>
    /// Actions of the WebPortal server's VerifiedIdController, called by the client through its proxy.
    /// </summary>
    public interface IVerifiedIdController
    {
        Task<VerifiedIdStatusUi> GetVerifiedIdStatus(int orgItemId, int accountId);

        Task<VerifiedIdStatusUi> CreateVerifiedIdIssuanceRequest(int orgItemId, int accountId);

        Task ResetVerifiedId(int orgItemId, int accountId);

        Task<bool> IsVerifiedIdAvailable(int orgItemId);
    }
}
