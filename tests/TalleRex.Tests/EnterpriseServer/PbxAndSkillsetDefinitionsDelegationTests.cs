using TalleRex.EnterpriseServer.Base.PBX;
using TalleRex.EnterpriseServer.Base.SkillsetDefinitions;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Providers.PBX;
using TalleRex.EnterpriseServer.Code.SkillsetDefinitions;
using static TalleRex.Tests.EnterpriseServer.SystemSettingsTests;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// esRenvedorPbx and esSkillsetDefinitions reach their services through their es*Controller.
/// </summary>
public class PbxAndSkillsetDefinitionsDelegationTests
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

    [Fact]
    public async Task Skillset_update_requests_are_asked_for_with_the_status_given()
    {
        var request = new SkillsetUpdateRequest { Id = 5 };
        var skills = Recorder<ISkillsetDefinitionsController>.Create(Task.FromResult(new List<SkillsetUpdateRequest> { request }));

        var requests = await new esSkillsetDefinitions(skills, null!, new SecurityContext()).GetSkillsetUpdateRequestsAsync(4, "Pending");

        Assert.Same(request, Assert.Single(requests));
        var call = Assert.Single(((Recorder<ISkillsetDefinitionsController>)(object)skills).Calls);
        Assert.Equal("GetSkillsetUpdateRequests", call.Name);
        Assert.Equal(new object[] { 4, "Pending" }, call.Args);
    }
}
