/*
 * Holds one environment's login id and transaction key, both starting empty, with a
 * use-existing-key flag that starts true.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class SubscriptionAuthorizeEnvironmentUi
{
	public string LoginId { get; set; } = string.Empty;

	public bool UseExistingTransactionKey { get; set; } = true;

	[WriteOnlySecret]
	public string TransactionKey { get; set; } = string.Empty;
}
