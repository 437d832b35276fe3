/*
 * Profile with an id, a display name and its assignments, which start as an empty array rather
 * than null.
 */
namespace TalleRex.Core.WebPortal.Dto.MicrosoftOnline;

// see https://learn.microsoft.com/en-us/graph/api/resources/intune-shared-deviceenrollmentconfiguration?view=graph-rest-beta
public class IntuneWindowsAutopilotProfileUi
{
    public string? Id { get; set; }
    public string? DisplayName { get; set; }
    public IntuneWindowsAutopilotProfileAssignmentUi[] Assignments { get; set; } = [];
}
