/*
 * One ranked cause inside a diagnosis result, with its confidence, affected component,
 * remediation, impact and urgency, plus lists of evidence and steps.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class DiagnosisCauseUi
{
	public int Rank { get; set; }

	public int Confidence { get; set; }

	public string Title { get; set; }

	public string Explanation { get; set; }

	public string Component { get; set; }

	public DiagnosisComponentKindUi ComponentKind { get; set; }

	public string Remediation { get; set; }

	/// <summary>
	/// Impact is the only input to IsUserFacing: AffectsUser or Unknown make the cause user-facing,
	/// and any other value does not.
	/// </summary>
	public DiagnosisImpactUi Impact { get; set; }

	public DiagnosisUrgencyUi Urgency { get; set; }

	public string EscalateWhen { get; set; }

	public string RankNote { get; set; }

	public string ActionId { get; set; }

	/// <summary>
	/// True when the cause affects the user or its impact is unknown.
	/// </summary>
	public bool IsUserFacing => Impact == DiagnosisImpactUi.AffectsUser || Impact == DiagnosisImpactUi.Unknown;

	/// <summary>
	/// The four list properties start empty rather than null, so a new cause can be filled with Add
	/// without a null check.
	/// </summary>
	public List<DiagnosisEvidenceUi> Evidence { get; set; } = [];

	public List<string> ConfirmSteps { get; set; } = [];

	public List<string> FixSteps { get; set; } = [];

	public List<string> FleetReferences { get; set; } = [];
}
