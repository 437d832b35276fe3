using TalleRex.EnterpriseServer.Base.PBX;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Providers.PBX;
using static TalleRex.Tests.EnterpriseServer.Es6SystemTests;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// esRenvedorPbx reaches the PBX server controller through esRenvedorPbxController.
/// </summary>
public class Es9PbxTests
{
    [Fact]
    public async Task Tenant_list_comes_back_as_an_array_of_the_controllers_list()
    {
        var tenant = new PbxTenant { Id = 3, TenantCode = "t3" };
        var pbx = Recorder<IRenvedorPbxServerController>.Create(new List<PbxTenant> { tenant });

        var tenants = await new esRenvedorPbx(pbx).GetPbxTenantsAsync(12);

        Assert.Same(tenant, Assert.Single(tenants));
        var call = Assert.Single(((Recorder<IRenvedorPbxServerController>)(object)pbx).Calls);
        Assert.Equal("GetPbxTenants", call.Name);
        Assert.Equal(new object[] { 12 }, call.Args);
    }

    [Fact]
    public async Task Voice_policies_are_linked_by_the_three_identities_given()
    {
        var status = new PbxTenantVoicePoliciesStatus { Reachable = true };
        var pbx = Recorder<IRenvedorPbxServerController>.Create(status);

        var result = await new esRenvedorPbx(pbx).LinkExistingVoicePoliciesAsync(12, 3, "gw", "route", "policy");

        Assert.Same(status, result);
        var call = Assert.Single(((Recorder<IRenvedorPbxServerController>)(object)pbx).Calls);
        Assert.Equal("LinkExistingVoicePolicies", call.Name);
        Assert.Equal(new object[] { 12, 3, "gw", "route", "policy" }, call.Args);
    }
}
