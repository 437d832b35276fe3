using TalleRex.Core.WebPortal.Dto.Documentation.Documents;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
namespace TalleRex.Core.WebPortal.Controllers.Settings
{

    /// <summary>
    /// Actions of the WebPortal server's SkillsetDefinitionsController, called by the client through its proxy.
    /// </summary>
    public interface ISkillsetDefinitionsController
    {
        Task<int> AddSkillsetDefinition(int userId, SkillsetDefinitionSettingsUiExt skillsetDefinition);

        Task DeleteSkillsetDefinition(int userId, int skillsetDefinitionId);

        Task<SkillsetDefinitionSettingsUiExt> GetSkillsetDefinition(int userId, int skillsetDefinitionId);

        Task<SkillsetDefinitionSettingsUi[]> GetSkillsetDefinitions(int userId);

        Task UpdateSkillsetDefinition(int userId, SkillsetDefinitionSettingsUiExt skillsetDefinition);

        Task<UserSkillsModel[]> GetUserSkills(int userId);

        Task<UserSkillsModel> GetUserSkillsByMemberIdentifier(int userId, string userIdentifier);

        Task UpdateUserSkills(int userId, string userIdentifier, UserSkillAssignmentUi[] skills);

        Task DeleteUserSkills(int userId, string userIdentifier);

        Task<int> GetSkillsetAssignmentCount(int userId, int skillsetDefinitionId);

        Task<CertificationUi[]> GetCertifications(int userId);

        Task<CertificationUi> GetCertification(int userId, int certificationId);

        Task<int> AddCertification(int userId, CertificationUi certification);

        Task UpdateCertification(int userId, CertificationUi certification);

        Task DeleteCertification(int userId, int certificationId);

        Task<UserCertificationAssignmentUi[]> GetUserCertifications(int userId, string userIdentifier);

        Task AssignCertificationToUser(int userId, string userIdentifier, int certificationId);

        Task RemoveCertificationFromUser(int userId, string userIdentifier, int certificationId);

        Task<byte[]> ExportSkillsMatrix(int userId);

        Task<SkillsetUpdatePolicyUi> GetSkillsetUpdatePolicy(int userId);

        Task<SkillsetUpdatePolicyUi> SaveSkillsetUpdatePolicy(int userId, SkillsetUpdatePolicyUi policy);

        Task<int> SubmitSkillsetUpdateRequest(int userId, SkillsetUpdateRequestSubmitUi request);

        Task<SkillsetUpdateRequestUi[]> GetSkillsetUpdateRequests(int userId, string? status = null);

        Task<SkillsetUpdateRequestUi?> GetSkillsetUpdateRequest(int userId, int requestId);

        Task ApproveSkillsetUpdateRequest(int userId, int requestId, string? comment);

        Task RejectSkillsetUpdateRequest(int userId, int requestId, string? comment);

        Task<bool> IsSkillsetUpdateAuthorizer(int userId, int peerId);

        Task<TeamChannelDocumentUi[]> GetSkillsetUpdateRequestProofDocuments(int userId, int requestId);

        Task<bool> IsIncludedInSelfAssessment();

        Task<SkillsetSelfAssessmentUi?> GetSelfAssessment(int userId);

        Task<int> SubmitSelfAssessment(int userId, SkillsetUpdateRequestSubmitUi request);

        Task UploadSelfAssessmentProof(int userId, int requestId, string fileName, byte[] buffer);
    }
}
