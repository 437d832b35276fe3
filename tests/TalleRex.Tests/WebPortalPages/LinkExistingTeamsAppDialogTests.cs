using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Voice.PbxTenants.Edit.Components;
using TalleRex.Core.WebPortal.Controllers.Voice;
using TalleRex.Core.WebPortal.Dto.Voice;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>A PBX tenant's link-existing-Teams-app dialog (part 018): nothing is sent while the client id or secret
/// is blank; an app that is not compliant lists its missing permissions and is not handed on; a compliant one is
/// handed to the tenant page.</summary>
public class LinkExistingTeamsAppDialogTests
{
	[Fact]
	public async Task BlankCredentialsAreNotSent_AndOnlyACompliantAppIsLinked()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var answers = new Queue<PbxTeamsAppUi>([
			new PbxTeamsAppUi { ComplianceStatus = "NotCompliant", MissingPermissions = ["Calls.Initiate.All"] },
			new PbxTeamsAppUi { ComplianceStatus = "Compliant", ApplicationClientId = "app-1" }]);
		var (voice, fake) = ControllerFake.Create<IVoicePbxController>((name, _) =>
			name == nameof(IVoicePbxController.LinkExistingTeamsApp) ? Task.FromResult(answers.Dequeue()) : throw new InvalidOperationException(name));
		context.Services.AddSingleton(voice);
		var linked = new List<PbxTeamsAppUi>();

		var cut = context.Render<LinkExistingTeamsAppModalDialog>(p => p.Add(x => x.PackageId, 4).Add(x => x.PbxTenantId, 6)
			.Add(x => x.OnLinked, (PbxTeamsAppUi app) => linked.Add(app)));
		void Link() => cut.FindAll("button").Single(b => b.TextContent.Contains("Button_Link")).Click();

		cut.FindAll("input")[0].Change("app-1");
		cut.FindAll("input")[1].Change("   ");
		Link();
		Assert.Empty(fake.Calls);

		cut.FindAll("input")[1].Change("s3cret");
		Link();
		cut.WaitForAssertion(() => Assert.Contains("Calls.Initiate.All", cut.Find(".alert-warning").TextContent));
		Assert.Empty(linked);
		var request = (PbxTeamsAppLinkRequestUi)fake.Calls[0].Args[2]!;
		Assert.Equal((4, 6, "app-1", "s3cret"), ((int)fake.Calls[0].Args[0]!, (int)fake.Calls[0].Args[1]!, request.ClientId, request.ClientSecret));

		Link();
		cut.WaitForAssertion(() => Assert.Single(linked));
		Assert.Equal("app-1", linked[0].ApplicationClientId);
	}
}
