namespace TalleRex.EnterpriseServer.Controllers
{
    /// <summary>
    /// Controller behind esSkillsetDefinitions: passes each call on to the skillset definitions service.
    /// </summary>
    public class esSkillsetDefinitionsController
    {
        private readonly Code.SkillsetDefinitions.ISkillsetDefinitionsController _skillsetDefinitionsController;
        private readonly Code.Background.IBackgroundController _backgroundController;
        private readonly Code.Common.SecurityContext _securityContext;

        public esSkillsetDefinitionsController(Code.SkillsetDefinitions.ISkillsetDefinitionsController skillsetDefinitionsController, Code.Background.IBackgroundController backgroundController, Code.Common.SecurityContext securityContext)
        {
            _skillsetDefinitionsController = skillsetDefinitionsController;
            _backgroundController = backgroundController;
            _securityContext = securityContext;
        }

        public Task<Base.SkillsetDefinitions.SkillsetDefinitionLite> AddSkillsetDefinition(int userId, Base.SkillsetDefinitions.SkillsetDefinitionExt skillsetDefinition)
        {
            return _skillsetDefinitionsController.AddSkillsetDefinition(userId, skillsetDefinition);
        }

        public Task DeleteSkillsetDefinition(int userId, int skillsetDefinitionId)
        {
            return _skillsetDefinitionsController.DeleteSkillsetDefinition(userId, skillsetDefinitionId);
        }

        public Task<Base.SkillsetDefinitions.SkillsetDefinitionExt> GetSkillsetDefinition(int userId, int skillsetDefinitionId)
        {
            return _skillsetDefinitionsController.GetSkillsetDefinition(userId, skillsetDefinitionId);
        }

        public List<Base.SkillsetDefinitions.SkillsetDefinitionLite> GetSkillsetDefinitions(int userId)
        {
            return _skillsetDefinitionsController.GetSkillsetDefinitions(userId);
        }

        public Task UpdateSkillsetDefinition(int userId, Base.SkillsetDefinitions.SkillsetDefinitionExt skillsetDefinition)
        {
            return _skillsetDefinitionsController.UpdateSkillsetDefinition(userId, skillsetDefinition);
        }

        public Task<List<Base.SkillsetDefinitions.UserSkills>> GetUserSkills(int userId)
        {
            return _skillsetDefinitionsController.GetUserSkills(userId);
        }

        public Task<Base.SkillsetDefinitions.UserSkills> GetUserSkillsByMemberIdentifier(int userId, string userIdentifier)
        {
            return _skillsetDefinitionsController.GetUserSkillsByMemberIdentifier(userId, userIdentifier);
        }

        public Task UpdateUserSkills(int userId, string userIdentifier, Base.SkillsetDefinitions.UserSkillAssignment[] skills)
        {
            return _skillsetDefinitionsController.UpdateUserSkills(userId, userIdentifier, skills);
        }

        public Task DeleteUserSkills(int userId, string userIdentifier)
        {
            return _skillsetDefinitionsController.DeleteUserSkills(userId, userIdentifier);
        }

        public Task SetUserSkillLevel(int userId, string userIdentifier, int skillsetDefinitionId, Base.SkillsetDefinitions.SkillLevel level)
        {
            return _skillsetDefinitionsController.SetUserSkillLevel(userId, userIdentifier, skillsetDefinitionId, level);
        }

        public Task<int> GetSkillsetAssignmentCount(int userId, int skillsetDefinitionId)
        {
            return _skillsetDefinitionsController.GetSkillsetAssignmentCount(userId, skillsetDefinitionId);
        }

        public List<Base.SkillsetDefinitions.Certification> GetCertifications(int userId)
        {
            return _skillsetDefinitionsController.GetCertifications(userId);
        }

        public Task<Base.SkillsetDefinitions.Certification> GetCertification(int userId, int certificationId)
        {
            return _skillsetDefinitionsController.GetCertification(userId, certificationId);
        }

        public Task<Base.SkillsetDefinitions.Certification> AddCertification(int userId, Base.SkillsetDefinitions.Certification certification)
        {
            return _skillsetDefinitionsController.AddCertification(userId, certification);
        }

