using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.Users;
using Xunit;

namespace TalleRex.Tests.EnterpriseServerBaseAzure;

public class AzurePolicyTests
{
    [Fact]
    public void Billing_policy_positions_are_read_as_the_mapper_writes_them()
    {
        var settings = new UserSettings();
        settings[UserSettings.AZURE_BILLING_POLICY] = "15;250;1;2;80;_;90;75;1;True;1;_;3;True";

        var policy = new AzurePolicy(settings);

        Assert.Equal(15, policy.AzureBillingPeriodStartDay);
        Assert.Equal(250m, policy.DefaultBudget);
        Assert.Equal(2, policy.SystemwideLimitPolicy);
        Assert.Equal(80, policy.WarningPercentage);
        Assert.Equal(90, policy.AzureBudgetExceedAlert);
        Assert.Equal(75, policy.AzureBudgetWarningAlert);
        Assert.Equal(1, policy.PartnerType);
        Assert.True(policy.CollectAdditionalSubscriptions);
        Assert.Equal(3, policy.BillingPeriodEndOffset);
        Assert.True(policy.SyncAdministrativeUnits);
    }

    [Fact]
    public void Missing_or_unreadable_positions_read_as_plain_defaults()
    {
        var settings = new UserSettings();
        settings[UserSettings.AZURE_BILLING_POLICY] = "x;;1";

        var policy = new AzurePolicy(settings);

        Assert.Equal(0, policy.AzureBillingPeriodStartDay);
        Assert.Equal(0m, policy.DefaultBudget);
        Assert.Equal(0, policy.BillingPeriodEndOffset);
        Assert.False(policy.SyncAdministrativeUnits);
    }
}
