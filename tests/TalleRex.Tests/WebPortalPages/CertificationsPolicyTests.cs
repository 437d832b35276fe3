using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy.Components;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SkillsetDefinitions;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Certifications of the skillset definitions policy (016), the list and its edit dialog: a new certification
/// without a name is refused on the page and nothing is sent, while an existing one opened from its row is saved as an
/// update of that certification, not as a new one.</summary>
public class CertificationsPolicyTests
{
	[Fact]
	public async Task ANamelessNewCertificationIsRefused_AnExistingOneIsUpdated()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var azure = new CertificationUi
		{
			Id = 14, Name = "Azure Administrator", Code = "AZ-104",
			SkillsetAssignments = [new() { CertificationId = 14, SkillsetDefinitionId = 3, SkillsetName = "Azure" }]
		};
		var (skillsets, fake) = ControllerFake.Create<ISkillsetDefinitionsController>((name, _) => name switch
		{
			nameof(ISkillsetDefinitionsController.GetSkillsetDefinitions) => Task.FromResult(new[] { new SkillsetDefinitionSettingsUi { Id = 3, Name = "Azure" } }),
			nameof(ISkillsetDefinitionsController.GetCertifications) => Task.FromResult(new[] { azure }),
			nameof(ISkillsetDefinitionsController.GetCertification) => Task.FromResult(azure),
			nameof(ISkillsetDefinitionsController.UpdateCertification) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(skillsets);
		context.Services.GetRequiredService<Microsoft.AspNetCore.Components.NavigationManager>().NavigateTo("/?userId=2");

		var cut = context.Render<CertificationsList>();
		cut.WaitForAssertion(() => Assert.Contains("AZ-104", cut.Markup));

		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Create").ClickAsync(new());
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Save").ClickAsync(new());
		Assert.DoesNotContain(fake.Calls, c => c.Name is nameof(ISkillsetDefinitionsController.AddCertification) or nameof(ISkillsetDefinitionsController.UpdateCertification));
		Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && (string?)i.Arguments[0] == "error");

		await cut.FindAll("tr").First(r => r.TextContent.Contains("AZ-104")).QuerySelector("a:has(i.fa-edit)")!.ClickAsync(new());
		await cut.FindAll("button").First(b => b.TextContent.Trim() == "Save").ClickAsync(new());

		var update = Assert.Single(fake.Calls, c => c.Name == nameof(ISkillsetDefinitionsController.UpdateCertification));
		Assert.Equal(2, update.Args[0]);
		Assert.Equal(14, ((CertificationUi)update.Args[1]!).Id);
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(ISkillsetDefinitionsController.AddCertification));
	}
}
