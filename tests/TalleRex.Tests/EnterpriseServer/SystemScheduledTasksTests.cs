using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Documentation.Notes;
using TalleRex.EnterpriseServer.Base.Documentation.Passwords;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Documentation.Certificate;
using TalleRex.EnterpriseServer.Code.Documentation.Notes;
using TalleRex.EnterpriseServer.Code.Documentation.Passwords;
using TalleRex.EnterpriseServer.Code.Packages;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The task kinds of "the panel itself" (audit log, reports on spaces and schedules, retention, copies), each saved as
/// the add-schedule page saves it and run as "run now" runs it (<see cref="ScheduledTaskRun"/>), on the administrator's space.
/// </summary>
public class SystemScheduledTasksTests
{
    private const int AdminSpace = 1;

    /// <summary>
    /// Records a (information, item ann), b (warning, no item) and c (error) of ten days ago, d (warning, no item) of
    /// yesterday, in the audit log or its archive: the plain kinds take all three older ones, the advanced kinds only
    /// the old warning of USER/LOGIN without an item name.
    /// </summary>
    [Theory]
    [InlineData("SCHEDULE_TASK_CLEAN_AUDIT_LOG", false, "d")]
    [InlineData("SCHEDULE_TASK_CLEAN_AUDIT_LOG_ADVANCED", true, "a,c,d")]
    [InlineData("SCHEDULE_TASK_CLEAN_AUDIT_LOG_ARCHIVE", false, "d")]
    [InlineData("SCHEDULE_TASK_CLEAN_AUDIT_LOG_ARCHIVE_ADVANCED", true, "a,c,d")]
    public async Task A_cleaning_kind_deletes_the_older_records_that_its_panel_selects(string taskId, bool advanced, string left)
    {
        using var db = Database();
        using var run = new ScheduledTaskRun(db);
        var archive = taskId.Contains("ARCHIVE");
        var seeded = new[] { ("a", 0, "USER", "LOGIN", "ann", 10), ("b", 1, "USER", "LOGIN", "", 10), ("c", 2, "SERVER", "ADD", "srv", 10), ("d", 1, "USER", "LOGIN", "", 1) };
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            foreach (var (name, severity, source, task, item, age) in seeded)
            {
                var at = DateTimeOffset.Now.AddDays(-age);
                if (archive)
                    context.AuditLogArchive.Add(new AuditLogArchiveEntity { RecordID = name, Username = name, UserID = 1, SeverityID = severity, StartDate = at.LocalDateTime, FinishDate = at.LocalDateTime, SourceName = source, TaskName = task, ItemName = item });
                else
                    context.AuditLog.Add(new AuditLogEntity { Username = name, UserId = 1, SeverityId = severity, StartDate = at, FinishDate = at, SourceName = source, TaskName = task, ItemName = item });
            }
            context.SaveChanges();
        }

