/*
 * Formats phone numbers for storage, supplying the system default country fetched through the
 * proxy provider. The default is fetched on first use and reused by later calls on the same
 * instance.
 */
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.Core.WebPortal.Server.Common;

namespace TalleRex.Core.WebPortal.Server.Helpers;

public class PhoneNumberFormattingHelper
{
	private readonly IProxyProvider _proxyProvider;

	private string _defaultCountryCode;

	public PhoneNumberFormattingHelper(IProxyProvider proxyProvider)
	{
		_proxyProvider = proxyProvider;
	}

	public async Task<string> FormatForStoring(string phone, string countryCode)
	{
		var defaultCountryCode = await GetDefaultCountry();

		var formattedPhone = PhoneNumberFormatsHelper.FormatForStoring(phone, countryCode, defaultCountryCode);

		return formattedPhone;
	}

	private async Task<string> GetDefaultCountry()
	{
		// An empty or whitespace result is not treated as cached, so the fetch repeats on the next
		// call.
		if (!string.IsNullOrWhiteSpace(_defaultCountryCode))
		{
			return _defaultCountryCode;
		}

		_defaultCountryCode = await _proxyProvider.RegionalDataNoSecure.GetDefaultCountryAsync();

		return _defaultCountryCode;
	}
}
