using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The documentation access request dialog (053): with a single confirmation method the code is sent as
/// soon as the dialog opens, and the request then goes with the typed code under the id that the send returned.</summary>
public class DocAccessRequestCreationModalTests
{
	[Fact]
	public async Task WithOneMethod_TheCodeIsSentAtOnce_AndTheRequestCarriesItsId()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var requestId = Guid.NewGuid();
		var (access, fake) = ControllerFake.Create<IDocAccessController>((name, _) => name switch
		{
			nameof(IDocAccessController.GetDocAccessRequestConfirmTypes) => Task.FromResult(new[] { DocAccessRequestConfirmType.Sms }),
			nameof(IDocAccessController.SendRequestItemAccessCreationConfirm) => Task.FromResult(requestId),
			nameof(IDocAccessController.RequestAccess) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(access);
		var succeeded = false;
		var cut = context.Render<DocAccessRequestCreationModal>(p => p.Add(x => x.UserId, 7).Add(x => x.OnSuccess, () => succeeded = true));

		await cut.InvokeAsync(() => cut.Instance.OpenDialog(42, DocItemType.Password, false));
		Assert.Equal(DocAccessRequestConfirmType.Sms, fake.Calls.Single(c => c.Name == nameof(IDocAccessController.SendRequestItemAccessCreationConfirm)).Args[0]);
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(IDocAccessController.RequestAccess));

		cut.Find(".doc-access-request-fields input").Change("123456");
		await cut.Find(".modal-footer button").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.True(succeeded));
		Assert.Equal([7, requestId, "123456", DocItemType.Password, 42, ""], fake.Calls.Single(c => c.Name == nameof(IDocAccessController.RequestAccess)).Args);
		Assert.Single(fake.Calls, c => c.Name == nameof(IDocAccessController.SendRequestItemAccessCreationConfirm));
	}
}
