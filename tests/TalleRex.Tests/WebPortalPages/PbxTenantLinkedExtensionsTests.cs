using System.Reflection;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants.Edit.Components;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Dto.Voice;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The PBX tenant's linked extensions dialog (part 018): "select all" then unlink sends every listed extension.</summary>
public class PbxTenantLinkedExtensionsTests
{
	[Fact]
	public async Task UnlinkingAllSelected_SendsEveryListedExtensionOfTheTenant()
	{
		// The dialog's JS helper is IAsyncDisposable only, so the context is disposed asynchronously.
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.JSInterop.Setup<bool>(_ => true).SetResult(true);
		Program.AddServices(context.Services, "http://portal.test/");
		var voice = DispatchProxy.Create<IVoicePbxController, FakeVoice>();
		context.Services.AddSingleton(voice);
		var cut = context.Render<LinkedExtensionsModalDialog>(p => p.Add(x => x.PackageId, 2).Add(x => x.PbxTenantId, 5));

		await cut.InvokeAsync(cut.Instance.OpenAsync);
		cut.WaitForAssertion(() => Assert.Contains("Ann Example", cut.Markup));
		cut.FindAll("input[type=checkbox]")[0].Change(true);
		await cut.Find(".d-flex.gap-2 button").ClickAsync(new());

		var fake = (FakeVoice)(object)voice;
		cut.WaitForAssertion(() => Assert.NotNull(fake.Unlinked));
		Assert.Equal((2, 5), (fake.Unlinked!.Value.Item1, fake.Unlinked.Value.Item2));
		Assert.Equal([11, 12], fake.Unlinked.Value.Item3);
	}

	public class FakeVoice : DispatchProxy
	{
		public (int, int, int[])? Unlinked;

		protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
		{
			switch (targetMethod?.Name)
			{
				case nameof(IVoicePbxController.GetLinkedExtensions):
					return Task.FromResult(new[]
					{
						new PbxLinkedExtensionUi { RenvedorExtensionId = 11, ExtensionNumber = "101", LinkedDisplayName = "Ann Example" },
						new PbxLinkedExtensionUi { RenvedorExtensionId = 12, ExtensionNumber = "102" },
					});
				case nameof(IVoicePbxController.BulkUnlinkExtensions):
					Unlinked = ((int)args![0]!, (int)args[1]!, ((int[])args[2]!).Order().ToArray());
					return Task.FromResult(new PbxBulkUnlinkResultUi { SuccessCount = 2 });
				default:
					throw new InvalidOperationException(targetMethod?.Name);
			}
		}
	}
}
