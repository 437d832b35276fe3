/*
 * The body of a diagnosis: a summary, ranked causes, and lists of gaps, omissions, health
 * evidence, questions, changes, housekeeping, prior causes and fleet matches, plus evidence and
 * health flags.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class DiagnosisResultUi
{
	public int SchemaVersion { get; set; }

	public string Summary { get; set; }

	/// <summary>
	/// Every list here starts as an empty list, so a fresh result reads as having no entries rather
	/// than null.
	/// </summary>
	public List<DiagnosisCauseUi> Causes { get; set; } = [];

	public List<string> Gaps { get; set; } = [];

	public List<string> NotApplicable { get; set; } = [];

	public List<string> Omissions { get; set; } = [];

	public List<DiagnosisEvidenceUi> HealthEvidence { get; set; } = [];

	public List<string> QuestionsForUser { get; set; } = [];

	public List<string> ChangesSincePrevious { get; set; } = [];

	public List<DiagnosisHousekeepingItemUi> Housekeeping { get; set; } = [];

	public List<DiagnosisPriorCauseStatusUi> PriorCauses { get; set; } = [];

	public List<DiagnosisFleetMatchUi> FleetMatches { get; set; } = [];

	/// <summary>
	/// InsufficientEvidence and Healthy are separate flags, and nothing in this type stops both
	/// from being true.
	/// </summary>
	public bool InsufficientEvidence { get; set; }

	public string InsufficientEvidenceReason { get; set; }

	public bool Healthy { get; set; }

	public DateTime? PreviousCollectedAtUtc { get; set; }

	public string Explanation { get; set; }
}
