using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
	/// <summary>
	/// Reads the organization-wide mail security policy back from the settings that ToUserSettings (WebMapper.OnlineSecurityPolicy)
	/// writes: the Safe Links do-not-rewrite URLs from their JSON list, and each protection area through its own
	/// reader (WebMapper.MalwarePhishPolicies, .AntiSpamPolicy). A null source gives null. Source and OverrideEnabled are left to the caller.
	/// </summary>
	public static GlobalExchangeOnlineSecurityPolicyUi? ToGlobalExchangeOnlineSecurityPolicyUi(UserSettings? source)
	{
		if (source == null)
		{
			return null;
		}

		var urls = Safe(() => JsonConvert.DeserializeObject<List<string>>(source[UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_SAFE_LINKS_DO_NOT_REWRITE_URLS] ?? "[]"));

		return new GlobalExchangeOnlineSecurityPolicyUi
		{
			SafeLinksDoNotRewriteUrls = urls.Select(url => new Microsoft365SecuritySafeLinksUrlsUi { Url = url }).ToList(),
			AntiMalwarePolicy = ToMicrosoft365SecurityAntiMalwarePolicyUi(source),
			AntiPhishPolicy = ToMicrosoft365SecurityAntiPhishPolicyUi(source),
			AntiSpamPolicy = ToMicrosoft365SecurityAntiSpamPolicyUi(source)
		};
	}
}
