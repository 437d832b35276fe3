/*
 * Enrollment status page reference holding only an id and a display name, both as text.
 */
namespace TalleRex.Core.WebPortal.Dto.MicrosoftOnline;

// see https://learn.microsoft.com/en-us/graph/api/resources/intune-shared-deviceenrollmentconfiguration?view=graph-rest-beta
public class IntuneEnrollmentStatusPageUi
{
    public string? Id { get; set; }
    public string? DisplayName { get; set; }
}
