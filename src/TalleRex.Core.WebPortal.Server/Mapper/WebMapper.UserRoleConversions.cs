/*
 * Converts lists of enterprise-server user-role and Intune records into lists of web portal UI
 * objects for the WebMapper partial class. Each private method takes one source list, passes every
 * element in order to the matching single-item converter, and collects the results into a new
 * list. A null source list gives a new empty list rather than null, so each method returns a list
 * in every case. The methods come in pairs with identical bodies, except the last one, and they
 * share no state, so the order of calls does not matter.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Maps comparison rows one to one, so the output has the same count and order as the
        /// input: three rows in give three UI rows at indexes 0, 1 and 2.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleComparisonRowUi> AsAutoMapper503(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleComparisonRow> source)
        {
            // ToList runs the projection at once, so ToUserRoleComparisonRowUi is called for every
            // element before this returns, and adding to or removing from the source list later
            // does not change which items the returned list holds. An empty source passes through
            // Select and also yields an empty list.
            return source != null ? source.Select(x => ToUserRoleComparisonRowUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleComparisonRowUi>();
        }
        
        /// <summary>
        /// Has the same body as AsAutoMapper503, so any change to how comparison rows are listed
        /// has to be made in both for them to stay alike.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleComparisonRowUi> AsAutoMapper504(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleComparisonRow> source)
        {
            return source != null ? source.Select(x => ToUserRoleComparisonRowUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleComparisonRowUi>();
        }
        
        /// <summary>
        /// Maps role conflicts element by element with ToUserRoleConflictUi, keeping the input
        /// order.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictUi> AsAutoMapper505(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleConflict> source)
        {
            // The null check covers only the list itself; each element, including a null one, is
            // handed as it is to ToUserRoleConflictUi, and that converter decides what comes out
            // for it.
            return source != null ? source.Select(x => ToUserRoleConflictUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictUi>();
        }
        
        /// <summary>
        /// Has the same body as AsAutoMapper505; both give an empty list for a null input.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictUi> AsAutoMapper506(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleConflict> source)
        {
            return source != null ? source.Select(x => ToUserRoleConflictUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictUi>();
        }
        
        /// <summary>
        /// Maps conflict values with ToUserRoleConflictValueUi; a list of two values gives a new
        /// list of two UI values in the same order.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictValueUi> AsAutoMapper507(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleConflictValue> source)
        {
            return source != null ? source.Select(x => ToUserRoleConflictValueUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictValueUi>();
        }
        
        /// <summary>
        /// Has the same body as AsAutoMapper507.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictValueUi> AsAutoMapper508(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleConflictValue> source)
        {
            return source != null ? source.Select(x => ToUserRoleConflictValueUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConflictValueUi>();
        }
        
        /// <summary>
        /// Maps definition warnings with ToUserRoleDefinitionWarningUi. A null input gives a
        /// freshly allocated empty list on each call, so a caller may add to it without affecting
        /// what any other call returns.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionWarningUi> AsAutoMapper509(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleDefinitionWarning> source)
        {
            return source != null ? source.Select(x => ToUserRoleDefinitionWarningUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionWarningUi>();
        }
        
        /// <summary>
        /// Has the same body as AsAutoMapper509.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionWarningUi> AsAutoMapper510(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleDefinitionWarning> source)
        {
            return source != null ? source.Select(x => ToUserRoleDefinitionWarningUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleDefinitionWarningUi>();
        }
        
        /// <summary>
        /// Maps folder permissions with ToUserRoleFolderPermissionUi, one output item per input
        /// item in the same order.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleFolderPermissionUi> AsAutoMapper511(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleFolderPermission> source)
        {
            return source != null ? source.Select(x => ToUserRoleFolderPermissionUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleFolderPermissionUi>();
        }
        
        /// <summary>
        /// Has the same body as AsAutoMapper511.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleFolderPermissionUi> AsAutoMapper512(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleFolderPermission> source)
        {
            return source != null ? source.Select(x => ToUserRoleFolderPermissionUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleFolderPermissionUi>();
        }
        
        /// <summary>
        /// Maps role issues with ToUserRoleIssueUi; an empty or null input both give an empty list,
        /// so callers cannot tell the two apart from the result.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi> AsAutoMapper513(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleIssue> source)
        {
            return source != null ? source.Select(x => ToUserRoleIssueUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi>();
        }
        
        /// <summary>
        /// Has the same body as AsAutoMapper513.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi> AsAutoMapper514(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleIssue> source)
        {
            return source != null ? source.Select(x => ToUserRoleIssueUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleIssueUi>();
        }
        
        /// <summary>
        /// Maps match conditions with ToUserRoleMatchConditionUi, keeping their order, which
        /// matters if the UI shows conditions in sequence.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleMatchConditionUi> AsAutoMapper515(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleMatchCondition> source)
        {
            return source != null ? source.Select(x => ToUserRoleMatchConditionUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleMatchConditionUi>();
        }
        
        /// <summary>
        /// Has the same body as AsAutoMapper515.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleMatchConditionUi> AsAutoMapper516(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleMatchCondition> source)
        {
            return source != null ? source.Select(x => ToUserRoleMatchConditionUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleMatchConditionUi>();
        }
        
        /// <summary>
        /// Maps role references with ToUserRoleReferenceUi, one to one.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleReferenceUi> AsAutoMapper517(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleReference> source)
        {
            return source != null ? source.Select(x => ToUserRoleReferenceUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleReferenceUi>();
        }
        
        /// <summary>
        /// Has the same body as AsAutoMapper517.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleReferenceUi> AsAutoMapper518(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleReference> source)
        {
            return source != null ? source.Select(x => ToUserRoleReferenceUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleReferenceUi>();
        }
        
        /// <summary>
        /// Maps per-organization template results with ToUserRoleTemplateOrgResultUi; five results
        /// in give five UI results out, in the same order.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateOrgResultUi> AsAutoMapper519(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplateOrgResult> source)
        {
            return source != null ? source.Select(x => ToUserRoleTemplateOrgResultUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateOrgResultUi>();
        }
        
        /// <summary>
        /// Has the same body as AsAutoMapper519.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateOrgResultUi> AsAutoMapper520(List<TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles.UserRoleTemplateOrgResult> source)
        {
            return source != null ? source.Select(x => ToUserRoleTemplateOrgResultUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleTemplateOrgResultUi>();
        }
        
        /// <summary>
        /// Maps ESP organization profiles from the EnterpriseServer.Base.Intune types into the
        /// Devices.Intune DTO namespace, using the same null-to-empty rule as the user-role methods
        /// above.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneEspOrganizationProfileUi> AsAutoMapper521(List<TalleRex.EnterpriseServer.Base.Intune.IntuneEspOrganizationProfile> source)
        {
            return source != null ? source.Select(x => ToIntuneEspOrganizationProfileUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneEspOrganizationProfileUi>();
        }
        
        /// <summary>
        /// Has the same body as AsAutoMapper521.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneEspOrganizationProfileUi> AsAutoMapper522(List<TalleRex.EnterpriseServer.Base.Intune.IntuneEspOrganizationProfile> source)
        {
            return source != null ? source.Select(x => ToIntuneEspOrganizationProfileUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneEspOrganizationProfileUi>();
        }
        
        /// <summary>
        /// Maps ESP profile assignments with ToIntuneEspProfileAssignmentUi. It is the only method
        /// here without a twin of identical body.
        /// </summary>
        private static List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneEspProfileAssignmentUi> AsAutoMapper523(List<TalleRex.EnterpriseServer.Base.Intune.IntuneEspProfileAssignment> source)
        {
            // A null input gives a new empty list; otherwise every assignment is converted in
            // order before the method returns.
            return source != null ? source.Select(x => ToIntuneEspProfileAssignmentUi(x)).ToList() : new List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune.IntuneEspProfileAssignmentUi>();
        }
        
    }
}