        public Task UpdateCertification(int userId, Base.SkillsetDefinitions.Certification certification)
        {
            return _skillsetDefinitionsController.UpdateCertification(userId, certification);
        }

        public Task DeleteCertification(int userId, int certificationId)
        {
            return _skillsetDefinitionsController.DeleteCertification(userId, certificationId);
        }

        public Task<List<Base.SkillsetDefinitions.UserCertificationAssignment>> GetUserCertifications(int userId, string userIdentifier)
        {
            return _skillsetDefinitionsController.GetUserCertifications(userId, userIdentifier);
        }

        public Task AssignCertificationToUser(int userId, string userIdentifier, int certificationId)
        {
            return _skillsetDefinitionsController.AssignCertificationToUser(userId, userIdentifier, certificationId);
        }

        public Task RemoveCertificationFromUser(int userId, string userIdentifier, int certificationId)
        {
            return _skillsetDefinitionsController.RemoveCertificationFromUser(userId, userIdentifier, certificationId);
        }

        public Task<byte[]> ExportSkillsMatrix(int userId)
        {
            return _skillsetDefinitionsController.ExportSkillsMatrix(userId);
        }

        public Task<int> SubmitSkillsetUpdateRequest(int userId, Base.SkillsetDefinitions.SkillsetUpdateRequest request)
        {
            return _skillsetDefinitionsController.SubmitSkillsetUpdateRequest(userId, request);
        }

        public Task<List<Base.SkillsetDefinitions.SkillsetUpdateRequest>> GetSkillsetUpdateRequests(int userId, string status = null)
        {
            return _skillsetDefinitionsController.GetSkillsetUpdateRequests(userId, status);
        }

        public Task<Base.SkillsetDefinitions.SkillsetUpdateRequest> GetSkillsetUpdateRequest(int userId, int requestId)
        {
            return _skillsetDefinitionsController.GetSkillsetUpdateRequest(userId, requestId);
        }

        public Task ApproveSkillsetUpdateRequest(int userId, int requestId, string comment, int decidedByPeerId, string decidedByName)
        {
            return _skillsetDefinitionsController.ApproveSkillsetUpdateRequest(userId, requestId, comment, decidedByPeerId, decidedByName);
        }

        public Task RejectSkillsetUpdateRequest(int userId, int requestId, string comment, int decidedByPeerId, string decidedByName)
        {
            return _skillsetDefinitionsController.RejectSkillsetUpdateRequest(userId, requestId, comment, decidedByPeerId, decidedByName);
        }

        public Task<Base.Documentation.Documents.TeamChannelDocumentExt[]> GetSkillsetUpdateRequestProofDocuments(int userId, int requestId)
        {
            return _skillsetDefinitionsController.GetSkillsetUpdateRequestProofDocuments(userId, requestId);
        }

        public Task<List<Base.SkillsetDefinitions.PeerSelfAssessmentStatus>> GetPeerSelfAssessmentStatuses(int userId)
        {
            return _skillsetDefinitionsController.GetPeerSelfAssessmentStatuses(userId);
        }

        public bool IsIncludedInSelfAssessment()
        {
            return _skillsetDefinitionsController.IsIncludedInSelfAssessment();
        }

        public Task<Base.SkillsetDefinitions.SkillsetSelfAssessment> GetSelfAssessment(int userId)
        {
            return _skillsetDefinitionsController.GetSelfAssessment(userId);
        }

        public Task<int> SubmitSelfAssessment(int userId, Base.SkillsetDefinitions.SkillsetUpdateRequest request)
        {
            return _skillsetDefinitionsController.SubmitSelfAssessment(userId, request);
        }

        public Task<Base.Documentation.Documents.TeamChannelDocumentExt> UploadSelfAssessmentProof(int userId, int requestId, string fileName, byte[] buffer)
        {
            return _skillsetDefinitionsController.UploadSelfAssessmentProof(userId, requestId, fileName, buffer);
        }
    }
}
