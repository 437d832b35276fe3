/*
 * Implements the user-role controller interface on the client by turning each interface call into
 * a call to the inherited Post helper, with a fixed route string and a payload built from the
 * arguments. Every operation comes as a pair of overloads. The short one calls Post without
 * cancellation or timeout arguments, and the long one forwards a nullable CancellationToken and
 * TimeSpan unchanged. The class declares no fields, so the base class holds everything a call
 * relies on beyond its arguments. Nothing is validated, cached or retried here, and each method
 * returns whatever the awaited Post produces.
 */
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Validators.Attributes;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;

#nullable enable

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization.UserRoles
{
    /// <summary>
    /// Implements IUserRolesController from the Controllers namespace, so callers can depend on the
    /// interface and get this proxy without changing their code. Each route is
    /// "Organizations/Organization/UserRoles/UserRoles/" followed by the method's own name. A
    /// renamed method therefore needs its route string edited by hand in both overloads.
    /// </summary>
    public class UserRolesProxy : ProxyBase<IUserRolesController>, IUserRolesController
    {
        /// <summary>
        /// Hands both injected services straight to ProxyBase and keeps no copies of its own.
        /// Because the proxy adds no state, one instance serves any number of calls exactly as the
        /// base class allows.
        /// </summary>
        public UserRolesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// Wraps the two ids in an anonymous object whose property names come from the parameter
        /// names. For example, GetUserRoles(5, 7) sends { orgItemId = 5, packageId = 7 }. Renaming
        /// either parameter silently renames the payload key, so parameter names here form part of
        /// the request shape.
        /// </summary>
        public async Task<UserRoleDefinitionUi[]> GetUserRoles(int orgItemId, int packageId)
        {
            return await Post<UserRoleDefinitionUi[]>("Organizations/Organization/UserRoles/UserRoles/GetUserRoles",
                new { orgItemId, packageId }
            );
        }
        /// <summary>
        /// Has the same route and payload as the short overload. The extra pair is passed on as
        /// nullable values, so a null token or timeout reaches Post as null, and ProxyBase decides
        /// what that means.
        /// </summary>
        public async Task<UserRoleDefinitionUi[]> GetUserRoles(int orgItemId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleDefinitionUi[]>("Organizations/Organization/UserRoles/UserRoles/GetUserRoles",
                new { orgItemId, packageId }, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Passes orgItemId as a bare int rather than inside an object. With 5 as the argument, the
        /// payload is the value 5 itself, not { orgItemId = 5 }. Wrapping it would change the body
        /// shape the endpoint receives.
        /// </summary>
        public async Task<UserRoleReferenceUi[]> GetUserRoleReferences(int orgItemId)
        {
            return await Post<UserRoleReferenceUi[]>("Organizations/Organization/UserRoles/UserRoles/GetUserRoleReferences",
                orgItemId
            );
        }
        /// <summary>
        /// Keeps the bare-int payload of the short overload. Both overloads must change together if
        /// the payload is ever wrapped in an object.
        /// </summary>
        public async Task<UserRoleReferenceUi[]> GetUserRoleReferences(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleReferenceUi[]>("Organizations/Organization/UserRoles/UserRoles/GetUserRoleReferences",
                orgItemId, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Awaits a plain bool from Post and also sends orgItemId unwrapped. The proxy itself never
        /// computes the answer; it only returns the value Post yields.
        /// </summary>
        public async Task<bool> HasUserRoles(int orgItemId)
        {
            return await Post<bool>("Organizations/Organization/UserRoles/UserRoles/HasUserRoles",
                orgItemId
            );
        }
        public async Task<bool> HasUserRoles(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("Organizations/Organization/UserRoles/UserRoles/HasUserRoles",
                orgItemId, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Uses the same { orgItemId, packageId } payload shape as GetUserRoles but a different
        /// route and result type. The two differ only in the route suffix and the generic argument
        /// given to Post.
        /// </summary>
        public async Task<UserRoleOptionsUi> GetUserRoleOptions(int orgItemId, int packageId)
        {
            return await Post<UserRoleOptionsUi>("Organizations/Organization/UserRoles/UserRoles/GetUserRoleOptions",
                new { orgItemId, packageId }
            );
        }
        public async Task<UserRoleOptionsUi> GetUserRoleOptions(int orgItemId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleOptionsUi>("Organizations/Organization/UserRoles/UserRoles/GetUserRoleOptions",
                new { orgItemId, packageId }, cancellationToken, timeout
            );
        }

        /// <summary>
        /// Includes sourceTemplateId in the payload even when the caller omits it.
        /// AddOrUpdateUserRole(5, 7, role) sends { orgItemId = 5, packageId = 7, userRole = role,
        /// sourceTemplateId = null }. The userRole object goes in by reference, so it is not copied
        /// here.
        /// </summary>
        public async Task<int> AddOrUpdateUserRole(int orgItemId, int packageId, UserRoleDefinitionUi userRole, int? sourceTemplateId = null)
        {
            return await Post<int>("Organizations/Organization/UserRoles/UserRoles/AddOrUpdateUserRole",
                new { orgItemId, packageId, userRole, sourceTemplateId }
            );
        }
        /// <summary>
        /// Has no default for sourceTemplateId, so callers using the cancellation and timeout
        /// overload must pass null explicitly. Otherwise the call fails to compile.
        /// </summary>
        public async Task<int> AddOrUpdateUserRole(int orgItemId, int packageId, UserRoleDefinitionUi userRole, int? sourceTemplateId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int>("Organizations/Organization/UserRoles/UserRoles/AddOrUpdateUserRole",
                new { orgItemId, packageId, userRole, sourceTemplateId }, cancellationToken, timeout
            );
        }

        /// <summary>
        /// Uses the non-generic Post because the interface returns a plain Task. Completion, or any
        /// exception from Post, is the only outcome the caller sees.
        /// </summary>
        public async Task RemoveUserRole(int orgItemId, int userRoleId)
        {
            await Post("Organizations/Organization/UserRoles/UserRoles/RemoveUserRole",
                new { orgItemId, userRoleId }
            );
        }
        public async Task RemoveUserRole(int orgItemId, int userRoleId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/UserRoles/UserRoles/RemoveUserRole",
                new { orgItemId, userRoleId }, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Forwards jobTitle, department and locationId without checks. Under nullable context the
        /// string parameters are declared non-null, but that only produces compiler warnings, so a
        /// null string still reaches the payload.
        /// </summary>
        public async Task<int[]> GetMatchingUserRoleIds(int orgItemId, string jobTitle, string department, int locationId)
        {
            return await Post<int[]>("Organizations/Organization/UserRoles/UserRoles/GetMatchingUserRoleIds",
                new { orgItemId, jobTitle, department, locationId }
            );
        }
        public async Task<int[]> GetMatchingUserRoleIds(int orgItemId, string jobTitle, string department, int locationId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int[]>("Organizations/Organization/UserRoles/UserRoles/GetMatchingUserRoleIds",
                new { orgItemId, jobTitle, department, locationId }, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Puts the userRoleIds array into the payload by reference. An empty or null array goes
        /// through unchanged, and changing the array before Post reads it would change what is
        /// sent.
        /// </summary>
        public async Task<UserRoleMergeResultUi> MergeUserRoles(int orgItemId, int[] userRoleIds)
        {
            return await Post<UserRoleMergeResultUi>("Organizations/Organization/UserRoles/UserRoles/MergeUserRoles",
                new { orgItemId, userRoleIds }
            );
        }
        public async Task<UserRoleMergeResultUi> MergeUserRoles(int orgItemId, int[] userRoleIds, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleMergeResultUi>("Organizations/Organization/UserRoles/UserRoles/MergeUserRoles",
                new { orgItemId, userRoleIds }, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Sends { orgItemId, accountId } and expects an array of references, the same result type
        /// that GetUserRoleReferences returns for the whole org item.
        /// </summary>
        public async Task<UserRoleReferenceUi[]> GetUserRoleAssignments(int orgItemId, int accountId)
        {
            return await Post<UserRoleReferenceUi[]>("Organizations/Organization/UserRoles/UserRoles/GetUserRoleAssignments",
                new { orgItemId, accountId }
            );
        }
        public async Task<UserRoleReferenceUi[]> GetUserRoleAssignments(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleReferenceUi[]>("Organizations/Organization/UserRoles/UserRoles/GetUserRoleAssignments",
                new { orgItemId, accountId }, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Builds the same { orgItemId, accountId } payload as GetUserRoleAssignments. The two
        /// calls differ only in route and result type.
        /// </summary>
        public async Task<UserRoleComplianceResultUi> CheckCompliance(int orgItemId, int accountId)
        {
            return await Post<UserRoleComplianceResultUi>("Organizations/Organization/UserRoles/UserRoles/CheckCompliance",
                new { orgItemId, accountId }
            );
        }
        public async Task<UserRoleComplianceResultUi> CheckCompliance(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleComplianceResultUi>("Organizations/Organization/UserRoles/UserRoles/CheckCompliance",
                new { orgItemId, accountId }, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Sends all three ids as named properties. PreviewAssign(5, 9, 12) sends { orgItemId = 5,
        /// accountId = 9, userRoleId = 12 }. The order of the properties in the anonymous object
        /// follows the order written here.
        /// </summary>
        public async Task<UserRoleChangePreviewUi> PreviewAssign(int orgItemId, int accountId, int userRoleId)
        {
            return await Post<UserRoleChangePreviewUi>("Organizations/Organization/UserRoles/UserRoles/PreviewAssign",
                new { orgItemId, accountId, userRoleId }
            );
        }
        public async Task<UserRoleChangePreviewUi> PreviewAssign(int orgItemId, int accountId, int userRoleId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleChangePreviewUi>("Organizations/Organization/UserRoles/UserRoles/PreviewAssign",
                new { orgItemId, accountId, userRoleId }, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Mirrors PreviewAssign exactly apart from the route suffix, so a change to one payload
        /// shape usually needs the same change in the other.
        /// </summary>
        public async Task<UserRoleChangePreviewUi> PreviewRemove(int orgItemId, int accountId, int userRoleId)
        {
            return await Post<UserRoleChangePreviewUi>("Organizations/Organization/UserRoles/UserRoles/PreviewRemove",
                new { orgItemId, accountId, userRoleId }
            );
        }
        public async Task<UserRoleChangePreviewUi> PreviewRemove(int orgItemId, int accountId, int userRoleId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleChangePreviewUi>("Organizations/Organization/UserRoles/UserRoles/PreviewRemove",
                new { orgItemId, accountId, userRoleId }, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Forwards changeKeys as the caller supplied it. The proxy neither filters nor checks the
        /// keys against any earlier result, so an empty array is sent as an empty array.
        /// </summary>
        public async Task<UserRoleApplyResultUi> AssignUserRole(int orgItemId, int accountId, int userRoleId, string[] changeKeys)
        {
            return await Post<UserRoleApplyResultUi>("Organizations/Organization/UserRoles/UserRoles/AssignUserRole",
                new { orgItemId, accountId, userRoleId, changeKeys }
            );
        }
        public async Task<UserRoleApplyResultUi> AssignUserRole(int orgItemId, int accountId, int userRoleId, string[] changeKeys, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleApplyResultUi>("Organizations/Organization/UserRoles/UserRoles/AssignUserRole",
                new { orgItemId, accountId, userRoleId, changeKeys }, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Uses the same four-property payload and result type as AssignUserRole. Only the route
        /// suffix tells the two apart.
        /// </summary>
        public async Task<UserRoleApplyResultUi> UnassignUserRole(int orgItemId, int accountId, int userRoleId, string[] changeKeys)
        {
            return await Post<UserRoleApplyResultUi>("Organizations/Organization/UserRoles/UserRoles/UnassignUserRole",
                new { orgItemId, accountId, userRoleId, changeKeys }
            );
        }
        public async Task<UserRoleApplyResultUi> UnassignUserRole(int orgItemId, int accountId, int userRoleId, string[] changeKeys, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleApplyResultUi>("Organizations/Organization/UserRoles/UserRoles/UnassignUserRole",
                new { orgItemId, accountId, userRoleId, changeKeys }, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Sends issueKeys unchanged alongside the org item and account ids, with no user-role id
        /// in the payload.
        /// </summary>
        public async Task<UserRoleApplyResultUi> FixIssues(int orgItemId, int accountId, string[] issueKeys)
        {
            return await Post<UserRoleApplyResultUi>("Organizations/Organization/UserRoles/UserRoles/FixIssues",
                new { orgItemId, accountId, issueKeys }
            );
        }
        public async Task<UserRoleApplyResultUi> FixIssues(int orgItemId, int accountId, string[] issueKeys, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleApplyResultUi>("Organizations/Organization/UserRoles/UserRoles/FixIssues",
                new { orgItemId, accountId, issueKeys }, cancellationToken, timeout
            );
        }

        /// <summary>
        /// Writes the result type fully qualified because the ActiveUsers DTO namespace is not
        /// among the using directives. Adding that using would let these signatures shorten without
        /// changing behaviour.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkCheckSummaryUi> CheckComplianceBulk(int orgItemId, int[] accountIds)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkCheckSummaryUi>("Organizations/Organization/UserRoles/UserRoles/CheckComplianceBulk",
                new { orgItemId, accountIds }
            );
        }
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkCheckSummaryUi> CheckComplianceBulk(int orgItemId, int[] accountIds, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkCheckSummaryUi>("Organizations/Organization/UserRoles/UserRoles/CheckComplianceBulk",
                new { orgItemId, accountIds }, cancellationToken, timeout
            );
        }

        /// <summary>
        /// Sends the same { orgItemId, accountIds } payload as CheckComplianceBulk and returns a
        /// single preview object rather than an array.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkFixPreviewUi> PreviewFixBulk(int orgItemId, int[] accountIds)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkFixPreviewUi>("Organizations/Organization/UserRoles/UserRoles/PreviewFixBulk",
                new { orgItemId, accountIds }
            );
        }
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkFixPreviewUi> PreviewFixBulk(int orgItemId, int[] accountIds, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkFixPreviewUi>("Organizations/Organization/UserRoles/UserRoles/PreviewFixBulk",
                new { orgItemId, accountIds }, cancellationToken, timeout
            );
        }

        /// <summary>
        /// Always includes includeLicenses in the payload. When omitted it is false, so
        /// FixIssuesBulk(5, ids, kinds) sends includeLicenses = false alongside the arrays rather
        /// than leaving the key out.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkResultUi[]> FixIssuesBulk(int orgItemId, int[] accountIds, string[] excludedKinds, bool includeLicenses = false)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkResultUi[]>("Organizations/Organization/UserRoles/UserRoles/FixIssuesBulk",
                new { orgItemId, accountIds, excludedKinds, includeLicenses }
            );
        }
        /// <summary>
        /// Requires includeLicenses explicitly, because this overload declares no default for it.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkResultUi[]> FixIssuesBulk(int orgItemId, int[] accountIds, string[] excludedKinds, bool includeLicenses, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkResultUi[]>("Organizations/Organization/UserRoles/UserRoles/FixIssuesBulk",
                new { orgItemId, accountIds, excludedKinds, includeLicenses }, cancellationToken, timeout
            );
        }

        /// <summary>
        /// Takes an array of account ids with a single userRoleId and returns one result entry type
        /// per Post's deserialized array. The payload keys are orgItemId, accountIds and
        /// userRoleId.
        /// </summary>
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkResultUi[]> AssignUserRoleRecordOnly(int orgItemId, int[] accountIds, int userRoleId)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkResultUi[]>("Organizations/Organization/UserRoles/UserRoles/AssignUserRoleRecordOnly",
                new { orgItemId, accountIds, userRoleId }
            );
        }
        public async Task<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkResultUi[]> AssignUserRoleRecordOnly(int orgItemId, int[] accountIds, int userRoleId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkResultUi[]>("Organizations/Organization/UserRoles/UserRoles/AssignUserRoleRecordOnly",
                new { orgItemId, accountIds, userRoleId }, cancellationToken, timeout
            );
        }

        /// <summary>
        /// Builds the same { orgItemId, accountId } payload as GetUserRoleAssignments but asks Post
        /// for a different element type, UserRoleAssignmentInfoUi.
        /// </summary>
        public async Task<UserRoleAssignmentInfoUi[]> GetUserRoleAssignmentDetails(int orgItemId, int accountId)
        {
            return await Post<UserRoleAssignmentInfoUi[]>("Organizations/Organization/UserRoles/UserRoles/GetUserRoleAssignmentDetails",
                new { orgItemId, accountId }
            );
        }
        public async Task<UserRoleAssignmentInfoUi[]> GetUserRoleAssignmentDetails(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleAssignmentInfoUi[]>("Organizations/Organization/UserRoles/UserRoles/GetUserRoleAssignmentDetails",
                new { orgItemId, accountId }, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Keys the request by userRoleId instead of accountId, the reverse lookup direction from
        /// GetUserRoleAssignmentDetails.
        /// </summary>
        public async Task<UserRoleAssignedUserUi[]> GetUserRoleAssignedUsers(int orgItemId, int userRoleId)
        {
            return await Post<UserRoleAssignedUserUi[]>("Organizations/Organization/UserRoles/UserRoles/GetUserRoleAssignedUsers",
                new { orgItemId, userRoleId }
            );
        }
        public async Task<UserRoleAssignedUserUi[]> GetUserRoleAssignedUsers(int orgItemId, int userRoleId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleAssignedUserUi[]>("Organizations/Organization/UserRoles/UserRoles/GetUserRoleAssignedUsers",
                new { orgItemId, userRoleId }, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Is one of the four operations that send orgItemId as a bare int. The others are
        /// GetUserRoleReferences, HasUserRoles and GetUserRolesDriftReport.
        /// </summary>
        public async Task<int[]> GetUsersWithUserRoleIds(int orgItemId)
        {
            return await Post<int[]>("Organizations/Organization/UserRoles/UserRoles/GetUsersWithUserRoleIds",
                orgItemId
            );
        }
        public async Task<int[]> GetUsersWithUserRoleIds(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<int[]>("Organizations/Organization/UserRoles/UserRoles/GetUsersWithUserRoleIds",
                orgItemId, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Fills in defaults at the call site and sends them all. GetUserRoleAssignmentHistory(3)
        /// sends { orgItemId = 3, accountId = null, userRoleId = null, top = 100 }. The proxy never
        /// clamps top, so zero or a negative value is forwarded as given.
        /// </summary>
        public async Task<UserRoleAssignmentHistoryEntryUi[]> GetUserRoleAssignmentHistory(int orgItemId, int? accountId = null, int? userRoleId = null, int top = 100)
        {
            return await Post<UserRoleAssignmentHistoryEntryUi[]>("Organizations/Organization/UserRoles/UserRoles/GetUserRoleAssignmentHistory",
                new { orgItemId, accountId, userRoleId, top }
            );
        }
        /// <summary>
        /// Has no defaults, so a caller wanting cancellation or a timeout must spell out the two
        /// null filters and a top value, such as 100, to match the short form.
        /// </summary>
        public async Task<UserRoleAssignmentHistoryEntryUi[]> GetUserRoleAssignmentHistory(int orgItemId, int? accountId, int? userRoleId, int top, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleAssignmentHistoryEntryUi[]>("Organizations/Organization/UserRoles/UserRoles/GetUserRoleAssignmentHistory",
                new { orgItemId, accountId, userRoleId, top }, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Sends a bare orgItemId and expects an array of drift rows; any shaping of the report
        /// happens outside this class.
        /// </summary>
        public async Task<UserRoleDriftReportRowUi[]> GetUserRolesDriftReport(int orgItemId)
        {
            return await Post<UserRoleDriftReportRowUi[]>("Organizations/Organization/UserRoles/UserRoles/GetUserRolesDriftReport",
                orgItemId
            );
        }
        public async Task<UserRoleDriftReportRowUi[]> GetUserRolesDriftReport(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleDriftReportRowUi[]>("Organizations/Organization/UserRoles/UserRoles/GetUserRolesDriftReport",
                orgItemId, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Passes the labels object by reference inside the payload, next to orgItemId. The proxy
        /// does not inspect or default any of its members, so missing labels are sent as they
        /// stand.
        /// </summary>
        public async Task<UserRolesDriftExcelUi> GetUserRolesDriftExcel(int orgItemId, UserRolesDriftExcelLabelsUi labels)
        {
            return await Post<UserRolesDriftExcelUi>("Organizations/Organization/UserRoles/UserRoles/GetUserRolesDriftExcel",
                new { orgItemId, labels }
            );
        }
        public async Task<UserRolesDriftExcelUi> GetUserRolesDriftExcel(int orgItemId, UserRolesDriftExcelLabelsUi labels, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRolesDriftExcelUi>("Organizations/Organization/UserRoles/UserRoles/GetUserRolesDriftExcel",
                new { orgItemId, labels }, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Uses the same four-argument payload as GetMatchingUserRoleIds but asks for explanation
        /// objects instead of ids. Keeping the two payloads identical lets callers issue both with
        /// the same inputs.
        /// </summary>
        public async Task<UserRoleMatchExplanationUi[]> ExplainUserRoleMatch(int orgItemId, string jobTitle, string department, int locationId)
        {
            return await Post<UserRoleMatchExplanationUi[]>("Organizations/Organization/UserRoles/UserRoles/ExplainUserRoleMatch",
                new { orgItemId, jobTitle, department, locationId }
            );
        }
        public async Task<UserRoleMatchExplanationUi[]> ExplainUserRoleMatch(int orgItemId, string jobTitle, string department, int locationId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleMatchExplanationUi[]>("Organizations/Organization/UserRoles/UserRoles/ExplainUserRoleMatch",
                new { orgItemId, jobTitle, department, locationId }, cancellationToken, timeout
            );
        }

        /// <summary>
        /// Builds the same { orgItemId, packageId } payload and array result type as GetUserRoles,
        /// and differs from it only in the route suffix.
        /// </summary>
        public async Task<UserRoleDefinitionUi[]> GetSelfServiceTemplates(int orgItemId, int packageId)
        {
            return await Post<UserRoleDefinitionUi[]>("Organizations/Organization/UserRoles/UserRoles/GetSelfServiceTemplates",
                new { orgItemId, packageId }
            );
        }
        public async Task<UserRoleDefinitionUi[]> GetSelfServiceTemplates(int orgItemId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleDefinitionUi[]>("Organizations/Organization/UserRoles/UserRoles/GetSelfServiceTemplates",
                new { orgItemId, packageId }, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Adds templateId to the org item and package ids and returns a single resolve object.
        /// </summary>
        public async Task<UserRoleTemplateResolveUi> ResolveSelfServiceTemplate(int orgItemId, int packageId, int templateId)
        {
            return await Post<UserRoleTemplateResolveUi>("Organizations/Organization/UserRoles/UserRoles/ResolveSelfServiceTemplate",
                new { orgItemId, packageId, templateId }
            );
        }
        public async Task<UserRoleTemplateResolveUi> ResolveSelfServiceTemplate(int orgItemId, int packageId, int templateId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleTemplateResolveUi>("Organizations/Organization/UserRoles/UserRoles/ResolveSelfServiceTemplate",
                new { orgItemId, packageId, templateId }, cancellationToken, timeout
            );
        }

        /// <summary>
        /// Sends { orgItemId, userRoleId } and returns one comparison object. The proxy does not
        /// combine it with data from any other call.
        /// </summary>
        public async Task<UserRoleTemplateComparisonUi> GetUserRoleTemplateComparison(int orgItemId, int userRoleId)
        {
            return await Post<UserRoleTemplateComparisonUi>("Organizations/Organization/UserRoles/UserRoles/GetUserRoleTemplateComparison",
                new { orgItemId, userRoleId }
            );
        }
        public async Task<UserRoleTemplateComparisonUi> GetUserRoleTemplateComparison(int orgItemId, int userRoleId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserRoleTemplateComparisonUi>("Organizations/Organization/UserRoles/UserRoles/GetUserRoleTemplateComparison",
                new { orgItemId, userRoleId }, cancellationToken, timeout
            );
        }

        /// <summary>
        /// Uses the non-generic Post because nothing is returned. The only outcome is completion or
        /// an exception surfaced by Post.
        /// </summary>
        public async Task DetachUserRoleFromTemplate(int orgItemId, int userRoleId)
        {
            await Post("Organizations/Organization/UserRoles/UserRoles/DetachUserRoleFromTemplate",
                new { orgItemId, userRoleId }
            );
        }
        public async Task DetachUserRoleFromTemplate(int orgItemId, int userRoleId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/UserRoles/UserRoles/DetachUserRoleFromTemplate",
                new { orgItemId, userRoleId }, cancellationToken, timeout
            );
        }
        /// <summary>
        /// Sends userRoleId and templateId together with orgItemId. As everywhere in this class,
        /// the property names are taken from the parameter names.
        /// </summary>
        public async Task AdoptUserRoleTemplate(int orgItemId, int userRoleId, int templateId)
        {
            await Post("Organizations/Organization/UserRoles/UserRoles/AdoptUserRoleTemplate",
                new { orgItemId, userRoleId, templateId }
            );
        }
        /// <summary>
        /// Forwards cancellation and timeout like every long overload. Its route string duplicates
        /// the short one, so both must change together.
        /// </summary>
        public async Task AdoptUserRoleTemplate(int orgItemId, int userRoleId, int templateId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Organizations/Organization/UserRoles/UserRoles/AdoptUserRoleTemplate",
                new { orgItemId, userRoleId, templateId }, cancellationToken, timeout
            );
        }
    }
}
