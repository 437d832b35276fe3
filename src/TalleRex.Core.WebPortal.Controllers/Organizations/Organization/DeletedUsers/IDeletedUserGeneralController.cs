namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.DeletedUsers
{
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.DeletedUsers;

    /// <summary>
    /// Actions of the WebPortal server's DeletedUserGeneralController, called by the client through its proxy.
    /// </summary>
    public interface IDeletedUserGeneralController
    {
        Task<DeletedUserGeneralModel> GetDeletedUserGeneralModel(int packageId, int itemId, int accountId);
    }
}
