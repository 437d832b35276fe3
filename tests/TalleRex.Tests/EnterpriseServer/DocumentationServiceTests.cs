using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Documentation;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Documentation.Passwords;
using Xunit;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The documentation's passwords and notes, from the portal server's controller through es* to the services and SQLite.
/// </summary>
public class DocumentationServiceTests
{
    private static readonly DocTag HeadOffice = new() { Id = 5, Name = "Head office", Type = DocTagType.Location };

    private static (int A, int B) Customers(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var a = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var b = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        context.AddRange(a, b);
        context.SaveChanges();
        return (a.UserID, b.UserID);
    }

    private static DocPasswordsController Page(IServiceScope scope, int userId, string name, UserRole role, PeerPermContext context)
    {
        var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
        var (authorized, peerRoles) = SignedIn(proxies, Claims(new UserInfo { UserId = userId, Username = name, Role = role }, context));
        return new DocPasswordsController(proxies, authorized, peerRoles);
    }

    [Fact]
    public async Task Administrator_stores_two_passwords_and_a_note_finds_them_by_tag_and_reads_them_back()
    {
        using var db = new EsDatabase();
        var (alpha, _) = Customers(db);
        using var scope = db.Scope(1);
        var page = Page(scope, 1, "serveradmin", UserRole.Administrator, PeerPermContext.Admin);

        await page.Create(new DocPasswordEditionModel { UserId = alpha, Description = "Router", Password = "r0uter!", Tags = [HeadOffice] }, "Admin console on port 8443");
        await page.Create(new DocPasswordEditionModel { UserId = alpha, Description = "Firewall", Password = "f1rewall!", Tags = [HeadOffice] }, null!);
        await page.Create(new DocPasswordEditionModel { UserId = alpha, Description = "Printer", Password = "pr1nter" }, null!);

        var found = await page.GetPasswords(new DocPasswordTablePagedFilter { UserId = alpha, Tags = [HeadOffice], PageSize = 10 });
        Assert.Equal(new[] { "Firewall", "Router" }, found.Data.Select(p => p.Description));
        var router = found.Data.Last().Id;
        Assert.Equal("r0uter!", await page.GetValue(router, PasswordRequestTypeUi.View));

        // The portal's tag mapper turns the Note tag that Create adds into a Location tag, so the note is linked as the
        // password page's "link notes" does.
        var note = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Notes.Single();
        await page.LinkNotes(alpha, router, [new DocTag { Id = note.ID, Name = note.Note, Type = DocTagType.Note }]);
        var notes = await page.GetNotes(alpha, router, new() { PageSize = 10 });
        Assert.Equal("Admin console on port 8443", Assert.Single(notes.Data).Note);

        var stored = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().DocumentationSecrets.Select(s => s.Value).ToList();
        Assert.DoesNotContain(stored, v => v!.Contains("r0uter"));
        Assert.Contains((await page.GetLogs(router, new() { PageSize = 10 })).Data, l => l.Comment.Contains("read"));
    }

    [Fact]
    public async Task A_passwords_edit_model_holds_the_mask_and_a_save_that_sends_it_back_keeps_the_value()
    {
        using var db = new EsDatabase();
        var (alpha, _) = Customers(db);
        using var scope = db.Scope(1);
        var page = Page(scope, 1, "serveradmin", UserRole.Administrator, PeerPermContext.Admin);
        await page.Create(new DocPasswordEditionModel { UserId = alpha, Description = "Router", Password = "r0uter!" }, null!);
        var id = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Passwords.Single().ID;

        var model = await page.Get(id);
        Assert.Equal("********", model.Password);
        model.Description = "Core router";
        await page.Update(model);
        Assert.Equal("r0uter!", await page.GetValue(id, PasswordRequestTypeUi.View));
    }

    [Fact]
    public async Task A_password_with_no_name_is_refused_with_the_pages_message()
    {
        using var db = new EsDatabase();
        var (alpha, _) = Customers(db);
        var model = new DocPasswordEditionModel { UserId = alpha, Description = " ", Password = "x" };

        var results = new List<ValidationResult>();
        Assert.False(Validator.TryValidateObject(model, new ValidationContext(model), results, true));
        Assert.Equal(nameof(model.Description), Assert.Single(Assert.Single(results).MemberNames));

        using var scope = db.Scope(1);
        var error = await Assert.ThrowsAsync<ArgumentException>(() => Page(scope, 1, "serveradmin", UserRole.Administrator, PeerPermContext.Admin).Create(model, null!));
        Assert.StartsWith("The Description field is required.", error.Message);
        Assert.Empty(scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Passwords);
    }

    [Fact]
    public void A_customer_is_refused_another_customers_passwords()
    {
        using var db = new EsDatabase();
        var (alpha, bravo) = Customers(db);
        int id;
        using (var admin = db.Scope(1))
            id = admin.ServiceProvider.GetRequiredService<IPasswordsController>()
                .AddPassword("Bank", false, alpha, [], LinkedItemType.Password, DateTime.UtcNow, DateTime.UtcNow, 1, 1, "s3cret", false);

        using var scope = db.Scope(bravo, UserRole.User);
        var passwords = scope.ServiceProvider.GetRequiredService<IPasswordsController>();
        Assert.Throws<UnauthorizedAccessException>(() => passwords.GetPasswordValueById(id, PasswordRequestType.View));
        Assert.Throws<UnauthorizedAccessException>(() => passwords.GetPasswordsPaged(alpha, null!, null!, null!, 0, 10, null!, false, false));
        Assert.Equal(0, passwords.GetPasswordsPaged(bravo, null!, null!, null!, 0, 10, null!, false, false).Count);
    }

    [Fact]
    public void A_notify_on_access_password_read_by_another_tells_its_creator_and_a_read_by_the_creator_tells_no_one()
    {
        using var db = new EsDatabase();
        var (alpha, _) = Customers(db);
        using var run = new ScheduledTaskRun(db);
        int id;
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.Users.Single(u => u.UserID == 1).Email = "admin@tallerex.test";
            context.Users.Single(u => u.UserID == alpha).Email = "alpha@tallerex.test";
            context.SaveChanges();
        }
        using (var scope = db.Scope(alpha, UserRole.User))
        {
            var passwords = scope.ServiceProvider.GetRequiredService<IPasswordsController>();
            id = passwords.AddPassword("Bank", false, alpha, [], LinkedItemType.Password, DateTime.UtcNow, DateTime.UtcNow, alpha, alpha, "s3cret", true);
            Assert.Equal("s3cret", passwords.GetPasswordValueById(id, PasswordRequestType.View));
        }
        using (var admin = db.Scope(1))
            Assert.Equal("s3cret", admin.ServiceProvider.GetRequiredService<IPasswordsController>().GetPasswordValueById(id, PasswordRequestType.Copy));

        SpinWait.SpinUntil(() => run.Letters.Length > 0, 5000);
        Thread.Sleep(500);
        // The administrator, the customer's authorizer, read it: only the creator is told.
        var letter = Assert.Single(run.Letters);
        Assert.Equal(("alpha@tallerex.test", "Password accessed"), (letter.To, letter.Subject));
        Assert.Contains("serveradmin read the value (Copy) of the password \"Bank\"", letter.Body);
    }
}
