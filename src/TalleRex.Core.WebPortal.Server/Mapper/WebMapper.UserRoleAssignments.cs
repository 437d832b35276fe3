/*
 * Maps user-role domain results to their UI DTOs, one way only: template apply, push and resolve
 * results, comparisons, assignment history, drift rows, match explanations, and bulk check and fix
 * outcomes. Most methods are Mapperly partials. Three hand-written methods turn string codes into
 * UI enums by calling UserRoleHistoryUiConverters. Because they are declared in the mapper class,
 * Mapperly can also use them, and the other methods here, for members of matching types.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;
using Riok.Mapperly.Abstractions;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    public static partial UserRoleTemplateApplyResultUi ToUserRoleTemplateApplyResultUi(UserRoleTemplateApplyResult source);

    /// <summary>
    /// Unlike its neighbours, this is an extension method, so callers can write
    /// status.ToUserRoleTemplatePushStatusUi().
    /// </summary>
    public static partial UserRoleTemplatePushStatusUi ToUserRoleTemplatePushStatusUi(this UserRoleTemplatePushStatus source);

    public static partial UserRoleTemplateResolveUi ToUserRoleTemplateResolveUi(UserRoleTemplateResolveResult source);

    public static partial UserRoleComparisonRowUi ToUserRoleComparisonRowUi(UserRoleComparisonRow source);

    public static partial UserRoleTemplateComparisonUi ToUserRoleTemplateComparisonUi(UserRoleTemplateComparison source);

    /// <summary>
    /// OrganizationId is not copied, so the resulting UI DTO gets no organization id from this
    /// source.
    /// </summary>
    [MapperIgnoreSource(nameof(UserRoleTemplateOrganization.OrganizationId))]
    public static partial UserRoleTemplateOrganizationUi ToUserRoleTemplateOrganizationUi(UserRoleTemplateOrganization source);

    public static partial UserRoleTemplateTargetOrganizationUi ToUserRoleTemplateTargetOrganizationUi(UserRoleTemplateTargetOrganization source);

    // String code -> wire enum.
    public static UserRoleAssignmentSourceUi ToUserRoleAssignmentSourceUi(string code)
        => UserRoleHistoryUiConverters.ToSource(code);

    /// <summary>
    /// Like the source converter above, this only forwards the code to UserRoleHistoryUiConverters.
    /// Whatever that helper returns for an unrecognised code is what callers get.
    /// </summary>
    public static UserRoleAssignmentActionUi ToUserRoleAssignmentActionUi(string code)
        => UserRoleHistoryUiConverters.ToAction(code);

    public static UserRolesStatusUi ToUserRolesStatusUi(string code)
        => UserRoleHistoryUiConverters.ToStatus(code);

    // Active Users history
    public static partial UserRoleAssignmentInfoUi ToUserRoleAssignmentInfoUi(UserRoleAssignmentInfo source);

    public static partial UserRoleAssignedUserUi ToUserRoleAssignedUserUi(UserRoleAssignedUser source);

    public static partial UserRoleAssignmentHistoryEntryUi ToUserRoleAssignmentHistoryEntryUi(UserRoleAssignmentHistoryEntry source);

    public static partial UserRoleDriftReportRowUi ToUserRoleDriftReportRowUi(UserRoleDriftReportRow source);

    // Where a role appeared (why it counted toward the user's roles)
    public static partial UserRoleMatchConditionUi ToUserRoleMatchConditionUi(UserRoleMatchCondition source);

    public static partial UserRoleMatchExplanationUi ToUserRoleMatchExplanationUi(UserRoleMatchExplanation source);

    // Bulk check of the assigned roles result
    public static partial UserRoleBulkCheckUserUi ToUserRoleBulkCheckUserUi(UserRoleBulkCheckUser source);

    public static partial UserRoleBulkCheckSummaryUi ToUserRoleBulkCheckSummaryUi(UserRoleBulkCheckSummary source);

    // Bulk Fix the assigned roles preview/apply
    public static partial UserRoleBulkFixGroupUi ToUserRoleBulkFixGroupUi(UserRoleBulkFixGroup source);

    public static partial UserRoleBulkSkippedUi ToUserRoleBulkSkippedUi(UserRoleBulkSkipped source);

    public static partial UserRoleBulkFixPreviewUi ToUserRoleBulkFixPreviewUi(UserRoleBulkFixPreview source);

    public static partial UserRoleBulkResultUi ToUserRoleBulkResultUi(UserRoleBulkResult source);
}
