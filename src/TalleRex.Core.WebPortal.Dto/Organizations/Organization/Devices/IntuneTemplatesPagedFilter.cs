/*
 * A table search filter for Intune templates, narrowed by an optional template id and an array of
 * settings platform types.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class IntuneTemplatesPagedFilter : TableSearchPagedFilter
{
	public int? TemplateId { get; set; }

	public IntuneSettingsPlatformTypeUi[] Platforms { get; set; }
}
