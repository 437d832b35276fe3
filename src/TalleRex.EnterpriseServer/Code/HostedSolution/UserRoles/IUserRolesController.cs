using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.EmailTriage;
using TalleRex.EnterpriseServer.Base.ExchangeServer;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.ObjectAuditLog;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.OS;
using TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteAd;
using TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Scheduling.Models;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.ACL;
using TalleRex.Providers.Base.HostedSolution.Import;
using TalleRex.Providers.Base.HostedSolution.AutomationIntegration;
using TalleRex.Providers.Base.OS;
using TalleRex.Providers.Base.ResultObjects;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.Code.HostedSolution.UserRoles;

/// <summary>
/// User roles of an organization: definitions, templates, assignments and compliance. Service handed to esOrganizationsController.
/// </summary>
public interface IUserRolesController
{
    UserRoleDefinition[] GetUserRoles(int itemId);
    UserRoleDefinition GetUserRole(int itemId, int userRoleId);
    UserRoleReference[] GetUserRoleReferences(int itemId);
    int AddOrUpdateUserRole(int itemId, UserRoleDefinition userRole, int? sourceTemplateId = null);
    void RemoveUserRole(int itemId, int userRoleId);
    string[] GetDepartmentsFromUserRoles(int itemId);
    string[] GetJobTitlesFromUserRoles(int itemId);
    UserRoleDefinition[] GetUserCreationRules(int itemId);
    bool HasUserRoles(int itemId);
    int[] GetMatchingUserRoleIds(int itemId, string jobTitle, string department, int locationId);
    UserRoleMergeResult MergeUserRoles(int itemId, int[] userRoleIds);
    UserRoleReference[] GetUserRoleAssignments(int itemId, int accountId);
    Task AssignUserRolesOnCreate(int itemId, int accountId, int[] userRoleIds, string sourceDetail = null);
    UserRoleAssignmentInfo[] GetUserRoleAssignmentDetails(int itemId, int accountId);
    UserRoleAssignedUser[] GetUserRoleAssignedUsers(int itemId, int userRoleId);
    int[] GetUsersWithUserRoleIds(int itemId);
    UserRoleAssignmentHistoryEntry[] GetUserRoleAssignmentHistory(int itemId, int? accountId = null, int? userRoleId = null, int top = 100);
    UserRoleDriftReportRow[] GetUserRolesDriftReport(int itemId);
    UserRoleMatchExplanation[] ExplainUserRoleMatch(int itemId, string jobTitle, string department, int locationId);
    Task<UserRoleComplianceResult> CheckUserRolesCompliance(int itemId, int accountId);
    Task<UserRoleChangePreview> PreviewAssignUserRole(int itemId, int accountId, int userRoleId);
    Task<UserRoleChangePreview> PreviewRemoveUserRole(int itemId, int accountId, int userRoleId);
    Task<UserRoleApplyResult> AssignUserRole(int itemId, int accountId, int userRoleId, string[] changeKeys);
    Task<UserRoleApplyResult> UnassignUserRole(int itemId, int accountId, int userRoleId, string[] changeKeys);
    Task<UserRoleApplyResult> FixUserRoleIssues(int itemId, int accountId, string[] issueKeys);
    Task<global::System.Collections.Generic.IList<UserRoleBulkResult>> AssignUserRoleBulk(int itemId, List<int> accountIds, int userRoleId, bool includeLicenses = false);
    Task<global::System.Collections.Generic.IList<UserRoleBulkResult>> UnassignUserRoleBulk(int itemId, List<int> accountIds, int userRoleId);
    Task<UserRoleBulkCheckSummary> CheckUserRolesComplianceBulk(int itemId, List<int> accountIds);
    Task<UserRoleBulkFixPreview> PreviewFixUserRoleIssuesBulk(int itemId, List<int> accountIds);
    Task<global::System.Collections.Generic.IList<UserRoleBulkResult>> FixUserRoleIssuesBulk(int itemId, List<int> accountIds, string[] excludedKinds, bool includeLicenses = false);
    Task<global::System.Collections.Generic.IList<UserRoleBulkResult>> AssignUserRoleRecordOnly(int itemId, List<int> accountIds, int userRoleId);
    UserRoleTemplate[] GetUserRoleTemplates(int userId);
    UserRoleTemplate GetUserRoleTemplate(int userId, int templateId);
    int AddOrUpdateUserRoleTemplate(int userId, UserRoleDefinition template);
    void RemoveUserRoleTemplate(int userId, int templateId);
    UserRoleTemplateApplyResult ApplyUserRoleTemplate(int userId, int templateId, int[] serviceLevelIds, int[] orgItemIds, bool allOrganizations = false, bool overwriteLocalChanges = false);
    UserRoleTemplateApplyResult PreviewUserRoleTemplatePush(int userId, int templateId, int[] serviceLevelIds, int[] orgItemIds, bool allOrganizations = false);
    UserRoleTemplatePushStatus StartUserRoleTemplatePush(int userId, int templateId, int[] serviceLevelIds, int[] orgItemIds, bool allOrganizations = false, bool overwriteLocalChanges = false, bool preview = false);
    UserRoleTemplatePushStatus GetUserRoleTemplatePushStatus(int userId, string pushId);
    UserRoleDefinition[] GetSelfServiceTemplatesForOrg(int itemId);
    UserRoleTemplateResolveResult ResolveSelfServiceTemplateForOrg(int itemId, int templateId);
    UserRoleTemplateComparison GetUserRoleTemplateComparison(int itemId, int userRoleId);
    void DetachUserRoleFromTemplate(int itemId, int userRoleId);
    void AdoptUserRoleTemplate(int itemId, int userRoleId, int templateId);
    UserRoleTemplateOrganization[] GetUserRoleTemplateOrganizations(int userId, int templateId);
    UserRoleTemplateTargetOrganization[] GetUserRoleTemplateTargetOrganizations(int userId);
}
