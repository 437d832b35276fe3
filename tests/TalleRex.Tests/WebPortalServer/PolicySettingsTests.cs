using TalleRex.EnterpriseServer.Base.Azure.AzureSecurity;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The policy readers take back the settings in the form WebMapper.UserPolicies.Generated stores them
/// (lists as JSON, numbers as invariant text).
/// </summary>
public class PolicySettingsTests
{
	[Fact]
	public void Gdap_policy_reads_the_stored_values_and_named_policies()
	{
		var settings = new UserSettings
		{
			[UserSettings.AZURE_GDAP_ROLE_DEFINITIONS_IDS] = "[\"role-1\",\"role-2\"]",
			[UserSettings.AZURE_GDAP_ACCESS_ASSIGNMEENTS] = "[{\"SecurityGroupId\":\"g-1\",\"SecurityGroupName\":\"Helpdesk\",\"RoleDefinitionsIds\":[\"role-1\"]}]",
			[UserSettings.AZURE_GDAP_RELATIONSHIP_DURATION] = "730",
			[UserSettings.AZURE_GDAP_PARTNER_NAME] = "Contoso",
			[UserSettings.AZURE_GDAP_POLICY_VALUE] = "[{\"PolicyName\":\"Tier 1\",\"IsDefault\":true,\"Duration\":180}]",
		};

		var policy = new GdapPolicy(settings);

		Assert.Equal(new[] { "role-1", "role-2" }, policy.RoleDefinitionsIds);
		Assert.Equal("Helpdesk", Assert.Single(policy.AccessAssignments).SecurityGroupName);
		Assert.Equal(730, policy.Duration);
		Assert.Equal("Contoso", policy.PartnerName);
		var named = Assert.Single(policy.AllPolicies);
		Assert.Equal(("Tier 1", true, 180), (named.PolicyName, named.IsDefault, named.Duration));
	}

	[Fact]
	public void Risk_detection_policy_reads_missing_values_as_empty_and_zero()
	{
		var settings = new UserSettings
		{
			[UserSettings.RISK_DETECTION_STATES] = "[4,5]",
			[UserSettings.RISK_SIGNIN_DAYS] = "14",
		};

		var policy = new RiskDetectionPolicy(settings);

		Assert.Equal(new[] { RiskState.atRisk, RiskState.confirmedCompromised }, policy.RiskDetectionStates);
		Assert.Equal(14, policy.RiskSigninDays);
		Assert.Empty(policy.RiskDetectionDetails);
		Assert.Equal(0, policy.RiskDetectionDays);
	}
}
