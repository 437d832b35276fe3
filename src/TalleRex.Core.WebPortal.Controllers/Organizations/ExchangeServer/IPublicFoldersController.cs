namespace TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer
{

    using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

    /// <summary>
    /// Actions of the WebPortal server's PublicFoldersController, called by the client through its proxy.
    /// </summary>
    public interface IPublicFoldersController
    {
        Task<PublicFolderListUi> GetPublicFolders(int orgItemId);

        Task DeletePublicFolders(int orgItemId, int[] accountIds);

        Task<PublicFolderCreateUi> InitializeCreateModel(int packageId, int orgItemId);

        Task<int> CreatePublicFolder(int orgItemId, PublicFolderCreateUi model);

        Task<bool> MailEnabledVisible(int packageId);

        Task<PublicFolderUi> GetGeneralSettings(int orgItemId, int publicFolderId);

        Task UpdateGeneralSettings(int orgItemId, int publicFolderId, PublicFolderUi model);

        Task<ExchangeEmailAddressUi[]> GetEmailAddresses(int orgItemId, int publicFolderId);

        Task DisableMailPublicFolder(int orgItemId, int publicFolderId);

        Task MailEnable(int orgItemId, int publicFolderId, PublicFolderMailEnableUi model);

        Task SetPrimaryEmailAddress(int orgItemId, int publicFolderId, string address);

        Task AddEmailAddress(int orgItemId, int publicFolderId, string address);

        Task DeleteEmailAddresses(int orgItemId, int publicFolderId, string[] addresses);

        Task<PublicFolderUi> GetMailFlowSettings(int orgItemId, int publicFolderId);

        Task UpdateMailFlowSettings(int orgItemId, int publicFolderId, PublicFolderUi model);
    }
}
