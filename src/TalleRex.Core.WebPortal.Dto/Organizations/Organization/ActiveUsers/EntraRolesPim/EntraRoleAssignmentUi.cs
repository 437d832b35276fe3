/*
 * Describes one Entra role assignment for a user, with role, optional time window, assignment
 * type, schedule and justification.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim
{
    public class EntraRoleAssignmentUi
    {
        public string Id { get; set; }
        public string UserPrincipalId { get; set; }
        public string UserPrincipalName { get; set; }
        public string RoleDefinitionId { get; set; }
        public string RoleDisplayName { get; set; }
        public DateTime? StartDateTime { get; set; }
        public DateTime? EndDateTime { get; set; }
        public RoleAssignmentType? AssignmentType { get; set; }
        public string ScheduleId { get; set; }
        /// <summary>
        /// True whenever EndDateTime is null, whatever StartDateTime holds; any end date makes it
        /// false.
        /// </summary>
        public bool PermanentlyAssigned => !EndDateTime.HasValue;
        public string Justification { get; set; }
    }
}
