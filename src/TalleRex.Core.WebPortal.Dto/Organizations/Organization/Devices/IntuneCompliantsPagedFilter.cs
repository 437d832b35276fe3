/*
 * A table search filter for Intune compliance items, narrowed by an optional template id and an
 * array of compliance platform types.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class IntuneCompliantsPagedFilter : TableSearchPagedFilter
{
	public int? TemplateId { get; set; }

	public IntuneCompliancePlatformTypeUi[] Platforms { get; set; }
}
