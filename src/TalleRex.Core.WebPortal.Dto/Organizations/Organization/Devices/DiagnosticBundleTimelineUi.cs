/*
 * The timeline of one analysis, keeping items and findings as separate lists of one type, each
 * starting empty.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class DiagnosticBundleTimelineUi
{
	public int AnalysisId { get; set; }

	public List<DiagnosisTimelineItemUi> Items { get; set; } = [];

	public List<DiagnosisTimelineItemUi> Findings { get; set; } = [];
}
