namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls
{
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

    /// <summary>
    /// Actions of the WebPortal server's UserThumbnailPhotoController, called by the client through its proxy.
    /// </summary>
    public interface IUserThumbnailPhotoController
    {
        Task<UserThumbnailPhotoUi> GetThumbnailPhoto(int orgItemId, int accountId);

        Task SetThumbnailPhoto(UserThumbnailPhotoUi photoUi);
    }
}
