/*
 * Holds one gateway environment's credentials: a consumer key, a consumer secret beside a
 * use-existing flag that starts true, and a certificate thumbprint, with all strings starting
 * empty.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class WellsFargoGatewayEnvironmentCredentialsUi
{
	public string ConsumerKey { get; set; } = string.Empty;

	public bool UseExistingConsumerSecret { get; set; } = true;

	[WriteOnlySecret]
	public string ConsumerSecret { get; set; } = string.Empty;

	public string CertificateThumbprint { get; set; } = string.Empty;
}
