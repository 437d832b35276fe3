using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Telrivan;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The service tickets bot policy (016, Telrivan policies): importing the company Teams report with no file
/// chosen sends nothing, and the chosen workbook's bytes are what is imported.</summary>
public class ServiceTicketsBotPolicyTests
{
	[Fact]
	public async Task TheChosenReportIsImported_AndNothingWithoutOne()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (policies, fake) = ControllerFake.Create<ITalleRexPoliciesController>((name, _) => name switch
		{
			nameof(ITalleRexPoliciesController.GetBotPolicySettings) => Task.FromResult(new BotPolicyUi { Source = SettingsSource.OverrideHost }),
			nameof(ITalleRexPoliciesController.SetCompanyTeamsExcelReport) => Task.FromResult(true),
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(policies);
		context.Services.AddSingleton(ControllerFake.Create<IAgentModelsController>((_, _) => Task.FromResult(Array.Empty<Core.WebPortal.Dto.Settings.AgentModels.AgentModelSettings>())).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IConnectWiseController>((_, _) => Task.FromResult<IEnumerable<Core.WebPortal.Dto.ConnectWise.ConnectWiseCompanyUi>>([])).Controller);

		var cut = context.Render<ServiceTicketsBotPolicy>(p => p.Add(x => x.UserId, 1));
		AngleSharp.Dom.IElement Import() => cut.FindAll("button").First(b => b.TextContent.Contains("Button.ImportCompanyTeamReport"));
		cut.WaitForAssertion(() => Import());
		await cut.InvokeAsync(() => Import().Click());
		cut.WaitForAssertion(() => Assert.Contains(context.JSInterop.Invocations, i => i.Identifier == "showToast" && Equals(i.Arguments[1], "ExcelNotUploaded")));
		Assert.DoesNotContain(fake.Calls, c => c.Name == nameof(ITalleRexPoliciesController.SetCompanyTeamsExcelReport));
		cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary([1, 2, 3], "CompanyTeamReport.xlsx"));
		await cut.InvokeAsync(() => Import().Click());

		cut.WaitForAssertion(() => Assert.Contains(fake.Calls, c => c.Name == nameof(ITalleRexPoliciesController.SetCompanyTeamsExcelReport)));
		Assert.Equal([1, 2, 3], (byte[])fake.Calls.Single(c => c.Name == nameof(ITalleRexPoliciesController.SetCompanyTeamsExcelReport)).Args[0]!);
	}
}
