using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.Tests.EnterpriseServer;

public class ResellerPolicyTests
{
    private sealed class Policy : IResellerPolicyController
    {
        public bool EditTemplates, CustomPlans, CustomerCreation;
        public bool GetIsAllowResellerToEditTemplates() => EditTemplates;
        public bool GetIsAllowResellerToCreateCustomPlans() => CustomPlans;
        public bool GetIsAllowCustomerCreation() => CustomerCreation;
    }

    [Fact]
    public async Task EachFlagComesFromItsOwnPolicyMember()
    {
        var client = new esResellerPolicy(new Policy { EditTemplates = true, CustomPlans = false, CustomerCreation = true });

        Assert.True(await client.GetIsAllowResellerToEditTemplatesAsync());
        Assert.False(await client.GetIsAllowResellerToCreateCustomPlansAsync());
        Assert.True(await client.GetIsAllowCustomerCreationAsync());
    }
}
