/*
 * Wraps a skillset controller and exposes skillset definitions, user skill levels, certifications,
 * certification assignments, a skills matrix export, change requests and self-assessments as
 * awaitable methods. Each method passes its arguments unchanged to the one controller built in the
 * constructor and returns that controller's result. Collection results are converted to arrays
 * before they are returned. The class does no validation, caching or error handling of its own, so
 * any exception from the controller reaches the caller at the await. The controller is the only
 * state the methods share.
 */
namespace TalleRex.EnterpriseServer.ClientBuiltin;

public class esSkillsetDefinitions
{
    /// <summary>
    /// Created once per instance and used by every method, so the dependencies given to the
    /// constructor serve every call made through this object.
    /// </summary>
    readonly Controllers.esSkillsetDefinitionsController _base;

    public esSkillsetDefinitions(Code.SkillsetDefinitions.ISkillsetDefinitionsController skillsetDefinitionsController,
        Code.Background.IBackgroundController backgroundController,
        Code.Common.SecurityContext securityContext)
    {
        // The three dependencies are handed straight to the controller, and this class keeps no
        // other reference to them.
        _base = new Controllers.esSkillsetDefinitionsController(skillsetDefinitionsController, backgroundController, securityContext);
    }

    #region CRUD
    public async Task<Base.SkillsetDefinitions.SkillsetDefinitionLite> AddSkillsetDefinitionAsync(int userId, Base.SkillsetDefinitions.SkillsetDefinitionExt skillsetDefinition)
    {
        // The controller's result is returned as it is, with no mapping between the extended input
        // type and the lite result type here.
        return await _base.AddSkillsetDefinition(userId, skillsetDefinition);
    }

    public async Task DeleteSkillsetDefinitionAsync(int userId, int skillsetDefinitionId)
    {
        await _base.DeleteSkillsetDefinition(userId, skillsetDefinitionId);
    }

    public async Task<Base.SkillsetDefinitions.SkillsetDefinitionExt> GetSkillsetDefinitionAsync(int userId, int skillsetDefinitionId)
    {
        return await _base.GetSkillsetDefinition(userId, skillsetDefinitionId);
    }

    public async Task<Base.SkillsetDefinitions.SkillsetDefinitionLite[]> GetSkillsetDefinitionsAsync(int userId)
    {
        // Task.Run starts the controller call on a thread-pool thread, so the caller's thread is
        // not held by any synchronous part of it. ToArray runs after the await, so the result is
        // copied on the continuation and not on the pool thread.
        return (await Task.Run(() => _base.GetSkillsetDefinitions(userId))).ToArray();
    }

    public async Task UpdateSkillsetDefinitionAsync(int userId, Base.SkillsetDefinitions.SkillsetDefinitionExt skillsetDefinition)
    {
        await _base.UpdateSkillsetDefinition(userId, skillsetDefinition);
    }
    #endregion

    #region User Skills
    public async Task<Base.SkillsetDefinitions.UserSkills[]> GetUserSkillsAsync(int userId)
    {
        // ToArray copies whatever collection the controller returns into a new array, so callers
        // get a fixed snapshot and not the controller's own collection.
        return (await _base.GetUserSkills(userId)).ToArray();
    }

    public async Task<Base.SkillsetDefinitions.UserSkills> GetUserSkillsByMemberIdentifierAsync(int userId, string userIdentifier)
    {
        return await _base.GetUserSkillsByMemberIdentifier(userId, userIdentifier);
    }

    public async Task UpdateUserSkillsAsync(int userId, string userIdentifier, Base.SkillsetDefinitions.UserSkillAssignment[] skills)
    {
        await _base.UpdateUserSkills(userId, userIdentifier, skills);
    }

    public async Task DeleteUserSkillsAsync(int userId, string userIdentifier)
    {
        await _base.DeleteUserSkills(userId, userIdentifier);
    }

    public async Task SetUserSkillLevelAsync(int userId, string userIdentifier, int skillsetDefinitionId, Base.SkillsetDefinitions.SkillLevel level)
    {
        // The level is not checked against the definition here. Any range or existence rule for
        // the identifier and definition id is left to the controller.
        await _base.SetUserSkillLevel(userId, userIdentifier, skillsetDefinitionId, level);
    }

    public async Task<int> GetSkillsetAssignmentCountAsync(int userId, int skillsetDefinitionId)
    {
        return await _base.GetSkillsetAssignmentCount(userId, skillsetDefinitionId);
    }
    #endregion

    #region Certifications
    public async Task<Base.SkillsetDefinitions.Certification[]> GetCertificationsAsync(int userId)
    {
        // This uses the same pattern as GetSkillsetDefinitionsAsync. The call runs through
        // Task.Run, and the array copy is made after the await.
        return (await Task.Run(() => _base.GetCertifications(userId))).ToArray();
    }

    public async Task<Base.SkillsetDefinitions.Certification> GetCertificationAsync(int userId, int certificationId)
    {
        return await _base.GetCertification(userId, certificationId);
    }

