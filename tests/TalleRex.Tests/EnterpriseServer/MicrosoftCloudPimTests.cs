using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Privileged access to an Entra group, from the es* client through the Enterprise Server and Core.Server's Microsoft
/// Online provider on the stand-in of Microsoft's cloud (set up by <see cref="MicrosoftCloudStandInTests"/>).
/// </summary>
[Collection(nameof(MicrosoftCloudStandInTests))]
public class MicrosoftCloudPimTests : IAsyncLifetime
{
    private const string Instances = "identityGovernance/privilegedAccess/group/assignmentScheduleInstances";
    private readonly MicrosoftCloudStandInTests _m = new();
    private readonly string _group = Guid.NewGuid().ToString();

    public async Task InitializeAsync()
    {
        await _m.InitializeAsync();
        var tenant = _m._cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>();
        tenant.Collection("groups").Add(JsonNode.Parse($$"""{ "id": "{{_group}}", "displayName": "Tenant admins", "securityEnabled": true }"""));
        tenant.Save();
    }

    public Task DisposeAsync() => _m.DisposeAsync();

    [Fact]
    public async Task An_entra_group_granted_by_a_privileged_access_request_is_assigned_to_the_linked_user_in_the_tenant_and_removed()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _m.Seed(db);
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.ExchangeAccounts.Single(a => a.AccountName == "ann").PeerId = alpha;
            context.AddRange(new PimEligibleEntraGroupsEntity { OrgItemId = itemId, GroupId = _group, GroupDisplayName = "Tenant admins" },
                new UsersPIMEligibleGroupsEntity { UserId = alpha, PimEntraGroupId = _group });
            context.SaveChanges();
        }
        using var scope = db.Scope(alpha, UserRole.User);
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = alpha, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        var organizations = new ProxyProvider(accessor, scope.ServiceProvider).Organizations;
        JsonObject[] Assigned() => _m.Tenant()[Instances]?.AsArray().OfType<JsonObject>().ToArray() ?? [];
        using var run = new ScheduledTaskRun(db);
        var token = Guid.NewGuid();

        await organizations.CreatePrivilegedAccessManagementRequestAsync(new CreatePAMRequestData
        {
            ConfirmationRequestToken = token, ConfirmationRequestPincode = run.MailedCode(alpha, token),
            CustomerId = alpha, AccessUserId = alpha, TimeToLeave = 60 * 60, ReasonForElevation = "tenant audit", OrgItemIdForPim = itemId,
            PrivilegeIdentities = new PrivilegeIdentities { ShadowGroupsIds = [], PimEntraGroupIds = [_group] },
        });

        var assignment = Assert.Single(Assigned());
        Assert.Equal((_m._ann, _group), ((string?)assignment["principalId"], (string?)assignment["groupId"]));
        Assert.InRange(DateTime.Parse((string)assignment["endDateTime"]!).ToUniversalTime(), DateTime.UtcNow.AddMinutes(55), DateTime.UtcNow.AddMinutes(61));
        var data = await organizations.GetPrivilegedAccessManagementUserDataAsync(alpha);
        Assert.Equal("Tenant admins", Assert.Single(data.RequestEntraGroups).DisplayNameHistory);

        await organizations.RemoveUserEntraAccessAssignmentAsync(alpha, _group, data.Request.Id, alpha, PimAccessItemType.Group);

        Assert.Empty(Assigned());
    }

    [Fact]
    public async Task An_entra_group_renewed_then_removed_on_the_later_request_is_assigned_anew_by_the_next_request()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _m.Seed(db);
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.ExchangeAccounts.Single(a => a.AccountName == "ann").PeerId = alpha;
            context.AddRange(new PimEligibleEntraGroupsEntity { OrgItemId = itemId, GroupId = _group, GroupDisplayName = "Tenant admins" },
                new UsersPIMEligibleGroupsEntity { UserId = alpha, PimEntraGroupId = _group });
            context.SaveChanges();
        }
        using var scope = db.Scope(alpha, UserRole.User);
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = alpha, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        var organizations = new ProxyProvider(accessor, scope.ServiceProvider).Organizations;
        using var run = new ScheduledTaskRun(db);
        async Task Ask(int seconds)
        {
            var token = Guid.NewGuid();
            await organizations.CreatePrivilegedAccessManagementRequestAsync(new CreatePAMRequestData
            {
                ConfirmationRequestToken = token, ConfirmationRequestPincode = run.MailedCode(alpha, token), CustomerId = alpha, AccessUserId = alpha,
                TimeToLeave = seconds, ReasonForElevation = "tenant audit", OrgItemIdForPim = itemId,
                PrivilegeIdentities = new PrivilegeIdentities { ShadowGroupsIds = [], PimEntraGroupIds = [_group] },
            });
        }

        await Ask(2 * 60 * 60);
        await Ask(60 * 60);
        var renewed = await organizations.GetPrivilegedAccessManagementUserDataAsync(alpha);
        await organizations.RemoveUserEntraAccessAssignmentAsync(alpha, _group, renewed.Request.Id, alpha, PimAccessItemType.Group);
        await Ask(60 * 60);

        var assignment = Assert.Single(_m.Tenant()[Instances]!.AsArray().OfType<JsonObject>());
        Assert.Equal((_m._ann, _group), ((string?)assignment["principalId"], (string?)assignment["groupId"]));
    }
}
