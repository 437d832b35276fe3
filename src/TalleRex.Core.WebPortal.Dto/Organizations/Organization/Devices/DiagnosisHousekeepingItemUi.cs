/*
 * A housekeeping note in a diagnosis result: a category, text and an evidence list that starts
 * empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class DiagnosisHousekeepingItemUi
{
	public string Category { get; set; }

	public string Text { get; set; }

	public List<DiagnosisEvidenceUi> Evidence { get; set; } = [];
}