    public async Task<Base.SkillsetDefinitions.Certification> AddCertificationAsync(int userId, Base.SkillsetDefinitions.Certification certification)
    {
        return await _base.AddCertification(userId, certification);
    }

    public async Task UpdateCertificationAsync(int userId, Base.SkillsetDefinitions.Certification certification)
    {
        await _base.UpdateCertification(userId, certification);
    }

    public async Task DeleteCertificationAsync(int userId, int certificationId)
    {
        await _base.DeleteCertification(userId, certificationId);
    }
    #endregion

    #region User Certifications
    public async Task<Base.SkillsetDefinitions.UserCertificationAssignment[]> GetUserCertificationsAsync(int userId, string userIdentifier)
    {
        return (await _base.GetUserCertifications(userId, userIdentifier)).ToArray();
    }

    public async Task AssignCertificationToUserAsync(int userId, string userIdentifier, int certificationId)
    {
        await _base.AssignCertificationToUser(userId, userIdentifier, certificationId);
    }

    public async Task RemoveCertificationFromUserAsync(int userId, string userIdentifier, int certificationId)
    {
        await _base.RemoveCertificationFromUser(userId, userIdentifier, certificationId);
    }
    #endregion

    #region Export
    public async Task<byte[]> ExportSkillsMatrixAsync(int userId)
    {
        // The exported bytes are returned directly. The whole matrix is held in memory as one
        // array.
        return await _base.ExportSkillsMatrix(userId);
    }
    #endregion

    #region Change Requests
    public async Task<int> SubmitSkillsetUpdateRequestAsync(int userId, Base.SkillsetDefinitions.SkillsetUpdateRequest request)
    {
        return await _base.SubmitSkillsetUpdateRequest(userId, request);
    }

    /// <summary>
    /// Status defaults to null and is forwarded unchanged. Any filtering, including what a null
    /// status selects, is decided by the controller.
    /// </summary>
    public async Task<Base.SkillsetDefinitions.SkillsetUpdateRequest[]> GetSkillsetUpdateRequestsAsync(int userId, string status = null)
    {
        return (await _base.GetSkillsetUpdateRequests(userId, status)).ToArray();
    }

    public async Task<Base.SkillsetDefinitions.SkillsetUpdateRequest> GetSkillsetUpdateRequestAsync(int userId, int requestId)
    {
        return await _base.GetSkillsetUpdateRequest(userId, requestId);
    }

    /// <summary>
    /// The deciding peer id and name come from the caller and are not derived from userId here. All
    /// five values are forwarded unchanged, in the same order that RejectSkillsetUpdateRequestAsync
    /// uses.
    /// </summary>
    public async Task ApproveSkillsetUpdateRequestAsync(int userId, int requestId, string comment, int decidedByPeerId, string decidedByName)
    {
        await _base.ApproveSkillsetUpdateRequest(userId, requestId, comment, decidedByPeerId, decidedByName);
    }

    public async Task RejectSkillsetUpdateRequestAsync(int userId, int requestId, string comment, int decidedByPeerId, string decidedByName)
    {
        await _base.RejectSkillsetUpdateRequest(userId, requestId, comment, decidedByPeerId, decidedByName);
    }

    public async Task<Base.Documentation.Documents.TeamChannelDocumentExt[]> GetSkillsetUpdateRequestProofDocumentsAsync(int userId, int requestId)
    {
        return await _base.GetSkillsetUpdateRequestProofDocuments(userId, requestId);
    }
    #endregion

    #region Self Assessment
    public async Task<Base.SkillsetDefinitions.PeerSelfAssessmentStatus[]> GetPeerSelfAssessmentStatusesAsync(int userId)
    {
        return (await _base.GetPeerSelfAssessmentStatuses(userId)).ToArray();
    }

    public async Task<bool> IsIncludedInSelfAssessmentAsync()
    {
        // This is the only method that forwards no arguments, so its answer depends only on the
        // controller it calls. Task.Run keeps the call off the caller's thread.
        return await Task.Run(() => _base.IsIncludedInSelfAssessment());
    }

    public async Task<Base.SkillsetDefinitions.SkillsetSelfAssessment> GetSelfAssessmentAsync(int userId)
    {
        return await _base.GetSelfAssessment(userId);
    }

    public async Task<int> SubmitSelfAssessmentAsync(int userId, Base.SkillsetDefinitions.SkillsetUpdateRequest request)
    {
        return await _base.SubmitSelfAssessment(userId, request);
    }

    public async Task<Base.Documentation.Documents.TeamChannelDocumentExt> UploadSelfAssessmentProofAsync(int userId, int requestId, string fileName, byte[] buffer)
    {
        // The whole file arrives as one byte buffer and is passed through without size or name
        // checks, together with the id of the request it belongs to.
        return await _base.UploadSelfAssessmentProof(userId, requestId, fileName, buffer);
    }
    #endregion
}
