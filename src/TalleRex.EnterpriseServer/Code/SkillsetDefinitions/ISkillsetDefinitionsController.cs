namespace TalleRex.EnterpriseServer.Code.SkillsetDefinitions;

/// <summary>
/// Skillset definitions, peers' skills and certifications, skillset update requests and self-assessment.
/// </summary>
public interface ISkillsetDefinitionsController
{
    Task<TalleRex.EnterpriseServer.Base.SkillsetDefinitions.SkillsetDefinitionLite> AddSkillsetDefinition(int userId, TalleRex.EnterpriseServer.Base.SkillsetDefinitions.SkillsetDefinitionExt skillsetDefinition);
    Task DeleteSkillsetDefinition(int userId, int skillsetDefinitionId);
    Task<TalleRex.EnterpriseServer.Base.SkillsetDefinitions.SkillsetDefinitionExt> GetSkillsetDefinition(int userId, int skillsetDefinitionId);
    List<TalleRex.EnterpriseServer.Base.SkillsetDefinitions.SkillsetDefinitionLite> GetSkillsetDefinitions(int userId);
    Task UpdateSkillsetDefinition(int userId, TalleRex.EnterpriseServer.Base.SkillsetDefinitions.SkillsetDefinitionExt skillsetDefinition);
    Task<List<TalleRex.EnterpriseServer.Base.SkillsetDefinitions.UserSkills>> GetUserSkills(int userId);
    Task<TalleRex.EnterpriseServer.Base.SkillsetDefinitions.UserSkills> GetUserSkillsByMemberIdentifier(int userId, string userIdentifier);
    Task UpdateUserSkills(int userId, string userIdentifier, TalleRex.EnterpriseServer.Base.SkillsetDefinitions.UserSkillAssignment[] skills);
    Task DeleteUserSkills(int userId, string userIdentifier);
    Task SetUserSkillLevel(int userId, string userIdentifier, int skillsetDefinitionId, TalleRex.EnterpriseServer.Base.SkillsetDefinitions.SkillLevel level);
    Task<int> GetSkillsetAssignmentCount(int userId, int skillsetDefinitionId);
    List<TalleRex.EnterpriseServer.Base.SkillsetDefinitions.Certification> GetCertifications(int userId);
    Task<TalleRex.EnterpriseServer.Base.SkillsetDefinitions.Certification> GetCertification(int userId, int certificationId);
    Task<TalleRex.EnterpriseServer.Base.SkillsetDefinitions.Certification> AddCertification(int userId, TalleRex.EnterpriseServer.Base.SkillsetDefinitions.Certification certification);
    Task UpdateCertification(int userId, TalleRex.EnterpriseServer.Base.SkillsetDefinitions.Certification certification);
    Task DeleteCertification(int userId, int certificationId);
    Task<List<TalleRex.EnterpriseServer.Base.SkillsetDefinitions.UserCertificationAssignment>> GetUserCertifications(int userId, string userIdentifier);
    Task AssignCertificationToUser(int userId, string userIdentifier, int certificationId);
    Task RemoveCertificationFromUser(int userId, string userIdentifier, int certificationId);
    Task<byte[]> ExportSkillsMatrix(int userId);
    Task<int> SubmitSkillsetUpdateRequest(int userId, TalleRex.EnterpriseServer.Base.SkillsetDefinitions.SkillsetUpdateRequest request);
    Task<List<TalleRex.EnterpriseServer.Base.SkillsetDefinitions.SkillsetUpdateRequest>> GetSkillsetUpdateRequests(int userId, string? status = null);
    Task<TalleRex.EnterpriseServer.Base.SkillsetDefinitions.SkillsetUpdateRequest> GetSkillsetUpdateRequest(int userId, int requestId);
    Task ApproveSkillsetUpdateRequest(int userId, int requestId, string comment, int decidedByPeerId, string decidedByName);
    Task RejectSkillsetUpdateRequest(int userId, int requestId, string comment, int decidedByPeerId, string decidedByName);
    Task<TalleRex.EnterpriseServer.Base.Documentation.Documents.TeamChannelDocumentExt[]> GetSkillsetUpdateRequestProofDocuments(int userId, int requestId);
    Task<List<TalleRex.EnterpriseServer.Base.SkillsetDefinitions.PeerSelfAssessmentStatus>> GetPeerSelfAssessmentStatuses(int userId);
    bool IsIncludedInSelfAssessment();
    Task<TalleRex.EnterpriseServer.Base.SkillsetDefinitions.SkillsetSelfAssessment> GetSelfAssessment(int userId);
    Task<int> SubmitSelfAssessment(int userId, TalleRex.EnterpriseServer.Base.SkillsetDefinitions.SkillsetUpdateRequest request);
    Task<TalleRex.EnterpriseServer.Base.Documentation.Documents.TeamChannelDocumentExt> UploadSelfAssessmentProof(int userId, int requestId, string fileName, byte[] buffer);
}
