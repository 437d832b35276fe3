/*
 * Implements the skillset-definitions settings interface on the client by turning each interface
 * call into a call to the inherited Post helper, with a route under Settings/SkillsetDefinitions
 * whose last segment is the method name. Every operation comes as a pair: a short overload, and a
 * longer one that also passes an optional cancellation token and timeout, both posting the same
 * route and payload. Arguments travel either as a bare userId or as an anonymous object whose
 * property names are the parameter names. Typed results come back through Post<T>, and void
 * operations await the untyped Post. The class declares no fields; its constructor arguments go
 * only to the base proxy.
 */
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

using global::TalleRex.Core.WebPortal.Controllers.Settings;
using global::TalleRex.Core.WebPortal.Dto.Documentation.Documents;
using global::TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using Microsoft.AspNetCore.Components;

/// <summary>
/// HTTP proxy for <see cref="ISkillsetDefinitionsController"/>.
/// </summary>
public class SkillsetDefinitionsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<ISkillsetDefinitionsController>(httpClientFactory, navigationManager), ISkillsetDefinitionsController
{
    /// <summary>
    /// Wraps userId and the definition in one anonymous object, so the payload carries two
    /// properties named userId and skillsetDefinition. Because anonymous property names come from
    /// the variable names, renaming either parameter also renames that property in the payload. The
    /// int result is whatever Post&lt;int&gt; yields for the response.
    /// </summary>
    public async Task<int> AddSkillsetDefinition(
        int userId,
        SkillsetDefinitionSettingsUiExt skillsetDefinition)
        => await Post<int>("Settings/SkillsetDefinitions/AddSkillsetDefinition",
            new { userId, skillsetDefinition });

