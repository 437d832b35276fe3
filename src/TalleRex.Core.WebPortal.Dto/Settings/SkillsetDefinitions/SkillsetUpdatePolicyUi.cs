/*
 * Adds a reassessment window, where Range allows null or 1 to 3650 days, and a peer id array that
 * starts empty.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using System.ComponentModel.DataAnnotations;

namespace TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;

public class SkillsetUpdatePolicyUi : PolicyUiBase
{
    [Range(1, 3650, ErrorMessage = "Reassessment window must be a whole number of days between 1 and 3650")]
    public int? ReassessmentWindowDays { get; set; }
    public int[] SkillsetUpdateAuthorizerPeer { get; set; } = Array.Empty<int>();
}
