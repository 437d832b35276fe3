namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;

    /// <summary>
    /// Actions of the WebPortal server's UserRolesController, called by the client through its proxy.
    /// </summary>
    public interface IUserRolesController
    {
        Task<UserRoleDefinitionUi[]> GetUserRoles(int orgItemId, int packageId);

        Task<UserRoleReferenceUi[]> GetUserRoleReferences(int orgItemId);

        Task<bool> HasUserRoles(int orgItemId);

        Task<UserRoleOptionsUi> GetUserRoleOptions(int orgItemId, int packageId);

        Task<int> AddOrUpdateUserRole(int orgItemId, int packageId, UserRoleDefinitionUi userRole, int? sourceTemplateId = null);

        Task RemoveUserRole(int orgItemId, int userRoleId);

        Task<int[]> GetMatchingUserRoleIds(int orgItemId, string jobTitle, string department, int locationId);

        Task<UserRoleMergeResultUi> MergeUserRoles(int orgItemId, int[] userRoleIds);

        Task<UserRoleReferenceUi[]> GetUserRoleAssignments(int orgItemId, int accountId);

        Task<UserRoleComplianceResultUi> CheckCompliance(int orgItemId, int accountId);

        Task<UserRoleChangePreviewUi> PreviewAssign(int orgItemId, int accountId, int userRoleId);

        Task<UserRoleChangePreviewUi> PreviewRemove(int orgItemId, int accountId, int userRoleId);

        Task<UserRoleApplyResultUi> AssignUserRole(int orgItemId, int accountId, int userRoleId, string[] changeKeys);

        Task<UserRoleApplyResultUi> UnassignUserRole(int orgItemId, int accountId, int userRoleId, string[] changeKeys);

        Task<UserRoleApplyResultUi> FixIssues(int orgItemId, int accountId, string[] issueKeys);

        Task<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkCheckSummaryUi> CheckComplianceBulk(int orgItemId, int[] accountIds);

        Task<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkFixPreviewUi> PreviewFixBulk(int orgItemId, int[] accountIds);

        Task<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkResultUi[]> FixIssuesBulk(int orgItemId, int[] accountIds, string[] excludedKinds, bool includeLicenses = false);

        Task<TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.UserRoleBulkResultUi[]> AssignUserRoleRecordOnly(int orgItemId, int[] accountIds, int userRoleId);

        Task<UserRoleAssignmentInfoUi[]> GetUserRoleAssignmentDetails(int orgItemId, int accountId);

        Task<UserRoleAssignedUserUi[]> GetUserRoleAssignedUsers(int orgItemId, int userRoleId);

        Task<int[]> GetUsersWithUserRoleIds(int orgItemId);

        Task<UserRoleAssignmentHistoryEntryUi[]> GetUserRoleAssignmentHistory(int orgItemId, int? accountId = null, int? userRoleId = null, int top = 100);

        Task<UserRoleDriftReportRowUi[]> GetUserRolesDriftReport(int orgItemId);

        Task<UserRolesDriftExcelUi> GetUserRolesDriftExcel(int orgItemId, UserRolesDriftExcelLabelsUi labels);

        Task<UserRoleMatchExplanationUi[]> ExplainUserRoleMatch(int orgItemId, string jobTitle, string department, int locationId);

        Task<UserRoleDefinitionUi[]> GetSelfServiceTemplates(int orgItemId, int packageId);

        Task<UserRoleTemplateResolveUi> ResolveSelfServiceTemplate(int orgItemId, int packageId, int templateId);

        Task<UserRoleTemplateComparisonUi> GetUserRoleTemplateComparison(int orgItemId, int userRoleId);

        Task DetachUserRoleFromTemplate(int orgItemId, int userRoleId);

        Task AdoptUserRoleTemplate(int orgItemId, int userRoleId, int templateId);
    }
}
