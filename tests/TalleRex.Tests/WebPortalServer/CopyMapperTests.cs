using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Server.Mapper;

namespace TalleRex.Tests.WebPortalServer;

public class CopyMapperTests
{
	[Fact]
	public void Csp_policy_copy_holds_the_values_and_a_refresh_token_of_its_own()
	{
		var source = new AzureCspPolicyUi
		{
			PartnerId = "partner-1",
			AipRefreshToken = new RefreshTokenModel { TenantId = "tenant-a", AppClientId = "client-a" },
		};

		AzureCspPolicyUi copy = WebCopyMapper.CopyAsAzureCspPolicyUi(source)!;
		copy.AipRefreshToken.TenantId = "tenant-b";

		Assert.Equal("partner-1", copy.PartnerId);
		Assert.Equal("client-a", copy.AipRefreshToken.AppClientId);
		Assert.Equal("tenant-a", source.AipRefreshToken.TenantId);
		Assert.Null(WebCopyMapper.CopyAsAzureCspPolicyUi(null));
	}
}
