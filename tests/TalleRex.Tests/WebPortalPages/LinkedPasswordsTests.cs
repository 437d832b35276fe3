using System.Security.Claims;
using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A customer's linked passwords (053): the link dialog offers only the passwords the user may open that
/// are not linked to the item yet.</summary>
public class LinkedPasswordsTests
{
	[Fact]
	public async Task TheLinkDialog_OffersOnlyOpenPasswordsNotLinkedYet()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
		var authorization = context.AddAuthorization();
		authorization.SetAuthorized("admin");
		authorization.SetClaims(new Claim("ispeer", "false"), new Claim("peerroleid", "0"), new Claim("permissions", "{}"));
		var open = new DocPasswordRow { Id = 1, Description = "Router", Access = DocRowAccessType.HasAccess };
		var closed = new DocPasswordRow { Id = 2, Description = "Vault", Access = DocRowAccessType.NoAccess };
		var linked = new DocPasswordRow { Id = 3, Description = "Mailbox", Access = DocRowAccessType.HasAccess };
		context.Services.AddSingleton(ControllerFake.Create<IDocPasswordsController>((name, _) => name switch
		{
			nameof(IDocPasswordsController.GetAvailabilityStatus) => Task.FromResult(new AvailabilityStatus { IsAvailable = true }),
			nameof(IDocPasswordsController.GetPasswords) => Task.FromResult(new TablePagedDataUi<DocPasswordRow> { Total = 3, Data = [open, closed, linked] }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDocLinkedPasswordsController>((name, _) => name switch
		{
			nameof(IDocLinkedPasswordsController.GetPasswords) => Task.FromResult(new TablePagedDataUi<DocPasswordRow> { Total = 1, Data = [linked] }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IDocController>((_, _) => Task.FromResult(Array.Empty<DocTag>())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IAuthController>((_, _) => Task.FromResult(new AuthUser())).Controller);

		var cut = context.Render<LinkedPasswords>(p => p
			.Add(x => x.UserId, 1)
			.Add(x => x.LinkedItemId, 7)
			.Add(x => x.LinkedItemType, DocTagType.Customer)
			.Add(x => x.Title, "Passwords")
			.Add(x => x.IconClass, ""));
		cut.WaitForAssertion(() => Assert.False(cut.FindAll("button").First(b => b.TextContent.Trim() == "LinkPasswords").HasAttribute("disabled")));
		cut.FindAll("button").First(b => b.TextContent.Trim() == "LinkPasswords").Click();

		cut.WaitForAssertion(() => Assert.Equal([1], cut.FindComponents<DropdownSelector<int>>().Single(d => d.Instance.DefaultLabel == "SelectPasswords").Instance.Items.Select(i => i.Key)));
	}
}
