/*
 * Holds tax service settings: an enable switch, an API token beside a use-existing flag that
 * starts true, and an address created on construction.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Shared.Address;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class TaxJarSettingsUi
{
	public bool TaxJarEnabled { get; set; }

	public bool UseExistingApiToken { get; set; } = true;

	[WriteOnlySecret]
	public string ApiToken { get; set; } = string.Empty;

	public AddressUi Address { get; set; } = new();
}
