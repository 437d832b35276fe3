using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates.Components;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation.Certificates;
using TalleRex.Core.WebPortal.Dto.Users;
using CertificatesIndex = TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates.Index;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The documentation certificates list (part 037): each certificate's expiry shows as expired once past,
/// as expiring soon within 30 days, as valid after that, and as no expiration when it has none.</summary>
public class CertificatesIndexTests
{
	[Fact]
	public async Task TheExpiryColumnTellsExpiredSoonValidAndNone()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		var now = DateTime.UtcNow;
		DocCertificateRow Row(int id, DateTime? expires) => new() { Id = id, Description = $"c{id}", Expires = expires };
		context.Services.AddSingleton(ControllerFake.Create<IDocCertificatesController>((name, _) =>
			name == nameof(IDocCertificatesController.GetCertificates)
				? Task.FromResult(new TablePagedDataUi<DocCertificateRow> { Total = 4, Data = [Row(1, now.AddDays(-1)), Row(2, now.AddDays(10)), Row(3, now.AddDays(60)), Row(4, null)] })
				: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IUsersController>((_, _) => Task.FromResult(new UserUi { Role = UserRoleUi.Administrator })).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);
		context.ComponentFactories.AddStub<Authorize>(ps => ps.Get(x => x.ChildContent)!(RoleAccessTypeUi.View));
		context.ComponentFactories.AddStub<DocsTagsFilter>();
		context.ComponentFactories.AddStub<TableActions<DocCertificateRow>>();
		context.ComponentFactories.AddStub<CertificateDescriptionCell>();
		context.ComponentFactories.AddStub<TagsCell>();

		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?userId=5");
		var cut = context.Render<CertificatesIndex>();

		cut.WaitForAssertion(() => Assert.Equal(4, cut.FindAll(".certificate-expiry").Count));
		Assert.Equal(["Expired", "ExpiringSoon", "Valid", "NoExpiration"], cut.FindAll(".certificate-expiry-badge").Select(b => b.TextContent.Trim()));
		Assert.Equal(3, cut.FindAll(".certificate-expiry-date").Count);
	}
}
