/*
 * A trusted site entry: URL, comment, zone and whether it is inherited.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class TrustedSiteUi
{
	public string Url { get; set; }

	public string Comment { get; set; }

	public bool IsInherited { get; set; }

	public TrustedSiteZoneUi Zone { get; set; }
}
