using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The domain policy is stored with its resolver list normalized and its texts trimmed
/// (WebMapper.FtpMailPolicies), and read back with the policy's own fallbacks (WebMapper.SystemPolicies).
/// </summary>
public class DomainPolicyMapperTests
{
	[Fact]
	public void Saved_policy_reads_back_normalized_and_missing_switches_default_to_on()
	{
		var policy = new DomainPolicyUi
		{
			ExternalDnsResolvers = "1.1.1.1;8.8.8.8;1.1.1.1",
			WhoisApiKey = " key ",
			CreateNewWebsite = false,
			ExternalDnsTimeoutMs = 2_500,
			NewlyRegisteredDomainDays = 14,
		};

		DomainPolicyUi back = WebMapper.ToDomainPolicyUi(WebMapper.ToUserSettings(policy));

		// The resolver list loses its repeat, the key its spaces; the numbers return as saved.
		Assert.Equal("1.1.1.1;8.8.8.8", back.ExternalDnsResolvers);
		Assert.Equal("key", back.WhoisApiKey);
		Assert.False(back.CreateNewWebsite);
		Assert.Equal(2_500, back.ExternalDnsTimeoutMs);
		Assert.Equal(14, back.NewlyRegisteredDomainDays);

		// Nothing stored: the website and alias switches are on, the WHOIS service off.
		DomainPolicyUi empty = WebMapper.ToDomainPolicyUi(new UserSettings());
		Assert.True(empty.CreateNewWebsite);
		Assert.True(empty.CreateInstantAlias);
		Assert.False(empty.WhoisApiEnabled);
	}
}
