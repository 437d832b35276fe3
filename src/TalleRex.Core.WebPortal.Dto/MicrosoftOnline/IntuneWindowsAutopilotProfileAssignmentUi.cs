/*
 * One profile assignment: id, type, group id and target, all kept as plain nullable strings.
 */
namespace TalleRex.Core.WebPortal.Dto.MicrosoftOnline;

// see https://learn.microsoft.com/en-us/graph/api/resources/intune-shared-deviceenrollmentconfigurationassignment?view=graph-rest-beta
public class IntuneWindowsAutopilotProfileAssignmentUi
{
    public string? Id { get; set; }
    public string? Type { get; set; }
    public string? GroupId { get; set; }
    public string? Target { get; set; }
}
