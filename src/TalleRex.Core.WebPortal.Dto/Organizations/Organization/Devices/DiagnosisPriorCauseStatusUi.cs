/*
 * The state of a cause from an earlier diagnosis, given by reference and title, with an evidence
 * list that starts empty and a note.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class DiagnosisPriorCauseStatusUi
{
	public string Reference { get; set; }

	public string Title { get; set; }

	public DiagnosisPriorCauseStateUi Status { get; set; }

	public List<DiagnosisEvidenceUi> Evidence { get; set; } = [];

	public string Note { get; set; }
}
