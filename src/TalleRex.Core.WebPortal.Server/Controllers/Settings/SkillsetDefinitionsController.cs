/*
 * Serves the portal's skillset settings API: skillset definitions, per-member skill assignments,
 * certifications, skillset update requests, self-assessments and a skills-matrix export. Most
 * actions convert between UI DTOs and service entities with WebMapper and forward the call to
 * Proxies.SkillsetDefinitions, passing along the caller-supplied userId. The skillset update
 * policy is the exception: it is read and written as a user setting through UserSettingsService,
 * and IsSkillsetUpdateAuthorizer checks membership against that stored policy. Approving or
 * rejecting a request also looks up the authenticated user so the proxy receives the reviewer's id
 * and display name.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Documentation.Documents;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings;

/// <summary>
/// [controller] resolves to "SkillsetDefinitions" and [action] to the method name, so each action
/// lives at api/Settings/SkillsetDefinitions/{MethodName}. Every action is HttpPost, reads
/// included. Under [ApiController], complex parameters such as DTOs and arrays bind from the
/// request body, while ints and strings bind from the query string or route.
/// </summary>
[ApiController]
[Authorize]
[Route("api/Settings/[controller]/[action]")]
public class SkillsetDefinitionsController(
    IProxyProvider proxies,
    AuthorizedUserProvider authorizedUser,
    UserSettingsService userSettingsService
) : ControllerBaseExt(proxies, authorizedUser), ISkillsetDefinitionsController
{
    /// <summary>
    /// Used only by the skillset update policy actions; every other action goes through Proxies.
    /// </summary>
    private readonly UserSettingsService _userSettingsService = userSettingsService;

    [HttpPost]
    public async Task<SkillsetDefinitionSettingsUi[]> GetSkillsetDefinitions(int userId)
    {
        // The proxy returns entities, and WebMapper.ToArray applies the given per-item mapper to
        // each one to build the UI array.
        var definitions = await Proxies.SkillsetDefinitions.GetSkillsetDefinitionsAsync(userId);
        return WebMapper.ToArray(definitions, WebMapper.ToSkillsetDefinitionSettingsUi);
    }

    [HttpPost]
    public async Task<SkillsetDefinitionSettingsUiExt> GetSkillsetDefinition(int userId, int skillsetDefinitionId)
    {
        var definition = await Proxies.SkillsetDefinitions.GetSkillsetDefinitionAsync(userId, skillsetDefinitionId);
        return WebMapper.ToSkillsetDefinitionSettingsUiExt(definition);
    }

    [HttpPost]
    public async Task<int> AddSkillsetDefinition(int userId, SkillsetDefinitionSettingsUiExt skillsetDefinition)
    {
        // The DTO is mapped to an entity before the proxy call, and only the new definition's
        // SkillsetDefinitionId is returned from the result.
        var entity = WebMapper.ToSkillsetDefinitionExt(skillsetDefinition);
        var result = await Proxies.SkillsetDefinitions.AddSkillsetDefinitionAsync(userId, entity);
        return result.SkillsetDefinitionId;
    }

    [HttpPost]
    public async Task UpdateSkillsetDefinition(int userId, SkillsetDefinitionSettingsUiExt skillsetDefinition)
    {
        // No separate id parameter exists, so the entity mapped from the DTO must identify the
        // definition being updated.
        var entity = WebMapper.ToSkillsetDefinitionExt(skillsetDefinition);
        await Proxies.SkillsetDefinitions.UpdateSkillsetDefinitionAsync(userId, entity);
    }

    [HttpPost]
    public async Task DeleteSkillsetDefinition(int userId, int skillsetDefinitionId)
    {
        await Proxies.SkillsetDefinitions.DeleteSkillsetDefinitionAsync(userId, skillsetDefinitionId);
    }

    [HttpPost]
    public async Task<UserSkillsModel[]> GetUserSkills(int userId)
    {
        var skills = await Proxies.SkillsetDefinitions.GetUserSkillsAsync(userId);
        return WebMapper.ToArray(skills, WebMapper.ToUserSkillsModel);
    }

    [HttpPost]
    public async Task<UserSkillsModel> GetUserSkillsByMemberIdentifier(int userId, string userIdentifier)
    {
        // A member is identified by a string userIdentifier, distinct from the numeric userId that
        // every action passes through.
        var skill = await Proxies.SkillsetDefinitions.GetUserSkillsByMemberIdentifierAsync(userId, userIdentifier);
        return WebMapper.ToUserSkillsModel(skill);
    }

    [HttpPost]
    public async Task UpdateUserSkills(int userId, string userIdentifier, UserSkillAssignmentUi[] skills)
    {
        // The skill array from the body is mapped item by item and sent together with the member
        // identifier in a single proxy call.
        var entities = WebMapper.ToArray(skills, WebMapper.ToUserSkillAssignment);
        await Proxies.SkillsetDefinitions.UpdateUserSkillsAsync(userId, userIdentifier, entities);
    }

    [HttpPost]
    public async Task DeleteUserSkills(int userId, string userIdentifier)
    {
        await Proxies.SkillsetDefinitions.DeleteUserSkillsAsync(userId, userIdentifier);
    }

    [HttpPost]
    public async Task<int> GetSkillsetAssignmentCount(int userId, int skillsetDefinitionId)
    {
        // The count comes back unchanged from the proxy.
        var count = await Proxies.SkillsetDefinitions.GetSkillsetAssignmentCountAsync(userId, skillsetDefinitionId);
        return count;
    }

    [HttpPost]
    public async Task<CertificationUi[]> GetCertifications(int userId)
    {
        var certifications = await Proxies.SkillsetDefinitions.GetCertificationsAsync(userId);
        return WebMapper.ToArray(certifications, WebMapper.ToCertificationUi);
    }

    [HttpPost]
    public async Task<CertificationUi> GetCertification(int userId, int certificationId)
    {
        var certification = await Proxies.SkillsetDefinitions.GetCertificationAsync(userId, certificationId);
        return WebMapper.ToCertificationUi(certification);
    }

    [HttpPost]
    public async Task<int> AddCertification(int userId, CertificationUi certification)
    {
        // As with skillset definitions, only the CertificationId of the created record is returned
        // to the client.
        var entity = WebMapper.ToCertification(certification);
        var result = await Proxies.SkillsetDefinitions.AddCertificationAsync(userId, entity);
        return result.CertificationId;
    }

    [HttpPost]
    public async Task UpdateCertification(int userId, CertificationUi certification)
    {
        var entity = WebMapper.ToCertification(certification);
        await Proxies.SkillsetDefinitions.UpdateCertificationAsync(userId, entity);
    }

    [HttpPost]
    public async Task DeleteCertification(int userId, int certificationId)
    {
        await Proxies.SkillsetDefinitions.DeleteCertificationAsync(userId, certificationId);
    }

    [HttpPost]
    public async Task<UserCertificationAssignmentUi[]> GetUserCertifications(int userId, string userIdentifier)
    {
        // The results are per-member assignment records, mapped to UserCertificationAssignmentUi
        // rather than CertificationUi.
        var certifications = await Proxies.SkillsetDefinitions.GetUserCertificationsAsync(userId, userIdentifier);
        return WebMapper.ToArray(certifications, WebMapper.ToUserCertificationAssignmentUi);
    }

    [HttpPost]
    public async Task AssignCertificationToUser(int userId, string userIdentifier, int certificationId)
    {
        // Assignment and removal take the member identifier and a certification id, and the
        // controller returns nothing from either.
        await Proxies.SkillsetDefinitions.AssignCertificationToUserAsync(userId, userIdentifier, certificationId);
    }

    [HttpPost]
    public async Task RemoveCertificationFromUser(int userId, string userIdentifier, int certificationId)
    {
        await Proxies.SkillsetDefinitions.RemoveCertificationFromUserAsync(userId, userIdentifier, certificationId);
    }

    [HttpPost]
    public async Task<byte[]> ExportSkillsMatrix(int userId)
    {
        // The proxy's byte array is returned to the client unchanged.
        var excelData = await Proxies.SkillsetDefinitions.ExportSkillsMatrixAsync(userId);
        return excelData;
    }

    [HttpPost]
    public Task<SkillsetUpdatePolicyUi> GetSkillsetUpdatePolicy(int userId)
    {
        // Not async: the settings service task is returned directly. The policy is stored under
        // the SKILLSET_UPDATE_POLICY key for this userId.
        return _userSettingsService.GetUserSettings<SkillsetUpdatePolicyUi>(
            userId,
            UserSettings.SKILLSET_UPDATE_POLICY
        );
    }

    [HttpPost]
    public async Task<SkillsetUpdatePolicyUi> SaveSkillsetUpdatePolicy(int userId, SkillsetUpdatePolicyUi policy)
    {
        // The fourth argument is a control constant that UpdateUserSettings receives along with
        // the key and the value.
        await _userSettingsService.UpdateUserSettings(
            userId,
            UserSettings.SKILLSET_UPDATE_POLICY,
            policy,
            Consts.Control.UserAccountPolicySettings_SkillsetDefinitionsPolicy);

        // After saving, the policy is read back, so the response shows what the settings store now
        // holds rather than an echo of the request body.
        return await GetSkillsetUpdatePolicy(userId);
    }

    [HttpPost]
    public async Task<int> SubmitSkillsetUpdateRequest(int userId, SkillsetUpdateRequestSubmitUi request)
    {
        // Returns the int that the proxy produces for the submitted request.
        var entity = WebMapper.ToSkillsetUpdateRequest(request);
        return await Proxies.SkillsetDefinitions.SubmitSkillsetUpdateRequestAsync(userId, entity);
    }

    [HttpPost]
    public async Task<SkillsetUpdateRequestUi[]> GetSkillsetUpdateRequests(int userId, string? status = null)
    {
        // status is optional, and a null value is passed to the proxy as is.
        var requests = await Proxies.SkillsetDefinitions.GetSkillsetUpdateRequestsAsync(userId, status);
        return WebMapper.ToArray(requests, WebMapper.ToSkillsetUpdateRequestUi);
    }

    [HttpPost]
    public async Task<SkillsetUpdateRequestUi> GetSkillsetUpdateRequest(int userId, int requestId)
    {
        var request = await Proxies.SkillsetDefinitions.GetSkillsetUpdateRequestAsync(userId, requestId);
        return WebMapper.ToSkillsetUpdateRequestUi(request);
    }

    [HttpPost]
    public async Task ApproveSkillsetUpdateRequest(int userId, int requestId, string? comment)
    {
        // The reviewer is taken from the authenticated user, not from the request, so it can
        // differ from the userId the request is scoped to.
        var authorizedUser = await AuthorizedUser.GetUser();
        await Proxies.SkillsetDefinitions.ApproveSkillsetUpdateRequestAsync(
            userId,
            requestId,
            comment,
            authorizedUser.Id,
            $"{authorizedUser.FirstName} {authorizedUser.LastName}".Trim());
    }

    [HttpPost]
    public async Task RejectSkillsetUpdateRequest(int userId, int requestId, string? comment)
    {
        // Same reviewer lookup and name building as approval, but it calls the reject operation
        // instead.
        var authorizedUser = await AuthorizedUser.GetUser();
        await Proxies.SkillsetDefinitions.RejectSkillsetUpdateRequestAsync(
            userId,
            requestId,
            comment,
            authorizedUser.Id,
            $"{authorizedUser.FirstName} {authorizedUser.LastName}".Trim());
    }

    [HttpPost]
    public async Task<bool> IsSkillsetUpdateAuthorizer(int userId, int peerId)
    {
        // Reuses the stored update policy. With SkillsetUpdateAuthorizerPeer holding [3, 7],
        // peerId 7 gives true and peerId 5 gives false.
        var policy = await GetSkillsetUpdatePolicy(userId);
        return policy.SkillsetUpdateAuthorizerPeer.Contains(peerId);
    }

    [HttpPost]
    public async Task<TeamChannelDocumentUi[]> GetSkillsetUpdateRequestProofDocuments(int userId, int requestId)
    {
        // Returns the proof files attached to one update request, mapped to the team channel
        // document UI shape.
        var documents = await Proxies.SkillsetDefinitions.GetSkillsetUpdateRequestProofDocumentsAsync(userId, requestId);
        return WebMapper.ToArray(documents, WebMapper.ToTeamChannelDocumentUi);
    }

    [HttpPost]
    public async Task<bool> IsIncludedInSelfAssessment()
    {
        // Takes no userId at all; the proxy answers without any scoping argument from this
        // controller.
        var result = await Proxies.SkillsetDefinitions.IsIncludedInSelfAssessmentAsync();
        return result;
    }

    [HttpPost]
    public async Task<SkillsetSelfAssessmentUi> GetSelfAssessment(int userId)
    {
        var assessment = await Proxies.SkillsetDefinitions.GetSelfAssessmentAsync(userId);
        return WebMapper.ToSkillsetSelfAssessmentUi(assessment);
    }

    [HttpPost]
    public async Task<int> SubmitSelfAssessment(int userId, SkillsetUpdateRequestSubmitUi request)
    {
        // Uses the same submit DTO and mapper as SubmitSkillsetUpdateRequest, but sends the entity
        // through the self-assessment proxy call instead.
        var entity = WebMapper.ToSkillsetUpdateRequest(request);
        return await Proxies.SkillsetDefinitions.SubmitSelfAssessmentAsync(userId, entity);
    }

    [HttpPost]
    public async Task UploadSelfAssessmentProof(int userId, int requestId, string fileName, byte[] buffer)
    {
        // The file name and raw bytes go to the proxy together with requestId, which ties the
        // uploaded proof to a request.
        await Proxies.SkillsetDefinitions.UploadSelfAssessmentProofAsync(userId, requestId, fileName, buffer);
    }
}
