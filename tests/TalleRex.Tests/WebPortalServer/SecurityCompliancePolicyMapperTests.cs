using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The security and compliance policy is stored key by key and read back with its own fallbacks
/// (WebMapper.SecurityCompliancePolicy): saved values return, missing ones take the policy's defaults.
/// </summary>
public class SecurityCompliancePolicyMapperTests
{
	[Fact]
	public void Saved_values_read_back_and_missing_ones_take_the_policy_defaults()
	{
		var policy = new SecurityCompliancePolicyUi
		{
			BaselineUnifiedAuditLogMinimumDays = 90,
			ConsentApproverPeers = [3, 7],
			RecommendationsSeverityLowThreshold = 0.25,
			IncludeEntraIdFreeUsersInMfaConditionalAccess = false,
			ConsentApprovalResendAfterDays = 4,
		};

		SecurityCompliancePolicyUi back = WebMapper.ToSecurityCompliancePolicyUi(WebMapper.ToUserSettings(policy));

		Assert.Equal(90, back.BaselineUnifiedAuditLogMinimumDays);
		Assert.Equal([3, 7], back.ConsentApproverPeers);
		Assert.Equal(0.25, back.RecommendationsSeverityLowThreshold);
		Assert.False(back.IncludeEntraIdFreeUsersInMfaConditionalAccess);
		Assert.Equal(4, back.ConsentApprovalResendAfterDays);

		// Nothing stored: the MFA and label checks are on and the label policy has its name.
		SecurityCompliancePolicyUi empty = WebMapper.ToSecurityCompliancePolicyUi(new UserSettings());

		Assert.True(empty.IncludeEntraIdFreeUsersInMfaConditionalAccess);
		Assert.True(empty.SensitivityLabelComplianceCheckEnabled);
		Assert.Equal("Default Sensitivity Policy", empty.SensitivityLabelPolicyName);
		Assert.Empty(empty.ConsentApproverPeers);
	}
}
