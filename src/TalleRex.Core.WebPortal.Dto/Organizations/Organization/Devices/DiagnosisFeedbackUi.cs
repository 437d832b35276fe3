/*
 * A verdict given on a diagnosis, setting a stated actual cause against the judged one, with the
 * model, prompt version, optional user id and creation time it concerns.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class DiagnosisFeedbackUi
{
	public int Id { get; set; }

	public int? AnalysisId { get; set; }

	public DiagnosisFeedbackVerdictUi Verdict { get; set; }

	public string ActualCause { get; set; }

	public string JudgedCause { get; set; }

	public string ModelName { get; set; }

	public string PromptVersion { get; set; }

	public int? UserId { get; set; }

	public DateTime CreatedAtUtc { get; set; }
}
