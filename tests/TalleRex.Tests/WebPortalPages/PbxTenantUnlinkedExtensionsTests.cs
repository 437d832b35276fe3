using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants.Edit.Components;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Dto.Voice;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The PBX tenant's unlinked extensions dialog (part 018): linking the selected rows sends an auto-matched
/// extension with its matched account and a SIP extension with the user picked for it, and skips a Teams extension
/// that has no account to link to.</summary>
public class PbxTenantUnlinkedExtensionsTests
{
	[Fact]
	public async Task LinkingSelected_SendsOnlyRowsThatResolveToAnAccount()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (voice, fake) = ControllerFake.Create<IVoicePbxController>((name, _) => name switch
		{
			nameof(IVoicePbxController.GetUnlinkedExtensions) => Task.FromResult(new[]
			{
				new PbxUnlinkedExtensionUi { RenvedorExtensionId = 21, ExtensionNumber = "201", IsTeamsAuth = true, MatchedAccountId = 7, MatchedDisplayName = "Ann Example" },
				new PbxUnlinkedExtensionUi { RenvedorExtensionId = 22, ExtensionNumber = "202" },
				new PbxUnlinkedExtensionUi { RenvedorExtensionId = 23, ExtensionNumber = "203", IsTeamsAuth = true, TeamsUserAzureObjectId = "obj-23" },
			}),
			nameof(IVoicePbxController.GetTenantOrgUsers) => Task.FromResult(new[]
			{
				new PbxUserPickerUi { AccountId = 8, DisplayName = "Ben" },
				new PbxUserPickerUi { AccountId = 9, DisplayName = "Cleo" },
			}),
			nameof(IVoicePbxController.BulkLinkExtensions) => Task.FromResult(new PbxBulkLinkResultUi { SuccessCount = 2 }),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(voice);
		var cut = context.Render<UnlinkedExtensionsModalDialog>(p => p.Add(x => x.PackageId, 2).Add(x => x.PbxTenantId, 5));

		await cut.InvokeAsync(cut.Instance.OpenAsync);
		cut.WaitForAssertion(() => Assert.Contains("Ann Example", cut.Markup));
		cut.FindAll("input[type=checkbox]")[0].Change(true);
		cut.Find("select").Change("9");
		await cut.Find(".d-flex.gap-2 button").ClickAsync(new());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(IVoicePbxController.BulkLinkExtensions)));
		var call = fake.Calls.Single(c => c.Name == nameof(IVoicePbxController.BulkLinkExtensions));
		Assert.Equal((2, 5), ((int)call.Args[0]!, (int)call.Args[1]!));
		Assert.Equal([(21, 7), (22, 9)], ((PbxExtensionLinkRequestUi[])call.Args[2]!).Select(r => (r.RenvedorExtensionId, r.AccountId)).OrderBy(r => r));
	}
}
