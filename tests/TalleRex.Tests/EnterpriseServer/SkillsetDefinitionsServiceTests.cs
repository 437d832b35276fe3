using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.SkillsetDefinitions;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using PortalSkillsets = TalleRex.Core.WebPortal.Server.Controllers.Settings.SkillsetDefinitionsController;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>Skillsets, certifications and update requests of the administrator's peers, on a new SQLite database.</summary>
public class SkillsetDefinitionsServiceTests
{
    private static PortalSkillsets Page(IServiceScope scope)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request() };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var authorized = new AuthorizedUserProvider(accessor, proxies);
        return new PortalSkillsets(proxies, authorized, new UserSettingsService(proxies, authorized, scope.ServiceProvider));
    }

    /// <summary>The administrator's peer ann, and customer bravo.</summary>
    internal static (int Ann, int Bravo) Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var ann = new UsersEntity { OwnerID = 1, Username = "ann", FirstName = "Ann", LastName = "Lee", Email = "ann@tallerex.test", RoleID = (int)UserRole.Administrator, StatusID = 1, IsPeer = true };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        context.Users.AddRange(ann, bravo);
        context.SaveChanges();
        return (ann.UserID, bravo.UserID);
    }

    [Fact]
    public async Task A_certification_grants_its_levels_to_a_peer_and_the_matrix_exports()
    {
        using var db = new EsDatabase();
        Seed(db);
        using var scope = db.Scope(1);
        var page = Page(scope);
        var networking = await page.AddSkillsetDefinition(1, new SkillsetDefinitionSettingsUiExt { Name = "Networking", AdvancedDescription = "Designs VLANs" });
        var exchange = await page.AddSkillsetDefinition(1, new SkillsetDefinitionSettingsUiExt { Name = "Exchange" });
        var ccna = await page.AddCertification(1, new CertificationUi
        {
            Name = "CCNA", Code = "200-301",
            SkillsetAssignments = [new CertificationSkillsetAssignmentUi { SkillsetDefinitionId = networking, GrantedSkillLevel = SkillLevelUi.Advanced }],
        });

        await page.UpdateUserSkills(1, "ann", [new UserSkillAssignmentUi { SkillsetDefinitionId = exchange, Level = SkillLevelUi.Beginner }]);
        await page.AssignCertificationToUser(1, "ann", ccna);
        var ann = Assert.Single(await page.GetUserSkills(1));
        Assert.Equal(("ann", "Ann", 1, 1), (ann.Identifier, ann.FirstName, ann.AdvancedCount, ann.BeginnerCount));
        Assert.Equal(SkillSourceTypeUi.Certification, ann.Skills.Single(s => s.SkillsetDefinitionId == networking).Source);
        Assert.Equal(1, await page.GetSkillsetAssignmentCount(1, networking));

        var matrix = await page.ExportSkillsMatrix(1);
        Assert.Equal("PK", System.Text.Encoding.ASCII.GetString(matrix, 0, 2));

        // Taking the certification back drops what it granted; the hand-set level stays.
        await page.RemoveCertificationFromUser(1, "ann", ccna);
        Assert.Equal([exchange], (await page.GetUserSkillsByMemberIdentifier(1, "ann")).Skills.Select(s => s.SkillsetDefinitionId));
    }

    [Fact]
    public async Task An_approved_request_becomes_the_peer_s_skills_and_is_decided_only_once()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        using var scope = db.Scope(1);
        var page = Page(scope);
        var networking = await page.AddSkillsetDefinition(1, new SkillsetDefinitionSettingsUiExt { Name = "Networking" });
        var id = await page.SubmitSkillsetUpdateRequest(1, new SkillsetUpdateRequestSubmitUi
        {
            PeerId = s.Ann, Skills = [new SkillsetUpdateRequestSkillUi { SkillsetDefinitionId = networking, SkillLevel = "Expert" }],
        });
        var pending = Assert.Single(await page.GetSkillsetUpdateRequests(1, "Pending"));
        Assert.Equal(("Ann Lee", "Networking"), (pending.PeerName, pending.Skills.Single().SkillsetName));

        var es = new ProxyProvider(new HttpContextAccessor { HttpContext = Request() }, scope.ServiceProvider).SkillsetDefinitions;
        await es.ApproveSkillsetUpdateRequestAsync(1, id, "ok", s.Ann, "Ann Lee");
        Assert.Equal(SkillLevelUi.Expert, Assert.Single((await page.GetUserSkillsByMemberIdentifier(1, "ann")).Skills).Level);
        Assert.Equal("Approved", (await page.GetSkillsetUpdateRequest(1, id)).Status);
        await Assert.ThrowsAnyAsync<Exception>(() => es.RejectSkillsetUpdateRequestAsync(1, id, "no", s.Ann, "Ann Lee"));
    }

    [Fact]
    public async Task Names_are_required_and_unique_and_another_account_s_skillsets_are_refused()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        using (var scope = db.Scope(1))
        {
            var page = Page(scope);
            await page.AddSkillsetDefinition(1, new SkillsetDefinitionSettingsUiExt { Name = "Networking" });
            await Assert.ThrowsAnyAsync<Exception>(() => page.AddSkillsetDefinition(1, new SkillsetDefinitionSettingsUiExt { Name = "Networking" }));
            await Assert.ThrowsAnyAsync<Exception>(() => page.AddCertification(1, new CertificationUi { Name = " " }));
        }
        using (var scope = db.Scope(s.Bravo, UserRole.User))
        {
            var page = Page(scope);
            await Assert.ThrowsAnyAsync<Exception>(() => page.GetSkillsetDefinitions(1));
            Assert.Empty(await page.GetSkillsetDefinitions(s.Bravo));
        }
    }
}
