using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Server.Mapper;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The CSP policy packs its billing values into one positional setting (WebMapper.AzureCspPolicy) that the
/// policy reads back field by field; the page never gets the stored client secret.
/// </summary>
public class AzureCspPolicyMapperTests
{
	[Fact]
	public void Billing_values_survive_the_packed_setting_and_the_page_copy_has_no_secret()
	{
		var policy = new AzureCspPolicyFullModel
		{
			AzureBillingPeriodStartDay = 5,
			DefaultBudget = 250.5m,
			SystemWideLimitPolicy = 2,
			WarningPercentage = 80,
			PartnerType = CloudSolutionPartnerType.InDirect,
			CollectAdditionalSubscriptions = true,
			BillingPeriodEndOffset = 3,
			SyncAdministrativeUnits = true,
			PartnerApplicationClientSecret = "secret",
		};

		AzureCspPolicyFullModel back = WebMapper.ToAzureCspPolicyFullModel(WebMapper.ToUserSettings(policy));

		Assert.Equal(5, back.AzureBillingPeriodStartDay);
		Assert.Equal(250.5m, back.DefaultBudget);
		Assert.Equal(2, back.SystemWideLimitPolicy);
		Assert.Equal(80, back.WarningPercentage);
		Assert.Equal(CloudSolutionPartnerType.InDirect, back.PartnerType);
		Assert.True(back.CollectAdditionalSubscriptions);
		Assert.Equal(3, back.BillingPeriodEndOffset);
		Assert.True(back.SyncAdministrativeUnits);

		// The stored secret stays on the server: the page's copy of the loaded policy has it blank.
		Assert.Equal("secret", back.PartnerApplicationClientSecret);
		Assert.Equal(string.Empty, WebMapper.ToAzureCspPolicyUi(back).PartnerApplicationClientSecret);
	}
}
