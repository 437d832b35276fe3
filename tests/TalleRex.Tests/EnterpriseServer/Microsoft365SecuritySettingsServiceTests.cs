using System;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using Xunit;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The Microsoft 365 security settings page's save, as the portal server maps it: the organization keeps its report
/// addresses and its Safe Links, spam filtering and standard protection switches; Safe Links domains must be the
/// organization's own, and another customer can't save them.
/// </summary>
public class Microsoft365SecuritySettingsServiceTests
{
    [Fact]
    public void The_settings_page_save_is_kept_with_its_switches_and_refuses_a_foreign_domain_or_customer()
    {
        using var db = new EsDatabase();
        int customer, other, itemId;
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
            context.AddRange(alpha, bravo);
            context.SaveChanges();
            var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "A", StatusID = 1 };
            context.Add(space);
            context.SaveChanges();
            var org = new ServiceItemsEntity { PackageID = space.PackageID, ItemName = "Acme", CreatedDate = DateTime.UtcNow };
            var domain = new DomainsEntity { PackageID = space.PackageID, DomainName = "contoso.test" };
            context.AddRange(org, domain);
            context.SaveChanges();
            context.Add(new ExchangeOrganizationsEntity { ItemID = org.ItemID, OrganizationID = "acme" });
            context.Add(new ExchangeOrganizationDomainsEntity { ItemID = org.ItemID, DomainID = domain.DomainID });
            context.SaveChanges();
            (customer, other, itemId) = (alpha.UserID, bravo.UserID, org.ItemID);
        }
        var page = new Microsoft365SecuritySettingsUi
        {
            SendUnifiedAuditLogReportEnabled = true,
            SendUnifiedAuditLogReportEmailAddressToNotify = "audit@contoso.test",
            SafeLinksEnabled = true,
            SafeLinksDomains = ["fabrikam.test"],
            StandardProtectionEnabled = true,
        };

        using (var scope = db.Scope(customer, UserRole.User))
        {
            var orgs = ActivatorUtilities.CreateInstance<OrganizationController>(scope.ServiceProvider);
            Assert.Equal(OrganizationController.ErrorDomainNotFound,
                orgs.UpdateOrganizationMicrosoft365SecuritySettings(itemId, WebMapper.ToEsOrganizationMicrosoft365SecuritySettingsModel(page)));
            Assert.False(WebMapper.ToMicrosoft365SecuritySettingsUi(orgs.GetOrganizationMicrosoft365SecuritySettings(itemId)).SafeLinksEnabled);

            page.SafeLinksDomains = ["Contoso.test"];
            Assert.Equal(0, orgs.UpdateOrganizationMicrosoft365SecuritySettings(itemId, WebMapper.ToEsOrganizationMicrosoft365SecuritySettingsModel(page)));
            var saved = WebMapper.ToMicrosoft365SecuritySettingsUi(orgs.GetOrganizationMicrosoft365SecuritySettings(itemId));
            Assert.True(saved.SafeLinksEnabled && saved.StandardProtectionEnabled && saved.SendUnifiedAuditLogReportEnabled);
            Assert.False(saved.SpamFilteringEnabled);
            Assert.Equal("audit@contoso.test", saved.SendUnifiedAuditLogReportEmailAddressToNotify);
            Assert.Equal(["Contoso.test"], saved.SafeLinksDomains);
        }
        using (var scope = db.Scope(other, UserRole.User))
        {
            Assert.Equal(OrganizationController.ErrorAccessDenied, ActivatorUtilities.CreateInstance<OrganizationController>(scope.ServiceProvider)
                .UpdateOrganizationMicrosoft365SecuritySettings(itemId, WebMapper.ToEsOrganizationMicrosoft365SecuritySettingsModel(page)));
        }
    }
}
