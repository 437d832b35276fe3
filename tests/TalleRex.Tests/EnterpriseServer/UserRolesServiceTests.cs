using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.HostedSolution.Managers;
using TalleRex.EnterpriseServer.Code.HostedSolution.UserRoles;
using TalleRex.Providers.Base.HostedSolution;
using static TalleRex.Tests.WebPortalServer.ServerFakes;
using RolesPage = TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.UserRoles.UserRolesController;
using TemplatesPage = TalleRex.Core.WebPortal.Server.Controllers.Settings.UserRoleTemplatesController;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// User roles of an organization and role templates of its owner, from the roles pages through the es* clients to the
/// roles service on SQLite. The organization and its users are seeded as rows (the organization service is not needed
/// for role records; group membership, which is, is not run here).
/// </summary>
public class UserRolesServiceTests
{
    internal sealed record Org(int CustomerId, int OtherCustomerId, int PackageId, int ItemId, int Ann, int Ben);

    /// <summary>Customers alpha (with space "Alpha" holding organization "acme" and its users ann and ben) and bravo.</summary>
    internal static Org SeedOrganization(EsDatabase db, Action<EnterpriseServerContext, PackagesEntity>? space = null)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        context.AddRange(alpha, bravo);
        context.SaveChanges();
        var package = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1 };
        context.Packages.Add(package);
        context.SaveChanges();
        var item = new ServiceItemsEntity { PackageID = package.PackageID, ItemName = "Acme", CreatedDate = DateTime.UtcNow };
        context.ServiceItems.Add(item);
        context.SaveChanges();
        context.ExchangeOrganizations.Add(new ExchangeOrganizationsEntity { ItemID = item.ItemID, OrganizationID = "acme" });
        ExchangeAccountsEntity User(string name) => new()
        {
            ItemID = item.ItemID, AccountType = (int)ExchangeAccountType.User, AccountName = name, DisplayName = name.ToUpperInvariant(),
            PrimaryEmailAddress = $"{name}@acme.test", UserPrincipalName = $"{name}@acme.test", CreatedDate = DateTime.UtcNow,
        };
        var (ann, ben) = (User("ann"), User("ben"));
        context.ExchangeAccounts.AddRange(ann, ben);
        context.SaveChanges();
        space?.Invoke(context, package);
        return new Org(alpha.UserID, bravo.UserID, package.PackageID, item.ItemID, ann.AccountID, ben.AccountID);
    }

    private static (ProxyProvider Proxies, RolesPage Roles, TemplatesPage Templates) Pages(IServiceScope scope, int userId, string name, bool admin = false)
    {
        var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
        var (authorized, peerRoles) = SignedIn(proxies, Claims(new UserInfo { UserId = userId, Username = name, Role = admin ? UserRole.Administrator : UserRole.User },
            admin ? PeerPermContext.Admin : PeerPermContext.Customer));
        return (proxies, new RolesPage(proxies, authorized, null!, null!, peerRoles), new TemplatesPage(proxies, authorized, peerRoles));
    }

    [Fact]
    public async Task A_customer_defines_a_role_a_new_user_matches_it_and_both_users_are_recorded_with_history()
    {
        using var db = new EsDatabase();
        var org = SeedOrganization(db);
        using var scope = db.Scope(1);
        var (proxies, roles, _) = Pages(scope, 1, "serveradmin", admin: true);

        var roleId = await roles.AddOrUpdateUserRole(org.ItemId, org.PackageId, new UserRoleDefinitionUi
        {
            Name = "Engineers", IsVip = true, SecurityGroups = ["eng"],
            Conditions = [new() { Type = TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConditionType.JobTitle, Value = "Engineer" }],
        });
        var listed = Assert.Single(await roles.GetUserRoles(org.ItemId, org.PackageId));
        Assert.Equal(("Engineers", true, "eng"), (listed.Name, listed.IsVip, string.Join(",", listed.SecurityGroups)));

        // The create-user page matches the job title, then records the roles it gave.
        Assert.Equal(new[] { roleId }, await roles.GetMatchingUserRoleIds(org.ItemId, "engineer", "", 0));
        await proxies.Organizations.AssignUserRolesOnCreateAsync(org.ItemId, org.Ann, [roleId], "create page");
        await roles.AssignUserRoleRecordOnly(org.ItemId, [org.Ben, org.Ann], roleId);

        var users = await roles.GetUserRoleAssignedUsers(org.ItemId, roleId);
        Assert.Equal(new[] { "ANN", "BEN" }, users.Select(u => u.DisplayName));
        Assert.Equal(2, (await roles.GetUserRoles(org.ItemId, org.PackageId)).Single().AssignedUsersCount);
        var history = await roles.GetUserRoleAssignmentHistory(org.ItemId, null, roleId, 10);
        Assert.Equal(2, history.Length);
    }

    [Fact]
    public async Task A_template_is_pushed_to_the_organization_once_and_a_locally_changed_copy_is_left_alone()
    {
        using var db = new EsDatabase();
        var org = SeedOrganization(db);
        using var scope = db.Scope(1);
        var (proxies, _, templates) = Pages(scope, 1, "serveradmin", admin: true);

        var templateId = await templates.AddOrUpdateTemplate(1, new UserRoleDefinitionUi { Name = "Sales", SecurityGroups = ["sales"] });
        var first = await proxies.Organizations.ApplyUserRoleTemplateAsync(1, templateId, [], [org.ItemId], false, false);
        Assert.Equal(UserRoleTemplateApplyOutcome.Created, first.Organizations.Single().Outcome);
        Assert.Equal(UserRoleTemplateApplyOutcome.Unchanged,
            (await proxies.Organizations.ApplyUserRoleTemplateAsync(1, templateId, [], [org.ItemId], false, false)).Organizations.Single().Outcome);

        var copy = await proxies.Organizations.GetUserRoleAsync(org.ItemId, first.Organizations.Single().UserRoleId!.Value);
        copy.SecurityGroups = ["sales", "crm"];
        await proxies.Organizations.AddOrUpdateUserRoleAsync(org.ItemId, copy, null);
        var again = (await proxies.Organizations.ApplyUserRoleTemplateAsync(1, templateId, [], [org.ItemId], true, false)).Organizations.Single();
        Assert.Equal((UserRoleTemplateApplyOutcome.SkippedLocalChanges, true), (again.Outcome, again.HasLocalChanges));
        var comparison = await proxies.Organizations.GetUserRoleTemplateComparisonAsync(org.ItemId, copy.Id);
        Assert.Equal(UserRoleComparisonStatus.OnlyInOrganization, comparison.Rows.Single(r => r.Label.EndsWith("crm")).Status);
    }

    [Fact]
    public async Task The_templates_page_previews_a_push_then_pushes_and_a_locally_changed_copy_is_previewed_as_an_update()
    {
        using var db = new EsDatabase();
        var org = SeedOrganization(db);
        using var scope = db.Scope(1);
        var (proxies, _, templates) = Pages(scope, 1, "serveradmin", admin: true);
        var templateId = await templates.AddOrUpdateTemplate(1, new UserRoleDefinitionUi { Name = "Sales", SecurityGroups = ["sales"] });

        var preview = await templates.StartTemplatePush(1, templateId, [], [org.ItemId], preview: true);
        Assert.Equal(UserRoleTemplateApplyOutcomeUi.WouldCreate, Assert.Single(preview.Result.Organizations).Outcome);
        var push = await templates.StartTemplatePush(1, templateId, [], [org.ItemId]);
        var status = await templates.GetTemplatePushStatus(1, push.PushId) ?? push;
        Assert.Equal((UserRoleTemplatePushStateUi.Completed, UserRoleTemplateApplyOutcomeUi.Created), (status.State, status.Result.Organizations.Single().Outcome));

        // The page shows a locally changed copy's update as a conflict unless the push overwrites it.
        var copy = await proxies.Organizations.GetUserRoleAsync(org.ItemId, status.Result.Organizations.Single().UserRoleId!.Value);
        copy.SecurityGroups = ["sales", "crm"];
        await proxies.Organizations.AddOrUpdateUserRoleAsync(org.ItemId, copy, null);
        var row = Assert.Single((await templates.StartTemplatePush(1, templateId, [], [org.ItemId], preview: true)).Result.Organizations);
        Assert.Equal((UserRoleTemplateApplyOutcomeUi.WouldUpdate, true), (row.Outcome, row.HasLocalChanges));
        Assert.Equal(UserRoleTemplateApplyOutcomeUi.Updated,
            Assert.Single((await templates.StartTemplatePush(1, templateId, [], [org.ItemId], overwriteLocalChanges: true)).Result.Organizations).Outcome);
    }

    [Fact]
    public void Roles_match_on_every_condition_they_set_merge_with_conflicts_and_refuse_duplicates_and_strangers()
    {
        using var db = new EsDatabase();
        var org = SeedOrganization(db);
        using (var scope = db.Scope(org.CustomerId, UserRole.User))
        {
            var service = scope.ServiceProvider.GetRequiredService<IUserRolesController>();
            var both = service.AddOrUpdateUserRole(org.ItemId, new UserRoleDefinition { Name = "Eng IT", JobTitle = "Engineer;Architect", Department = "IT", MailboxType = 1, SecurityGroups = ["eng"] });
            var manual = service.AddOrUpdateUserRole(org.ItemId, new UserRoleDefinition { Name = "Manual", MailboxType = 2, SecurityGroups = ["all"] });

            Assert.Equal(new[] { both }, service.GetMatchingUserRoleIds(org.ItemId, "architect", "it", 0));
            Assert.Empty(service.GetMatchingUserRoleIds(org.ItemId, "Architect", "Sales", 0));
            Assert.True(service.GetUserRoleReferences(org.ItemId).Single(r => r.Id == manual).IsManualOnly);

            var merged = service.MergeUserRoles(org.ItemId, [both, manual]);
            Assert.Equal(new[] { "eng", "all" }, merged.Merged.SecurityGroups);
            Assert.Equal("MailboxType", merged.Conflicts.Single().Field);
            Assert.Throws<InvalidOperationException>(() => service.AddOrUpdateUserRole(org.ItemId, new UserRoleDefinition { Name = "Manual" }));
        }

        using var stranger = db.Scope(org.OtherCustomerId, UserRole.User);
        var other = stranger.ServiceProvider.GetRequiredService<IUserRolesController>();
        Assert.Throws<UnauthorizedAccessException>(() => other.GetUserRoles(org.ItemId));
        Assert.Throws<UnauthorizedAccessException>(() => other.AddOrUpdateUserRole(org.ItemId, new UserRoleDefinition { Name = "Evil" }));
        Assert.Throws<UnauthorizedAccessException>(() => other.GetUserRoleTemplates(org.CustomerId));
    }

    /// <summary>The authenticator app's code (RFC 6238, SHA-1, 6 digits) of a base32 secret at a 30-second step.</summary>
    private static string Totp(string secret, long step)
    {
        var bits = string.Concat(secret.TrimEnd('=').Select(c => Convert.ToString("ABCDEFGHIJKLMNOPQRSTUVWXYZ234567".IndexOf(c), 2).PadLeft(5, '0')));
        var key = Enumerable.Range(0, bits.Length / 8).Select(i => Convert.ToByte(bits.Substring(i * 8, 8), 2)).ToArray();
        var counter = BitConverter.GetBytes(step);
        if (BitConverter.IsLittleEndian) Array.Reverse(counter);
        var hash = new System.Security.Cryptography.HMACSHA1(key).ComputeHash(counter);
        var offset = hash[^1] & 0xF;
        var value = ((hash[offset] & 0x7F) << 24) | (hash[offset + 1] << 16) | (hash[offset + 2] << 8) | hash[offset + 3];
        return (value % 1_000_000).ToString("D6");
    }

    [Fact]
    public void An_organization_user_pairs_an_authenticator_only_with_a_right_code()
    {
        using var db = new EsDatabase();
        var org = SeedOrganization(db);
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var otp = scope.ServiceProvider.GetRequiredService<IOrgUsersAuthOtpService>();

        var setup = otp.GetAuthOtpSetup(org.ItemId, org.Ann);
        Assert.False(otp.SetAuthOtpSetup(org.ItemId, org.Ann, setup.Secret, "000000x"));
        var code = Totp(setup.Secret, DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 30);
        Assert.True(otp.SetAuthOtpSetup(org.ItemId, org.Ann, setup.Secret, code));
        Assert.True(otp.HasAuthOtp(org.ItemId, org.Ann));
        otp.ResetAuthOtpSetup(org.ItemId, org.Ann);
        Assert.False(otp.HasAuthOtp(org.ItemId, org.Ann));

        using var stranger = db.Scope(org.OtherCustomerId, UserRole.User);
        Assert.Throws<UnauthorizedAccessException>(() => stranger.ServiceProvider.GetRequiredService<IOrgUsersAuthOtpService>().HasAuthOtp(org.ItemId, org.Ann));
    }

    [Fact]
    public async Task The_locations_report_is_a_workbook_with_a_row_for_each_location_and_its_users()
    {
        using var db = new EsDatabase();
        var org = SeedOrganization(db);
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var location = new OrganizationLocationsEntity { ItemID = org.ItemId, LocationName = "Head <Office>", LocationId = "HQ", LocationCode = "01", WebsiteUrl = "" };
            context.OrganizationLocations.Add(location);
            context.SaveChanges();
            context.ExchangeAccounts.Single(a => a.AccountID == org.Ann).OrganizationLocationId = location.ID;
            context.SaveChanges();
        }
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var bytes = await scope.ServiceProvider.GetRequiredService<ILocationsReportService>().GetLocationsReportExcelData(org.ItemId);
        using var zip = new System.IO.Compression.ZipArchive(new MemoryStream(bytes));
        using var reader = new StreamReader(zip.GetEntry("xl/worksheets/sheet1.xml")!.Open());
        var sheet = System.Xml.Linq.XDocument.Parse(reader.ReadToEnd());
        var rows = sheet.Descendants().Where(e => e.Name.LocalName == "row").Select(r => r.Elements().Select(c => c.Value).ToArray()).ToArray();
        Assert.Equal(new[] { "Head <Office>", "HQ", "01", "", "1" }, rows[1]);

        using var stranger = db.Scope(org.OtherCustomerId, UserRole.User);
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => stranger.ServiceProvider.GetRequiredService<ILocationsReportService>().GetLocationsReportExcelData(org.ItemId));
    }
}