        var parameters = advanced
            ? new Dictionary<string, string> { ["INCLUDE_INFORMATION"] = "False", ["INCLUDE_WARNING"] = "True", ["INCLUDE_ERROR"] = "False", ["NUMBER_OF_DAYS"] = "5", ["SOURCE_NAME"] = "USER", ["TASK_NAME"] = "LOGIN", ["ITEM_NAME"] = "__BLANK" }
            : new Dictionary<string, string> { ["NUMBER_OF_DAYS"] = "5" };
        await run.Run(AdminSpace, taskId, parameters);

        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var names = archive ? context.AuditLogArchive.Select(a => a.Username).ToList() : context.AuditLog.Select(a => a.Username).ToList();
            Assert.Equal(left, string.Join(",", names.Where(n => seeded.Any(s => s.Item1 == n)).Order()));
        }
        Assert.Contains(advanced ? "1 record(s)" : "3 record(s)", run.Log(taskId));
    }

    [Fact]
    public async Task The_audit_log_moves_to_its_own_database_in_batches_and_is_read_there()
    {
        string moved;
        using (var db = Database())
        {
            using var run = new ScheduledTaskRun(db);
            using (var scope = db.Scope(1))
            {
                var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
                for (var i = 0; i < 5; i++)
                    context.AuditLog.Add(new AuditLogEntity { UserId = 1, Username = "serveradmin", StartDate = DateTimeOffset.Now.AddHours(-i), FinishDate = DateTimeOffset.Now, SourceName = "USER", TaskName = "LOGIN", ItemName = $"login {i}" });
                context.SaveChanges();
                var main = new Microsoft.Data.Sqlite.SqliteConnectionStringBuilder(context.Database.GetConnectionString()).DataSource;
                moved = Path.Combine(Path.GetDirectoryName(main)!, Path.GetFileNameWithoutExtension(main) + "_Log" + Path.GetExtension(main));
            }

            var id = await run.Run(AdminSpace, "SCHEDULE_TASK_MIGRATE_AUDIT_LOG_SEPARATE_DB", new Dictionary<string, string> { ["DB_SUFFIX"] = "_Log", ["BATCH_SIZE"] = "2", ["BATCH_PAUSE_MS"] = "0" });
            Assert.True(File.Exists(moved));
            using (var scope = db.Scope(1))
            {
                var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
                var tables = context.Database.SqlQueryRaw<string>("SELECT name AS Value FROM main.sqlite_master WHERE type = 'table' AND name = 'AuditLog'").ToList();
                Assert.Empty(tables);
                var log = scope.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.Log.IAuditLogController>();
                var records = log.GetAuditLogRecordsPaged(new TalleRex.EnterpriseServer.Base.Log.AuditLogTablePagedFilter { PageSize = 100 }).Records;
                Assert.Equal(5, records.Count(r => r.TaskName == "LOGIN"));
                // The run's own record, written after the cutover, is in the moved log too.
                Assert.Contains(records, r => r.TaskName == "SCHEDULE_TASK_MIGRATE_AUDIT_LOG_SEPARATE_DB");
                Assert.Equal("Completed", scope.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.System.ISystemController>().GetAuditLogMigrationState().State);
                Assert.Contains(context.ScheduleParameters, p => p.ScheduleID == id && p.ParameterID == "_COMPLETED" && p.ParameterValue == "True");
            }
            Assert.Contains("2 record(s) copied", run.Log("SCHEDULE_TASK_MIGRATE_AUDIT_LOG_SEPARATE_DB"));
        }
        File.Delete(moved);
    }

    /// <summary>A new database, which holds the administrator's space, where the kinds that act on the whole panel are scheduled.</summary>
    private static EsDatabase Database() => new();

    /// <summary>Customers alpha and bravo of the administrator, with their e-mail addresses.</summary>
    private static (int Alpha, int Bravo) SeedCustomers(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", Email = "alpha@customers.test", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", Email = "bravo@customers.test", RoleID = (int)UserRole.User, StatusID = 1 };
        context.AddRange(alpha, bravo);
        context.SaveChanges();
        return (alpha.UserID, bravo.UserID);
    }

    [Fact]
    public async Task The_scheduled_tasks_report_lists_the_recent_runs_of_the_chosen_severities()
    {
        using var db = Database();
        using var run = new ScheduledTaskRun(db);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            foreach (var (schedule, severity, age) in new[] { ("Nightly backup", 2, 1), ("Cleanup", 0, 1), ("Old failure", 2, 20), ("Mail check", 2, 2) })
                context.AuditLog.Add(new AuditLogEntity { UserId = 1, Username = "serveradmin", SeverityId = severity, StartDate = DateTimeOffset.Now.AddDays(-age), FinishDate = DateTimeOffset.Now.AddDays(-age), SourceName = "SCHEDULER", TaskName = "SCHEDULE_TASK_BACKUP", ItemName = schedule });
            context.SaveChanges();
        }

        await run.Run(AdminSpace, "SCHEDULE_TASK_SCHEDULED_TASKS_REPORT", new Dictionary<string, string>
        {
            ["EMAIL_ADDRESS_TO_NOTIFY"] = "ops@panel.test", ["INCLUDE_ERRORS"] = "True", ["INCLUDE_WARNINGS"] = "False", ["INCLUDE_INFOS"] = "False", ["ORGANIZATION_ID"] = "", ["DAYS_BEFORE"] = "7",
        });
        var letter = Assert.Single(run.Letters);
        Assert.Equal("ops@panel.test", letter.To);
        Assert.Contains("Nightly backup", letter.Body);
        Assert.Contains("Mail check", letter.Body);
        Assert.DoesNotContain("Cleanup", letter.Body);
        Assert.DoesNotContain("Old failure", letter.Body);

        // An organization that doesn't exist gives a warning and no letter.
        await run.Run(AdminSpace, "SCHEDULE_TASK_SCHEDULED_TASKS_REPORT", new Dictionary<string, string> { ["EMAIL_ADDRESS_TO_NOTIFY"] = "ops@panel.test", ["ORGANIZATION_ID"] = "nowhere", ["DAYS_BEFORE"] = "7" });
        Assert.Single(run.Letters);
        Assert.Contains("The organization nowhere does not exist", run.Log("SCHEDULE_TASK_SCHEDULED_TASKS_REPORT"));
    }

    [Fact]
    public async Task The_customers_quotas_report_lists_each_customers_space_with_its_quotas()
    {
        using var db = Database();
        using var run = new ScheduledTaskRun(db);
        var (alpha, bravo) = SeedCustomers(db);
        using (var scope = db.Scope(1))
        {
            var packages = scope.ServiceProvider.GetRequiredService<IPackageController>();
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var quota = context.Quotas.Single(q => q.QuotaName == "AccountManagement.Customers");
            var planId = packages.AddHostingPlan(new HostingPlanInfo
            {
                PlanName = "Gold", UserId = 1, PackageId = 0, Available = true,
                Groups = [new HostingPlanGroupInfo { GroupId = quota.GroupID, Enabled = true }], Quotas = [new HostingPlanQuotaInfo { QuotaId = quota.QuotaID, QuotaValue = 5 }],
            });
            // The administrator's space allots the quota without limit.
            context.Packages.Single(p => p.PackageID == AdminSpace).OverrideQuotas = true;
            context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = AdminSpace, QuotaID = quota.QuotaID, QuotaValue = -1 });
            foreach (var (customer, name) in new[] { (alpha, "Alpha space"), (bravo, "Bravo space") })
            {
                var space = packages.AddPackage(customer, planId, name, "", 1, DateTime.Now).Result;
                Assert.True(space > 0, $"AddPackage answered {space}");
                // Below the administrator's space, as the spaces made from its plans are.
                context.Packages.Single(p => p.PackageID == space).ParentPackageID = AdminSpace;
            }
            context.SaveChanges();
        }

        await run.Run(AdminSpace, "SCHEDULE_TASK_CUSTOMERS_QUOTAS_REPORT", new Dictionary<string, string> { ["EMAIL_ADDRESSES_TO_NOTIFY"] = "reports@panel.test", ["REMOVE_SCHEDULE_AFTER_EXECUTION"] = "False" });
        var letter = Assert.Single(run.Letters);
        Assert.Equal("reports@panel.test", letter.To);
        Assert.Contains("<td>alpha</td><td>Alpha space</td><td>AccountManagement.Customers</td><td>5</td>", letter.Body);
        Assert.Contains("<td>bravo</td><td>Bravo space</td>", letter.Body);
        Assert.Contains(run.Smtp.ReceivedEmail.Single().MessageParts, p => p.HeaderData.Contains("CustomersQuotasReport.xlsx"));
    }

    [Fact]
    public async Task The_hosted_solution_report_gives_the_spaces_organizations_and_warns_of_an_exchange_server_that_does_not_answer()
    {
        using var db = Database();
        using var run = new ScheduledTaskRun(db);
        var org = UserRolesServiceTests.SeedOrganization(db);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.Users.Single(u => u.UserID == org.CustomerId).Email = "alpha@customers.test";
            context.SaveChanges();
        }

        await run.Run(org.PackageId, "SCHEDULE_TASK_HOSTED_SOLUTION_REPORT", new Dictionary<string, string>
        {
            ["EMAIL"] = "alpha@customers.test", ["EXCHANGE_REPORT"] = "True", ["SHAREPOINT_REPORT"] = "True", ["ORGANIZATION_REPORT"] = "True",
        }, org.CustomerId, UserRole.User);
        var letter = Assert.Single(run.Letters);
        Assert.Contains("<td>acme</td><td>Acme</td><td>2 / ", letter.Body);
        Assert.Contains("SharePoint sites", letter.Body);
        Assert.Contains("The mailboxes of acme were not read", run.Log("SCHEDULE_TASK_HOSTED_SOLUTION_REPORT"));
    }

    [Fact]
    public async Task The_add_ons_check_tells_each_new_change_once()
    {
        using var db = Database();
        using var run = new ScheduledTaskRun(db);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            foreach (var (addon, action) in new[] { ("Extra mailboxes", 1), ("Backup plan", 3) })
                context.PackageAddonsHistory.Add(new PackageAddonsHistoryEntity { PackageID = AdminSpace, AddonName = addon, Quantity = 2, ActionId = action, ModifiedByFullName = "Server Admin", ModifiedDate = DateTime.UtcNow, PurchaseDate = DateTime.UtcNow, Comments = "", Ticket = "" });
            context.SaveChanges();
        }

        var parameters = new Dictionary<string, string> { ["EMAIL_ADDRESS_TO_NOTIFY"] = "billing@panel.test" };
        await run.Run(AdminSpace, "SCHEDULE_TASK_CHECK_SPACE_ADDONS_CHANGES_AND_NOTIFY_TASK", parameters);
        var letter = Assert.Single(run.Letters);
        Assert.Contains("<td>Extra mailboxes</td><td>2</td><td>Added</td>", letter.Body);
        Assert.Contains("<td>Backup plan</td><td>2</td><td>Deleted</td>", letter.Body);
        await run.Run(AdminSpace, "SCHEDULE_TASK_CHECK_SPACE_ADDONS_CHANGES_AND_NOTIFY_TASK", parameters);
        Assert.Single(run.Letters);
    }

    [Fact]
    public async Task The_guarded_action_retention_deletes_the_runs_past_their_days_in_batches()
    {
        using var db = Database();
        using var run = new ScheduledTaskRun(db);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            foreach (var (target, status, age) in new[] { ("failed-old", 2, 10), ("failed-new", 2, 1), ("done-old", 1, 40), ("done-older", 1, 50), ("done-new", 1, 10) })
                context.GuardedActionExecution.Add(new GuardedActionExecutionEntity { ItemId = 1, Action = "DisableUser", Target = target, TargetHash = target, Status = (byte)status, Channel = "EnterpriseServer", CallerName = "", CallerClientId = "", BeforeState = "", Result = "", CreatedDateUtc = DateTime.UtcNow.AddDays(-age) });
            context.SaveChanges();
        }

        await run.Run(AdminSpace, "SCHEDULE_TASK_GUARDED_ACTION_RETENTION", new Dictionary<string, string> { ["FAILED_RETENTION_DAYS"] = "5", ["SUCCEEDED_RETENTION_DAYS"] = "30", ["BATCH_SIZE"] = "1" });
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            Assert.Equal(["done-new", "failed-new"], context.GuardedActionExecution.Select(r => r.Target).ToList().Order());
        }
        Assert.Contains("2 succeeded run(s) older than 30 day(s) deleted", run.Log("SCHEDULE_TASK_GUARDED_ACTION_RETENTION"));
    }

    [Fact]
    public async Task The_expired_access_is_removed_after_the_delay()
    {
        using var db = Database();
        using var run = new ScheduledTaskRun(db);
        var (alpha, bravo) = SeedCustomers(db);
        using (var scope = db.Scope(1))
        {
            var passwordId = scope.ServiceProvider.GetRequiredService<IPasswordsController>().AddPassword("Router", true, alpha, [], LinkedItemType.Password, DateTime.UtcNow, DateTime.UtcNow, 1, 1, "s3cret", false);
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            foreach (var (comment, expired) in new[] { ("long ago", -10), ("yesterday", -1), ("still open", 5) })
                context.AccessItems.Add(new AccessItemsEntity { LinkedItemType = (int)LinkedItemType.Password, LinkedItemId = passwordId, AccessUserId = bravo, AccessStatus = 1, Comment = comment, CreatedDate = DateTime.UtcNow.AddDays(-20), ExpirationDate = DateTime.UtcNow.AddDays(expired) });
            context.SaveChanges();
        }

        await run.Run(AdminSpace, "SCHEDULE_TASK_DOCUMENTATION_REMOVE_EXPIRED_ACCESS", new Dictionary<string, string> { ["DELETION_DELAY_DAYS"] = "3" });
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            Assert.Equal(["still open", "yesterday"], context.AccessItems.Select(a => a.Comment).ToList().Order());
        }
    }

    [Fact]
    public async Task Passwords_and_notes_move_from_one_customer_to_the_other()
    {
        using var db = Database();
        using var run = new ScheduledTaskRun(db);
        var (alpha, bravo) = SeedCustomers(db);
        using (var scope = db.Scope(1))
        {
            var passwords = scope.ServiceProvider.GetRequiredService<IPasswordsController>();
            passwords.AddPassword("Router", false, alpha, [], LinkedItemType.Password, DateTime.UtcNow, DateTime.UtcNow, 1, 1, "r0uter", false);
            passwords.AddPassword("Firewall", false, alpha, [], LinkedItemType.Password, DateTime.UtcNow, DateTime.UtcNow, 1, 1, "f1rewall", false);
            await scope.ServiceProvider.GetRequiredService<INotesController>().AddNote(new AddNoteRequest { Note = "Door code is with reception", UserId = alpha, Tags = [], AccessItems = [], CreatedDate = DateTime.UtcNow, UpdatedDate = DateTime.UtcNow });
        }

        // The same customer on both sides is refused.
        await run.Run(AdminSpace, "SCHEDULE_TASK_COPY_DATA_BETWEEN_CUSTOMERS", new Dictionary<string, string> { ["SOURCE_CUSTOMER_ID"] = $"{alpha}", ["DESTINATION_CUSTOMER_ID"] = $"{alpha}", ["COPY_PASSWORDS"] = "True" });
        Assert.Contains("Two different customers are needed", run.Log("SCHEDULE_TASK_COPY_DATA_BETWEEN_CUSTOMERS"));

        await run.Run(AdminSpace, "SCHEDULE_TASK_COPY_DATA_BETWEEN_CUSTOMERS", new Dictionary<string, string>
        {
            ["SOURCE_CUSTOMER_ID"] = $"{alpha}", ["DESTINATION_CUSTOMER_ID"] = $"{bravo}", ["COPY_PASSWORDS"] = "True", ["COPY_NOTES"] = "True", ["REMOVE_FROM_SOURCE"] = "True",
        });
        using (var scope = db.Scope(1))
        {
            var passwords = scope.ServiceProvider.GetRequiredService<IPasswordsController>();
            var notes = scope.ServiceProvider.GetRequiredService<INotesController>();
            Assert.Empty(passwords.GetPasswordsPaged(alpha, "", "", "", 0, 0, null!, false, false).Items);
            Assert.Empty(notes.GetNotesPaged(alpha, "", "", "", 0, 0, null!, false).Items);
            var moved = passwords.GetPasswordsPaged(bravo, "", "", "", 0, 0, null!, false, false).Items.OrderBy(p => p.Description).ToList();
            Assert.Equal(["Firewall", "Router"], moved.Select(p => p.Description));
            Assert.Equal("r0uter", passwords.GetPasswordValueById(moved[1].Id, PasswordRequestType.View));
            Assert.Equal("Door code is with reception", Assert.Single(notes.GetNotesPaged(bravo, "", "", "", 0, 0, null!, false).Items).NoteText);
        }
    }

    [Fact]
    public async Task Certificates_that_expire_within_the_days_are_told_to_their_customer()
    {
        using var db = Database();
        using var run = new ScheduledTaskRun(db);
        var (alpha, _) = SeedCustomers(db);
        using (var scope = db.Scope(1))
        {
            var certificates = scope.ServiceProvider.GetRequiredService<ICertificatesController>();
            foreach (var (name, days) in new[] { ("shop.alpha.test", 10), ("mail.alpha.test", 100) })
            {
                using var key = RSA.Create(2048);
                using var cert = new CertificateRequest($"CN={name}", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1).CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddDays(days));
                certificates.AddCertificate(name, false, alpha, [], LinkedItemType.Certificate, DateTime.UtcNow, DateTime.UtcNow, 1, 1, cert.Export(X509ContentType.Cert), "");
            }
        }

        await run.Run(AdminSpace, "SCHEDULE_TASK_EXPIRING_CERTIFICATES_NOTIFICATION", new Dictionary<string, string> { ["DAYS_BEFORE"] = "30" });
        var letter = Assert.Single(run.Letters);
        Assert.Equal("alpha@customers.test", letter.To);
        Assert.Contains("shop.alpha.test", letter.Body);
        Assert.DoesNotContain("mail.alpha.test", letter.Body);
    }
}
