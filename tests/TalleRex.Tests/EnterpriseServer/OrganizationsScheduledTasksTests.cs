using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.HostedSolution.UserRoles;
using TalleRex.EnterpriseServer.Code.RemoteDesktopServices;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.HostedSolution;
using TalleRex.Tests.CoreServer;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The task kinds of the organizations' directory users, groups, passwords and RDS, each saved and run as the
/// schedules pages do: alpha's organization "acme" on the organization provider over the ActiveDirectory stand-in
/// module (Core.Server on loopback), whose directory holds the panel's ann (an old password, no manager) and ben
/// (disabled, password never expires, managed by ann), and dora, who is in the directory only.
/// </summary>
[Collection("PowerShell module path")]
public class OrganizationsScheduledTasksTests : IAsyncLifetime
{
    private const string Password = "org-tasks-s3cret";
    private readonly string _directory = Path.Combine(Path.GetTempPath(), "ad-" + Guid.NewGuid() + ".json");
    private readonly string? _modulePath = Environment.GetEnvironmentVariable("PSModulePath");
    private readonly EsDatabase _db = new();
    private WebApplication _core = null!;
    private UserRolesServiceTests.Org _org = null!;
    private ScheduledTaskRun _run = null!;

    public async Task InitializeAsync()
    {
        var root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs", "ActiveDirectory.PowerShell")))
            root = Path.GetDirectoryName(root)!;
        Environment.SetEnvironmentVariable("PSModulePath", Path.Combine(root, "stubs", "ActiveDirectory.PowerShell"));
        Environment.SetEnvironmentVariable("AD_STUB_DATA", _directory);
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        await _core.StartAsync();
        var url = _core.Urls.First() + "/";
        _org = UserRolesServiceTests.SeedOrganization(_db, (context, space) =>
        {
            var server = new ServersEntity { ServerName = "dc01", ServerUrl = url, Password = Password };
            var provider = new ProvidersEntity
            {
                GroupID = context.ResourceGroups.Single(g => g.GroupName == ResourceGroups.HostedOrganizations).GroupID, ProviderName = "Organizations",
                DisplayName = "Hosted Organizations", ProviderType = typeof(OrganizationProvider).AssemblyQualifiedName,
            };
            context.AddRange(server, provider);
            context.SaveChanges();
            var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "Organizations" };
            context.Services.Add(service);
            context.SaveChanges();
            context.PackageServices.Add(new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID });
            context.PackageResources.Add(new PackageResourcesEntity { PackageID = space.PackageID, GroupID = provider.GroupID });
            context.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "RootOu", PropertyValue = "OU=Hosting,DC=acme,DC=test" });
            context.ServiceItems.Single(i => i.PackageID == space.PackageID).ServiceID = service.ServiceID;
            space.OverrideQuotas = true;
            foreach (var quota in new[] { "HostedSolution.Users", "HostedSolution.SecurityGroups" })
                context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == quota).QuotaID, QuotaValue = 10 });
            foreach (var account in context.ExchangeAccounts.Where(a => a.ItemID != 0))
                account.SamAccountName = account.AccountName;
            context.SaveChanges();

            var directory = ServiceProxyFactory.GetServiceProxy<OrganizationsProxy>(context, service.ServiceID);
            directory.CreateOrganization("acme");
            foreach (var name in new[] { "ann", "ben", "dora" })
                Assert.Equal(0, directory.CreateUser("acme", name, name.ToUpperInvariant(), $"{name}@acme.test", "Pa55word!", true));
            directory.DisableUser("ben", "acme");
            directory.SetUserPasswordNeverExpires("acme", "ben", true);
            directory.SetUsersManager("acme", ["ben"], "ann");
        });
        // ann set her password 100 days ago (the domain's maximum age is 42 days); dora signed in today.
        var store = JsonNode.Parse(File.ReadAllText(_directory))!;
        store["Objects"]!["cn=ann,ou=acme,ou=hosting,dc=acme,dc=test"]!["PasswordLastSet"] = DateTime.UtcNow.AddDays(-100).ToString("o");
        store["Objects"]!["cn=dora,ou=acme,ou=hosting,dc=acme,dc=test"]!["LastLogonDate"] = DateTime.UtcNow.ToString("o");
        File.WriteAllText(_directory, store.ToJsonString());
        _run = new ScheduledTaskRun(_db);
    }

    public async Task DisposeAsync()
    {
        _run.Dispose();
        _db.Dispose();
        await _core.DisposeAsync();
        Environment.SetEnvironmentVariable("PSModulePath", _modulePath);
        Environment.SetEnvironmentVariable("AD_STUB_DATA", null);
        File.Delete(_directory);
    }

    private Task Run(string taskId, Dictionary<string, string> parameters) => _run.Run(_org.PackageId, taskId, parameters, _org.CustomerId, UserRole.User);

    private (string To, string Subject, string Body) Letter() => Assert.Single(_run.Letters);

    [Fact]
    public async Task Import_from_AD_takes_the_directory_only_user_into_the_organization_and_an_unknown_organization_stops()
    {
        await Run(ImportFromAdTask.TaskId, new() { ["ORGANIZATION_ID"] = "acme", ["LOCATION_ID"] = "0" });
        using (var scope = _db.Scope())
            Assert.Contains("dora", scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ExchangeAccounts.Where(a => a.ItemID == _org.ItemId).Select(a => a.AccountName).ToList());
        await Run(ImportFromAdTask.TaskId, new() { ["ORGANIZATION_ID"] = "globex", ["LOCATION_ID"] = "0" });
        Assert.Contains("The space has no organization 'globex'", _run.Log(ImportFromAdTask.TaskId));
    }

    [Fact]
    public async Task The_organization_users_report_sends_the_users_list()
    {
        await Run(OrganizationUsersReportTask.TaskId, new() { ["EMAIL"] = "boss@acme.test", ["ORGANIZATION_ID"] = "acme", ["REMOVE_SCHEDULE_AFTER_EXECUTION"] = "False" });
        var letter = Letter();
        Assert.Equal("boss@acme.test", letter.To);
        Assert.Contains("ANN | ann@acme.test", letter.Body);
        Assert.Contains("BEN | ben@acme.test", letter.Body);
    }

    [Fact]
    public async Task The_orphaned_AD_users_report_names_the_user_that_only_the_directory_holds()
    {
        await _run.Run(_org.PackageId, OrphanedAdUsersReportTask.TaskId, new Dictionary<string, string> { ["ORG_ITEM_ID"] = "0", ["EMAIL_ADDRESS_TO_NOTIFY"] = "admin@panel.test" });
        var body = Letter().Body;
        Assert.Contains("dora", body);
        Assert.DoesNotContain("| ann |", body);
    }

    [Fact]
    public async Task The_max_password_age_report_lists_organizations_whose_settings_meet_the_conditions()
    {
        await Run(MaxPasswordAgeReportTask.TaskId, new() { ["EMAIL_ADDRESSES_TO_NOTIFY"] = "sec@acme.test", ["MINIMUM_LENGTH_IS_MORE"] = "<", ["MINIMUM_LENGTH"] = "10", ["ENABLE_LOCKOUT_SETTINGS"] = "True" });
        var body = Letter().Body;
        Assert.Contains("Acme | acme | MINIMUM_LENGTH", body);
        Assert.Contains("no account lockout", body);
    }

    [Fact]
    public async Task The_password_changes_pending_report_names_the_user_with_the_old_password()
    {
        await Run(PasswordChangesPendingReportTask.TaskId, new() { ["EMAIL"] = "sec@acme.test" });
        var body = Letter().Body;
        Assert.Contains("Acme | ANN | ann@", body);
        Assert.DoesNotContain("BEN", body);
    }

    [Fact]
    public async Task The_password_never_expires_report_names_the_user_whose_password_never_expires()
    {
        await Run(PasswordNeverExpiresUsersReportTask.TaskId, new() { ["EMAIL_ADDRESSES_TO_NOTIFY"] = "sec@acme.test" });
        var body = Letter().Body;
        Assert.Contains("BEN | ben", body);
        Assert.DoesNotContain("ANN", body);
    }

    [Fact]
    public async Task The_inactive_user_notification_names_the_panel_users_that_never_signed_in_and_without_an_address_warns()
    {
        await Run(InactiveUserNotificationTask.TaskId, new() { ["INACTIVITY_PERIOD"] = "30", ["EMAIL_ADDRESSES_TO_NOTIFY"] = "sec@acme.test" });
        var body = Letter().Body;
        Assert.Contains("ann@acme.test | never", body);
        Assert.DoesNotContain("dora", body);
        await Run(InactiveUserNotificationTask.TaskId, new() { ["INACTIVITY_PERIOD"] = "30", ["EMAIL_ADDRESSES_TO_NOTIFY"] = "" });
        Assert.Contains("no recipient", _run.Log(InactiveUserNotificationTask.TaskId));
    }

    [Fact]
    public async Task Generate_missing_managers_names_the_users_without_a_manager()
    {
        await Run(GenerateMissingManagersTask.TaskId, new() { ["EMAIL_ADDRESS_TO_NOTIFY"] = "hr@acme.test" });
        var body = Letter().Body;
        Assert.Contains("ANN | ann@acme.test", body);
        Assert.DoesNotContain("ben@acme.test", body);
    }

    [Fact]
    public async Task The_security_groups_report_sends_the_groups_with_their_members()
    {
        using (var scope = _db.Scope(_org.CustomerId, UserRole.User))
        {
            var organizations = scope.ServiceProvider.GetRequiredService<IOrganizationController>();
            var group = organizations.CreateSecurityGroup(_org.ItemId, "Staff");
            Assert.True(group > 0, group.ToString());
            Assert.Equal(0, organizations.AddObjectToSecurityGroup(_org.ItemId, _org.Ann, organizations.GetSecurityGroupGeneralSettings(_org.ItemId, group).AccountName));
        }
        await Run("SCHEDULE_TASK_SECURITY_GROUPS_REPORT", new() { ["EMAIL"] = "it@acme.test" });
        Assert.Contains("Acme | Staff", Letter().Body);
        Assert.Contains("ANN", Letter().Body);
    }

    [Fact]
    public async Task The_active_user_roles_compliance_check_names_the_user_who_differs_from_the_role()
    {
        using (var scope = _db.Scope(1))
        {
            var roles = scope.ServiceProvider.GetRequiredService<IUserRolesController>();
            var role = roles.AddOrUpdateUserRole(_org.ItemId, new UserRoleDefinition { Name = "Engineers", SecurityGroups = ["Engineering"] });
            await roles.AssignUserRoleRecordOnly(_org.ItemId, [_org.Ann], role);
        }
        await _run.Run(_org.PackageId, ActiveUserRolesComplianceCheckTask.TaskId, new Dictionary<string, string> { ["EMAIL"] = "it@acme.test", ["ORGANIZATION_ID"] = "0" });
        Assert.Contains("ANN", Letter().Body);
    }

    [Fact]
    public async Task The_RDS_local_admins_report_sends_each_collections_local_administrators_under_its_subject()
    {
        using (var scope = _db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var group = context.ResourceGroups.Single(g => g.GroupName == "RDS");
            var server = new ServersEntity { ServerName = "rdcb01", ServerUrl = _core.Urls.First() + "/", Password = Password };
            var provider = new ProvidersEntity { GroupID = group.GroupID, ProviderName = "RemoteDesktopServices2019", DisplayName = "RDS", ProviderType = typeof(RecordingRemoteDesktopServices).AssemblyQualifiedName };
            context.AddRange(server, provider);
            context.SaveChanges();
            var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "RDS" };
            context.Services.Add(service);
            context.SaveChanges();
            context.PackageServices.Add(new PackageServicesEntity { PackageID = _org.PackageId, ServiceID = service.ServiceID });
            context.PackageResources.Add(new PackageResourcesEntity { PackageID = _org.PackageId, GroupID = group.GroupID });
            context.RDSCollections.Add(new RDSCollectionsEntity { ItemID = _org.ItemId, Name = "Desk", DisplayName = "Desk", Description = "", Alias = "desk" });
            context.SaveChanges();
        }
        RecordingProvider.SetAnswer<RecordingRemoteDesktopServices>(nameof(RecordingRemoteDesktopServices.GetRdsCollectionLocalAdmins), new List<string> { @"ACME\ann" });
        await Run(RdsLocalAdminsReportTask.TaskId, new() { ["EMAIL"] = "it@acme.test", ["SUBJECT"] = "Who administers the desks" });
        var letter = Letter();
        Assert.Equal("Who administers the desks", letter.Subject);
        Assert.Contains("Acme | Desk | ANN", letter.Body);
    }

    [Fact]
    public async Task A_privileged_access_granted_makes_the_users_pam_identity_a_timed_member_of_its_shadow_group_and_removed_none()
    {
        const string shadowGroup = "CN=pam-admins,OU=acme,OU=Hosting,DC=acme,DC=test";
        int groupId;
        OrganizationsProxy directory;
        using (var seed = _db.Scope())
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var service = context.Services.Single(s => s.ServiceName == "Organizations").ServiceID;
            directory = ServiceProxyFactory.GetServiceProxy<OrganizationsProxy>(context, service);
            Assert.Equal(0, directory.CreateSecurityGroup("acme", "pam-admins"));
            var group = new ServicePAMShadowGroupEntity { ServiceId = service, DisplayName = "Admins", ShadowGroup = shadowGroup };
            context.Add(group);
            context.Users.Single(u => u.UserID == _org.CustomerId).PAMIdentity = "ann";
            context.SaveChanges();
            context.Add(new UsersPAMShadowGroupEntity { UserId = _org.CustomerId, ServicePAMShadowGroupId = group.Id });
            context.SaveChanges();
            groupId = group.Id;
        }
        using var scope = _db.Scope(_org.CustomerId, UserRole.User);
        var organizations = new TalleRex.Core.WebPortal.Server.Common.ProxyProvider(new Microsoft.AspNetCore.Http.HttpContextAccessor(), scope.ServiceProvider).Organizations;

        var token = Guid.NewGuid();
        Assert.Equal(CreatePamRequestResult.RequestCreatedAndApproved, await organizations.CreatePrivilegedAccessManagementRequestAsync(new CreatePAMRequestData
        {
            CustomerId = _org.CustomerId, AccessUserId = _org.CustomerId, TimeToLeave = 2 * 60 * 60, ReasonForElevation = "patching",
            PrivilegeIdentities = new PrivilegeIdentities { ShadowGroupsIds = [groupId] },
            ConfirmationRequestToken = token, ConfirmationRequestPincode = _run.MailedCode(_org.CustomerId, token),
        }));

        var membership = directory.GetUserShadowGroupMembership("ann", shadowGroup);
        Assert.True(membership.IsMember);
        Assert.InRange(membership.TimeToLeave ?? 0, 110, 120);
        var active = Assert.Single((await organizations.GetPrivilegedAccessManagementUserDataAsync(_org.CustomerId)).GroupsActiveAccess);
        Assert.InRange(active.TimeToLeave, 6600, 7200);

        Assert.Equal(0, await organizations.RemoveUserPermissionsToPAMAsync(_org.CustomerId, groupId, _org.CustomerId));

        Assert.False(directory.GetUserShadowGroupMembership("ann", shadowGroup).IsMember);
        Assert.Empty((await organizations.GetPrivilegedAccessManagementUserDataAsync(_org.CustomerId)).GroupsActiveAccess);
    }

    [Fact]
    public async Task A_privileged_access_request_with_a_wrong_code_is_refused_and_nothing_granted()
    {
        using var scope = _db.Scope(_org.CustomerId, UserRole.User);
        var organizations = new TalleRex.Core.WebPortal.Server.Common.ProxyProvider(new Microsoft.AspNetCore.Http.HttpContextAccessor(), scope.ServiceProvider).Organizations;
        var token = Guid.NewGuid();
        var wrong = ((int.Parse(_run.MailedCode(_org.CustomerId, token)) + 1) % 1_000_000).ToString("D6");

        await Assert.ThrowsAsync<InvalidOperationException>(() => organizations.CreatePrivilegedAccessManagementRequestAsync(new CreatePAMRequestData
        { CustomerId = _org.CustomerId, AccessUserId = _org.CustomerId, TimeToLeave = 60 * 60, ConfirmationRequestToken = token, ConfirmationRequestPincode = wrong }));
        Assert.Empty(scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().PrivilegedAccessManagementRequest);
    }

    [Fact]
    public async Task The_privileged_access_confirm_page_is_offered_the_e_mail_code_and_mails_it_for_the_request_not_yet_made()
    {
        using (var seed = _db.Scope())
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.Users.Single(u => u.UserID == _org.CustomerId).Email = "owner@acme.test";
            context.SaveChanges();
        }
        using var scope = _db.Scope(_org.CustomerId, UserRole.User);
        var proxies = new TalleRex.Core.WebPortal.Server.Common.ProxyProvider(new Microsoft.AspNetCore.Http.HttpContextAccessor(), scope.ServiceProvider);

        Assert.Equal(new[] { TwoFactorProvider.Email }, await proxies.Users.GetTwoFactorProvidersAsync());
        Assert.Equal(0, await proxies.Organizations.SendPrivilegedAccessCreationConfirmEmailAsync(Guid.NewGuid(), _org.CustomerId));

        var letter = Assert.Single(_run.Letters, l => l.To == "owner@acme.test");
        Assert.Matches(@"code to confirm the access request is \d{6}", letter.Body);
    }
}
