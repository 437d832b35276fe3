namespace TalleRex.Core.WebPortal.Controllers.Organizations.Rds
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
    using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;

    /// <summary>
    /// Actions of the WebPortal server's RdsSettingsController, called by the client through its proxy.
    /// </summary>
    public interface IRdsSettingsController
    {
        Task<EditCollectionUserExperienceUi> GetUserExperienceSettings(int collectionId);

        Task UpdateUserExperienceSettings(EditCollectionUserExperienceUi model);

        Task<RdsCollectionSettingsUi> GetCollectionServerSettings(int orgItemId, int collectionId);

        Task UpdateCollectionServerSettings(RdsCollectionSettingsUi model);

        Task<EditCollectionClientSettingsUi> GetCollectionClientSettings(int orgItemId, int collectionId);

        Task UpdateCollectionClientSettings(EditCollectionClientSettingsUi model);
    }
}
