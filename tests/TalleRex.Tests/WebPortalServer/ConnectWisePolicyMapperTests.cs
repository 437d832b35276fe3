using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The ticketing integration policy is stored key by key (WebMapper.ConnectWisePolicySettings) and read back the same way
/// (WebMapper.ConnectWisePolicy): what the policy page saves is what it shows next time.
/// </summary>
public class ConnectWisePolicyMapperTests
{
	[Fact]
	public void Saved_policy_reads_back_its_priorities_trimmed_texts_and_budgets()
	{
		var policy = new ConnectWisePolicyUi
		{
			IntegrationEnabled = true,
			ApiUrl = " https://cw.example.test/api/ ",
			TicketIncidentPriorityInformational = "P5 - Info",
			TicketIncidentPriorityHigh = " P2 - High ",
			TicketIncidentPriorityEmergency = "P1 - Now",
			TicketExpiringAppleCertificateBudgetHours = 2.5,
		};
		policy.TicketAppConsentApproval.BoardName = " Service Board ";

		ConnectWisePolicyUi back = WebMapper.ToConnectWisePolicyUi(WebMapper.ToUserSettings(policy));

		// Each incident priority keeps its own label.
		Assert.Equal("P5 - Info", back.TicketIncidentPriorityInformational);
		Assert.Equal("P2 - High", back.TicketIncidentPriorityHigh);
		Assert.Equal("P1 - Now", back.TicketIncidentPriorityEmergency);
		Assert.Equal(string.Empty, back.TicketIncidentPriorityLow);

		// Texts are stored trimmed, the API address without its closing slash.
		Assert.True(back.IntegrationEnabled);
		Assert.Equal("https://cw.example.test/api", back.ApiUrl);
		Assert.Equal("Service Board", back.TicketAppConsentApproval.BoardName);

		// A budget left empty reads as none, a set one as its number.
		Assert.Equal(2.5, back.TicketExpiringAppleCertificateBudgetHours);
		Assert.Null(back.TicketBudgetHours);
	}
}