    /// <summary>
    /// Same route and payload as the two-argument overload. The nullable token and timeout go to
    /// Post unchanged, so passing null for either leaves that choice to Post, which is also what
    /// the short overload does by not passing them.
    /// </summary>
    public async Task<int> AddSkillsetDefinition(
        int userId,
        SkillsetDefinitionSettingsUiExt skillsetDefinition,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<int>("Settings/SkillsetDefinitions/AddSkillsetDefinition",
            new { userId, skillsetDefinition }, cancellationToken, timeout);

    /// <summary>
    /// The untyped Post is awaited only for completion, and nothing is returned. The payload names
    /// the definition by its int id, not by the full settings object that Add and Update send.
    /// </summary>
    public async Task DeleteSkillsetDefinition(
        int userId,
        int skillsetDefinitionId)
        => await Post("Settings/SkillsetDefinitions/DeleteSkillsetDefinition",
            new { userId, skillsetDefinitionId });

    public async Task DeleteSkillsetDefinition(
        int userId,
        int skillsetDefinitionId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post("Settings/SkillsetDefinitions/DeleteSkillsetDefinition",
            new { userId, skillsetDefinitionId }, cancellationToken, timeout);

    /// <summary>
    /// Like every read here, this goes through Post rather than a separate read helper. The id
    /// rides in the payload next to userId, while the route string stays fixed.
    /// </summary>
    public async Task<SkillsetDefinitionSettingsUiExt> GetSkillsetDefinition(
        int userId,
        int skillsetDefinitionId)
        => await Post<SkillsetDefinitionSettingsUiExt>("Settings/SkillsetDefinitions/GetSkillsetDefinition",
            new { userId, skillsetDefinitionId });

    public async Task<SkillsetDefinitionSettingsUiExt> GetSkillsetDefinition(
        int userId,
        int skillsetDefinitionId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<SkillsetDefinitionSettingsUiExt>("Settings/SkillsetDefinitions/GetSkillsetDefinition",
            new { userId, skillsetDefinitionId }, cancellationToken, timeout);

    /// <summary>
    /// The payload is the bare userId int, not an object holding it. GetUserSkills,
    /// GetCertifications, ExportSkillsMatrix, GetSkillsetUpdatePolicy and GetSelfAssessment use the
    /// same bare shape, so wrapping it in an object would change what all of these requests carry.
    /// </summary>
    public async Task<SkillsetDefinitionSettingsUi[]> GetSkillsetDefinitions(
        int userId)
        => await Post<SkillsetDefinitionSettingsUi[]>("Settings/SkillsetDefinitions/GetSkillsetDefinitions",
            userId);

    /// <summary>
    /// Passes the same bare userId as the short overload, with the token and timeout appended.
    /// </summary>
    public async Task<SkillsetDefinitionSettingsUi[]> GetSkillsetDefinitions(
        int userId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<SkillsetDefinitionSettingsUi[]>("Settings/SkillsetDefinitions/GetSkillsetDefinitions",
            userId, cancellationToken, timeout);

    public async Task UpdateSkillsetDefinition(
        int userId,
        SkillsetDefinitionSettingsUiExt skillsetDefinition)
        => await Post("Settings/SkillsetDefinitions/UpdateSkillsetDefinition",
            new { userId, skillsetDefinition });

    public async Task UpdateSkillsetDefinition(
        int userId,
        SkillsetDefinitionSettingsUiExt skillsetDefinition,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post("Settings/SkillsetDefinitions/UpdateSkillsetDefinition",
            new { userId, skillsetDefinition }, cancellationToken, timeout);

    /// <summary>
    /// Returns an array scoped only by userId. GetUserSkillsByMemberIdentifier narrows that to one
    /// UserSkillsModel chosen by a string identifier.
    /// </summary>
    public async Task<UserSkillsModel[]> GetUserSkills(
        int userId)
        => await Post<UserSkillsModel[]>("Settings/SkillsetDefinitions/GetUserSkills",
            userId);

    public async Task<UserSkillsModel[]> GetUserSkills(
        int userId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<UserSkillsModel[]>("Settings/SkillsetDefinitions/GetUserSkills",
            userId, cancellationToken, timeout);

    /// <summary>
    /// Sends the numeric userId and the string userIdentifier as two separate properties. The route
    /// says MemberIdentifier, but the payload property is named userIdentifier, after the
    /// parameter.
    /// </summary>
    public async Task<UserSkillsModel> GetUserSkillsByMemberIdentifier(
        int userId,
        string userIdentifier)
        => await Post<UserSkillsModel>("Settings/SkillsetDefinitions/GetUserSkillsByMemberIdentifier",
            new { userId, userIdentifier });

    public async Task<UserSkillsModel> GetUserSkillsByMemberIdentifier(
        int userId,
        string userIdentifier,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<UserSkillsModel>("Settings/SkillsetDefinitions/GetUserSkillsByMemberIdentifier",
            new { userId, userIdentifier }, cancellationToken, timeout);

    /// <summary>
    /// Sends the whole skills array in one payload together with the identifier. The array is
    /// passed as is, so a null or empty array reaches Post with no check here.
    /// </summary>
    public async Task UpdateUserSkills(
        int userId,
        string userIdentifier,
        UserSkillAssignmentUi[] skills)
        => await Post("Settings/SkillsetDefinitions/UpdateUserSkills",
            new { userId, userIdentifier, skills });

    public async Task UpdateUserSkills(
        int userId,
        string userIdentifier,
        UserSkillAssignmentUi[] skills,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post("Settings/SkillsetDefinitions/UpdateUserSkills",
            new { userId, userIdentifier, skills }, cancellationToken, timeout);

    /// <summary>
    /// Identifies the member only by the string identifier, with no skill ids. The payload has the
    /// same two-property shape as GetUserSkillsByMemberIdentifier but goes to the delete route.
    /// </summary>
    public async Task DeleteUserSkills(
        int userId,
        string userIdentifier)
        => await Post("Settings/SkillsetDefinitions/DeleteUserSkills",
            new { userId, userIdentifier });

    public async Task DeleteUserSkills(
        int userId,
        string userIdentifier,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post("Settings/SkillsetDefinitions/DeleteUserSkills",
            new { userId, userIdentifier }, cancellationToken, timeout);

    /// <summary>
    /// Returns the int that Post&lt;int&gt; yields for this definition id. Nothing in this class
    /// connects it to DeleteSkillsetDefinition, so any check before deleting is left to the caller.
    /// </summary>
    public async Task<int> GetSkillsetAssignmentCount(
        int userId,
        int skillsetDefinitionId)
        => await Post<int>("Settings/SkillsetDefinitions/GetSkillsetAssignmentCount",
            new { userId, skillsetDefinitionId });

    public async Task<int> GetSkillsetAssignmentCount(
        int userId,
        int skillsetDefinitionId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<int>("Settings/SkillsetDefinitions/GetSkillsetAssignmentCount",
            new { userId, skillsetDefinitionId }, cancellationToken, timeout);

    /// <summary>
    /// Certifications follow the same pattern as definitions: a bare userId for the list, and an
    /// object with userId plus an id for a single item.
    /// </summary>
    public async Task<CertificationUi[]> GetCertifications(
        int userId)
        => await Post<CertificationUi[]>("Settings/SkillsetDefinitions/GetCertifications",
            userId);

    public async Task<CertificationUi[]> GetCertifications(
        int userId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<CertificationUi[]>("Settings/SkillsetDefinitions/GetCertifications",
            userId, cancellationToken, timeout);

    public async Task<CertificationUi> GetCertification(
        int userId,
        int certificationId)
        => await Post<CertificationUi>("Settings/SkillsetDefinitions/GetCertification",
            new { userId, certificationId });

    public async Task<CertificationUi> GetCertification(
        int userId,
        int certificationId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<CertificationUi>("Settings/SkillsetDefinitions/GetCertification",
            new { userId, certificationId }, cancellationToken, timeout);

    /// <summary>
    /// Wraps the certification under the property name certification. Add returns an int from
    /// Post&lt;int&gt;, while UpdateCertification sends the same shape and returns nothing.
    /// </summary>
    public async Task<int> AddCertification(
        int userId,
        CertificationUi certification)
        => await Post<int>("Settings/SkillsetDefinitions/AddCertification",
            new { userId, certification });

    public async Task<int> AddCertification(
        int userId,
        CertificationUi certification,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<int>("Settings/SkillsetDefinitions/AddCertification",
            new { userId, certification }, cancellationToken, timeout);

    public async Task UpdateCertification(
        int userId,
        CertificationUi certification)
        => await Post("Settings/SkillsetDefinitions/UpdateCertification",
            new { userId, certification });

    public async Task UpdateCertification(
        int userId,
        CertificationUi certification,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post("Settings/SkillsetDefinitions/UpdateCertification",
            new { userId, certification }, cancellationToken, timeout);

    /// <summary>
    /// Deletes by int certificationId alone, using the same payload shape as GetCertification but a
    /// different route.
    /// </summary>
    public async Task DeleteCertification(
        int userId,
        int certificationId)
        => await Post("Settings/SkillsetDefinitions/DeleteCertification",
            new { userId, certificationId });

    public async Task DeleteCertification(
        int userId,
        int certificationId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post("Settings/SkillsetDefinitions/DeleteCertification",
            new { userId, certificationId }, cancellationToken, timeout);

    /// <summary>
    /// Keyed by the member's string identifier rather than a certification id. The result is an
    /// array of assignment records, not of CertificationUi.
    /// </summary>
    public async Task<UserCertificationAssignmentUi[]> GetUserCertifications(
        int userId,
        string userIdentifier)
        => await Post<UserCertificationAssignmentUi[]>("Settings/SkillsetDefinitions/GetUserCertifications",
            new { userId, userIdentifier });

    public async Task<UserCertificationAssignmentUi[]> GetUserCertifications(
        int userId,
        string userIdentifier,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<UserCertificationAssignmentUi[]>("Settings/SkillsetDefinitions/GetUserCertifications",
            new { userId, userIdentifier }, cancellationToken, timeout);

    /// <summary>
    /// Puts three values in one payload: the numeric userId, the member identifier string and the
    /// certification id. RemoveCertificationFromUser sends an identical shape to a different route,
    /// so only the route string tells an assign from a remove.
    /// </summary>
    public async Task AssignCertificationToUser(
        int userId,
        string userIdentifier,
        int certificationId)
        => await Post("Settings/SkillsetDefinitions/AssignCertificationToUser",
            new { userId, userIdentifier, certificationId });

    public async Task AssignCertificationToUser(
        int userId,
        string userIdentifier,
        int certificationId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post("Settings/SkillsetDefinitions/AssignCertificationToUser",
            new { userId, userIdentifier, certificationId }, cancellationToken, timeout);

    public async Task RemoveCertificationFromUser(
        int userId,
        string userIdentifier,
        int certificationId)
        => await Post("Settings/SkillsetDefinitions/RemoveCertificationFromUser",
            new { userId, userIdentifier, certificationId });

    /// <summary>
    /// Mirrors the assign overload with token and timeout. The route string is the only difference
    /// from AssignCertificationToUser.
    /// </summary>
    public async Task RemoveCertificationFromUser(
        int userId,
        string userIdentifier,
        int certificationId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post("Settings/SkillsetDefinitions/RemoveCertificationFromUser",
            new { userId, userIdentifier, certificationId }, cancellationToken, timeout);

    /// <summary>
    /// The result is the byte[] straight from Post&lt;byte[]&gt;. This class does not interpret the
    /// bytes or attach a file name or content type to them.
    /// </summary>
    public async Task<byte[]> ExportSkillsMatrix(
        int userId)
        => await Post<byte[]>("Settings/SkillsetDefinitions/ExportSkillsMatrix",
            userId);

    public async Task<byte[]> ExportSkillsMatrix(
        int userId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<byte[]>("Settings/SkillsetDefinitions/ExportSkillsMatrix",
            userId, cancellationToken, timeout);

    public async Task<SkillsetUpdatePolicyUi> GetSkillsetUpdatePolicy(
        int userId)
        => await Post<SkillsetUpdatePolicyUi>("Settings/SkillsetDefinitions/GetSkillsetUpdatePolicy",
            userId);

    public async Task<SkillsetUpdatePolicyUi> GetSkillsetUpdatePolicy(
        int userId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<SkillsetUpdatePolicyUi>("Settings/SkillsetDefinitions/GetSkillsetUpdatePolicy",
            userId, cancellationToken, timeout);

    /// <summary>
    /// Returns a SkillsetUpdatePolicyUi rather than nothing. The caller gets whatever object Post
    /// yields after the save, which may differ from the policy it sent.
    /// </summary>
    public async Task<SkillsetUpdatePolicyUi> SaveSkillsetUpdatePolicy(
        int userId,
        SkillsetUpdatePolicyUi policy)
        => await Post<SkillsetUpdatePolicyUi>("Settings/SkillsetDefinitions/SaveSkillsetUpdatePolicy",
            new { userId, policy });

    public async Task<SkillsetUpdatePolicyUi> SaveSkillsetUpdatePolicy(
        int userId,
        SkillsetUpdatePolicyUi policy,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<SkillsetUpdatePolicyUi>("Settings/SkillsetDefinitions/SaveSkillsetUpdatePolicy",
            new { userId, policy }, cancellationToken, timeout);

    /// <summary>
    /// Uses the same request type and int result as SubmitSelfAssessment; only the route differs.
    /// </summary>
    public async Task<int> SubmitSkillsetUpdateRequest(
        int userId,
        SkillsetUpdateRequestSubmitUi request)
        => await Post<int>("Settings/SkillsetDefinitions/SubmitSkillsetUpdateRequest",
            new { userId, request });

    public async Task<int> SubmitSkillsetUpdateRequest(
        int userId,
        SkillsetUpdateRequestSubmitUi request,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<int>("Settings/SkillsetDefinitions/SubmitSkillsetUpdateRequest",
            new { userId, request }, cancellationToken, timeout);

    /// <summary>
    /// status defaults to null and is still placed in the payload under the name status, so callers
    /// can omit it. The longer overload has no default, so status must be supplied there, even if
    /// null.
    /// </summary>
    public async Task<SkillsetUpdateRequestUi[]> GetSkillsetUpdateRequests(
        int userId,
        string? status = null)
        => await Post<SkillsetUpdateRequestUi[]>("Settings/SkillsetDefinitions/GetSkillsetUpdateRequests",
            new { userId, status });

    public async Task<SkillsetUpdateRequestUi[]> GetSkillsetUpdateRequests(
        int userId,
        string? status,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<SkillsetUpdateRequestUi[]>("Settings/SkillsetDefinitions/GetSkillsetUpdateRequests",
            new { userId, status }, cancellationToken, timeout);

    /// <summary>
    /// Declares a nullable result and passes SkillsetUpdateRequestUi? as the type argument to Post,
    /// so callers must handle null. GetSelfAssessment does the same.
    /// </summary>
    public async Task<SkillsetUpdateRequestUi?> GetSkillsetUpdateRequest(
        int userId,
        int requestId)
        => await Post<SkillsetUpdateRequestUi?>("Settings/SkillsetDefinitions/GetSkillsetUpdateRequest",
            new { userId, requestId });

    public async Task<SkillsetUpdateRequestUi?> GetSkillsetUpdateRequest(
        int userId,
        int requestId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<SkillsetUpdateRequestUi?>("Settings/SkillsetDefinitions/GetSkillsetUpdateRequest",
            new { userId, requestId }, cancellationToken, timeout);

    /// <summary>
    /// Approve and Reject send the same three-property shape with an optional comment that may be
    /// null. Only the route string decides which action is taken.
    /// </summary>
    public async Task ApproveSkillsetUpdateRequest(
        int userId,
        int requestId,
        string? comment)
        => await Post("Settings/SkillsetDefinitions/ApproveSkillsetUpdateRequest",
            new { userId, requestId, comment });

    public async Task ApproveSkillsetUpdateRequest(
        int userId,
        int requestId,
        string? comment,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post("Settings/SkillsetDefinitions/ApproveSkillsetUpdateRequest",
            new { userId, requestId, comment }, cancellationToken, timeout);

    public async Task RejectSkillsetUpdateRequest(
        int userId,
        int requestId,
        string? comment)
        => await Post("Settings/SkillsetDefinitions/RejectSkillsetUpdateRequest",
            new { userId, requestId, comment });

    public async Task RejectSkillsetUpdateRequest(
        int userId,
        int requestId,
        string? comment,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post("Settings/SkillsetDefinitions/RejectSkillsetUpdateRequest",
            new { userId, requestId, comment }, cancellationToken, timeout);

    /// <summary>
    /// Sends a second int, peerId, next to userId, and returns the bool that Post&lt;bool&gt;
    /// yields.
    /// </summary>
    public async Task<bool> IsSkillsetUpdateAuthorizer(
        int userId,
        int peerId)
        => await Post<bool>("Settings/SkillsetDefinitions/IsSkillsetUpdateAuthorizer",
            new { userId, peerId });

    public async Task<bool> IsSkillsetUpdateAuthorizer(
        int userId,
        int peerId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<bool>("Settings/SkillsetDefinitions/IsSkillsetUpdateAuthorizer",
            new { userId, peerId }, cancellationToken, timeout);

    /// <summary>
    /// Returns document records typed from the documentation DTO namespace, which is why that
    /// namespace is imported. The request is identified only by its int id.
    /// </summary>
    public async Task<TeamChannelDocumentUi[]> GetSkillsetUpdateRequestProofDocuments(
        int userId,
        int requestId)
        => await Post<TeamChannelDocumentUi[]>("Settings/SkillsetDefinitions/GetSkillsetUpdateRequestProofDocuments",
            new { userId, requestId });

    public async Task<TeamChannelDocumentUi[]> GetSkillsetUpdateRequestProofDocuments(
        int userId,
        int requestId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<TeamChannelDocumentUi[]>("Settings/SkillsetDefinitions/GetSkillsetUpdateRequestProofDocuments",
            new { userId, requestId }, cancellationToken, timeout);

    /// <summary>
    /// The only method without a userId. It passes an empty anonymous object new { } as the payload
    /// instead of omitting it, so Post still receives a payload object, just one with no
    /// properties.
    /// </summary>
    public async Task<bool> IsIncludedInSelfAssessment()
        => await Post<bool>("Settings/SkillsetDefinitions/IsIncludedInSelfAssessment", new { });

    /// <summary>
    /// Keeps the same empty payload and adds only the token and timeout.
    /// </summary>
    public async Task<bool> IsIncludedInSelfAssessment(
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<bool>("Settings/SkillsetDefinitions/IsIncludedInSelfAssessment", new { },
            cancellationToken, timeout);

    /// <summary>
    /// Sends the bare userId like the other list-style calls but declares a nullable single result,
    /// so a null from Post reaches the caller as is.
    /// </summary>
    public async Task<SkillsetSelfAssessmentUi?> GetSelfAssessment(
        int userId)
        => await Post<SkillsetSelfAssessmentUi?>("Settings/SkillsetDefinitions/GetSelfAssessment",
            userId);

    public async Task<SkillsetSelfAssessmentUi?> GetSelfAssessment(
        int userId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<SkillsetSelfAssessmentUi?>("Settings/SkillsetDefinitions/GetSelfAssessment",
            userId, cancellationToken, timeout);

    /// <summary>
    /// Has the same payload shape and int result as SubmitSkillsetUpdateRequest but posts to the
    /// self-assessment route.
    /// </summary>
    public async Task<int> SubmitSelfAssessment(
        int userId,
        SkillsetUpdateRequestSubmitUi request)
        => await Post<int>("Settings/SkillsetDefinitions/SubmitSelfAssessment",
            new { userId, request });

    public async Task<int> SubmitSelfAssessment(
        int userId,
        SkillsetUpdateRequestSubmitUi request,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<int>("Settings/SkillsetDefinitions/SubmitSelfAssessment",
            new { userId, request }, cancellationToken, timeout);

    /// <summary>
    /// The whole file is already in memory as one byte array. It goes to Post in the same anonymous
    /// object as fileName, requestId and userId rather than as a separate stream.
    /// </summary>
    public async Task UploadSelfAssessmentProof(
        int userId,
        int requestId,
        string fileName,
        byte[] buffer)
        => await Post("Settings/SkillsetDefinitions/UploadSelfAssessmentProof",
            new { userId, requestId, fileName, buffer });

    /// <summary>
    /// The token and timeout govern this single Post call, which carries the entire buffer. A short
    /// timeout therefore applies to the whole file at once.
    /// </summary>
    public async Task UploadSelfAssessmentProof(
        int userId,
        int requestId,
        string fileName,
        byte[] buffer,
        CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post("Settings/SkillsetDefinitions/UploadSelfAssessmentProof",
            new { userId, requestId, fileName, buffer }, cancellationToken, timeout);
}
