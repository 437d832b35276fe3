namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies
{

    using TalleRex.Core.WebPortal.Dto.Documentation;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;

    /// <summary>
    /// Actions of the WebPortal server's DocumentationPoliciesController, called by the client through its proxy.
    /// </summary>
    public interface IDocumentationPoliciesController
    {
        Task<NotesPolicyUi> GetNotesPolicySettings(int userId);

        Task<NotesPolicyUi> SaveNotesPolicySettings(int userId, NotesPolicyUi policyModel);

        Task<PasswordManagerPolicyUi> GetPasswordManagerPolicySettings(int userId);

        Task<PasswordManagerPolicyUi> SavePasswordManagerPolicySettings(int userId, PasswordManagerPolicyUi policyModel);

        Task<PhotosPolicyUi> GetPhotosPolicySettings(int userId);

        Task<PhotosPolicyUi> SavePhotosPolicySettings(int userId, PhotosPolicyUi policyModel);

        Task<SystemAlbumPolicyUi[]?> GetSystemAlbums(int userId);

        Task UpdateSystemAlbum(int userId, SystemAlbumPolicyUi value);

        Task AddSystemAlbum(int userId, SystemAlbumPolicyUi value);

        Task DeleteSystemAlbum(int userId, string key);

        Task<AuthorizerPolicyUi> GetAuthorizerPolicySettings(int userId);

        Task<AuthorizerPolicyUi> SaveAuthorizerPolicySettings(int userId, AuthorizerPolicyUi policyModel, bool syncTeamOwners);

        Task<DocAuthorizerSettingsUi> GetAuthorizerSettings(int userId);

        Task<DocAuthorizerSettingsUi> SaveAuthorizerSettings(int userId, DocAuthorizerSettingsUi policyModel);

        Task<AssetsPolicyUi> GetAssetsPolicySettings(int userId);

        Task<AssetsPolicyUi> SaveAssetsPolicySettings(int userId, AssetsPolicyUi policyModel);

        Task<DocumentsPolicyUi> GetDocumentsPolicySettings(int userId);

        Task<DocumentsPolicyUi> SaveDocumentsPolicySettings(int userId, DocumentsPolicyUi policyModel);

        Task<DocumentIndexingPolicyUi> GetDocumentIndexingPolicySettings(int userId);

        Task<DocumentIndexingPolicyUi> SaveDocumentIndexingPolicySettings(int userId, DocumentIndexingPolicyUi policyModel);

        Task<AiReportingPolicyUi> GetAiReportingPolicySettings(int userId);

        Task<AiReportingPolicyUi> SaveAiReportingPolicySettings(int userId, AiReportingPolicyUi policyModel);
    }
}
