namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

/// <summary>
/// A recommended collection profile with its reason, a flag that Full was withheld, and the
/// optional last bugcheck time.
/// </summary>
public class DiagnosticProfileRecommendationUi
{
	public DiagnosticCollectionProfileUi Profile { get; set; }

	public string Reason { get; set; }

	public bool FullWithheld { get; set; }

	public DateTime? LastBugcheckUtc { get; set; }
}
