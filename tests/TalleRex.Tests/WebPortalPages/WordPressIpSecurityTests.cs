using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Web.Websites.Edit.Tabs.WordPress;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Web;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The WordPress IP security list of a website (part 043): the add dialog sends the typed address for the
/// site and tells of success; a delete that the server refuses shows its error and no success, and the list is
/// read again either way.</summary>
public class WordPressIpSecurityTests
{
	[Fact]
	public async Task AddSendsTheTypedAddress_ARefusedDeleteShowsOnlyTheError()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var row = new WebIpSecurityAddressUi { IpAddress = "10.0.0.1" };
		var (controller, fake) = ControllerFake.Create<IWebsiteController>((name, _) => name switch
		{
			nameof(IWebsiteController.GetIpSecurityForWordPress) => Task.FromResult(new[] { row }),
			nameof(IWebsiteController.AddIpSecurityForWordPress) => Task.CompletedTask,
			nameof(IWebsiteController.RemoveIpSecurityForWordPress) => Task.FromException(new InvalidOperationException("refused")),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(controller);
		var cut = context.Render<IpSecurity>(p => p.Add(x => x.WebsiteId, 9));
		cut.WaitForAssertion(() => cut.Find(".website-wordpress-ip-security-delete"));

		await cut.Find(".website-wordpress-ip-security-actions button").ClickAsync(new());
		await cut.Find(".modal-body input").ChangeAsync(new() { Value = "10.0.0.5" });
		await cut.InvokeAsync(() => cut.FindComponent<ModalDialog>().Instance.OnOkButtonClick.InvokeAsync());
		var add = fake.Calls.Single(c => c.Name == nameof(IWebsiteController.AddIpSecurityForWordPress));
		Assert.Equal((9, "10.0.0.5"), ((int)add.Args[0]!, ((WebIpSecurityAddressUi)add.Args[1]!).IpAddress));
		Assert.Equal(["success"], Toasts(context));

		int readsBefore = fake.Calls.Count(c => c.Name == nameof(IWebsiteController.GetIpSecurityForWordPress));
		await cut.Find(".website-wordpress-ip-security-delete").ClickAsync(new());
		Assert.Equal(new object?[] { 9, row }, fake.Calls.Single(c => c.Name == nameof(IWebsiteController.RemoveIpSecurityForWordPress)).Args);
		Assert.Equal(["success", "error"], Toasts(context));
		Assert.True(fake.Calls.Count(c => c.Name == nameof(IWebsiteController.GetIpSecurityForWordPress)) > readsBefore);
	}

	private static List<object?> Toasts(BunitContext context) =>
		context.JSInterop.Invocations.Where(i => i.Identifier == "showToast").Select(i => i.Arguments[0]).ToList();
}
