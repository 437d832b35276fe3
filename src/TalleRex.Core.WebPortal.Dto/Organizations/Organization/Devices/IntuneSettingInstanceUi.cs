/*
 * One Intune setting instance keyed by definition id, with slots for a choice value, a single
 * simple value or a list of simple values.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

#nullable disable

public class IntuneSettingInstanceUi
{
	public string SettingDefinitionId { get; set; }

	public IntuneChoiceSettingValueUi ChoiceSettingValue { get; set; }

	public List<IntuneSimpleSettingValueUi> SimpleSettingCollectionValue { get; set; }

	public IntuneSimpleSettingValueUi SimpleSettingValue { get; set; }
}
