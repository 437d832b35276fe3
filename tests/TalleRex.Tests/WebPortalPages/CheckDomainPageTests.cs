using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DomainNames.CheckDomain;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>An organization's domain names (part 014): of the objects that use a domain, only e-mail addresses of an
/// owner that can lose them offer Delete, and a confirmed delete removes the address through its owner's kind (here a
/// distribution list) and reloads the list.</summary>
public class CheckDomainPageTests
{
	[Fact]
	public async Task OnlyRemovableAddressesOfferDelete_AndTheDeleteGoesThroughTheOwnersKind()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>("swalFire", _ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IDomainController>((_, _) => Task.FromResult<DomainUi?>(new DomainUi { Name = "contoso.com" })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((_, _) => Task.FromResult(false)).Controller);
		var (domains, domainsFake) = ControllerFake.Create<IOrganizationDomainController>((name, _) => name switch
		{
			nameof(IOrganizationDomainController.GetOrganizationObjectsByDomain) => Task.FromResult(new[]
			{
				new OrganizationObjectUi { ObjectId = 1, ObjectName = OrganizationObjectNamesUi.User, DisplayName = "Ann", ObjectType = 1 },
				new OrganizationObjectUi { ObjectId = 2, ObjectName = OrganizationObjectNamesUi.EmailAddress, DisplayName = "sales@contoso.com", ObjectType = 3, OwnerId = 21 },
				new OrganizationObjectUi { ObjectId = 3, ObjectName = OrganizationObjectNamesUi.EmailAddress, DisplayName = "ext@contoso.com", ObjectType = 2, OwnerId = 22 },
			}),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(domains);
		var (mailboxes, mailboxesFake) = ControllerFake.Create<IExchangeServerMailboxController>((name, _) => name switch
		{
			nameof(IExchangeServerMailboxController.DeleteDistributionListEmailAddresses) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(mailboxes);
		context.ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?packageId=2&orgItemId=4&id=9");

		var cut = context.Render<CheckDomain>();
		cut.WaitForAssertion(() => Assert.Contains("ext@contoso.com", cut.Markup));
		var delete = Assert.Single(cut.FindAll(".domain-dependency-delete"));
		Assert.Contains("sales@contoso.com", delete.Closest("tr")!.TextContent);
		await delete.ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Equal(2, domainsFake.Calls.Count));
		Assert.Equal([4, 21, new[] { "sales@contoso.com" }], Assert.Single(mailboxesFake.Calls).Args);
		Assert.Equal([4, "contoso.com"], domainsFake.Calls[1].Args);
	}
}
