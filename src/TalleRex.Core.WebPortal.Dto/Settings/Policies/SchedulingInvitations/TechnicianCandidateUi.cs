/*
 * Flat view of a technician candidate. The identity fields are strings that start empty, and the
 * class carries the same open-ticket count and total, skill, availability and workload scores as
 * SchedulingCandidateDataUi, without a nested member object.
 */
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations
{
    public class TechnicianCandidateUi
    {
        public string Identifier { get; set; } = string.Empty;
        
        public string FirstName { get; set; } = string.Empty;
        
        public string LastName { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;

        public float TotalScore { get; set; }
        public float SkillScore { get; set; }
        public float AvailabilityScore { get; set; }
        public float WorkloadScore { get; set; }
        public int OpenTickets { get; set; }
    }
}
