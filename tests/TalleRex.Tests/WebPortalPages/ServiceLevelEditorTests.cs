using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.ServiceLevels;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The service level editor (016): a level with no id yet is added, and its parent is handed the new id;
/// a level that has one is updated (with a cancel button beside), and its parent is told with no id.</summary>
public class ServiceLevelEditorTests
{
	[Theory]
	[InlineData(0)]
	[InlineData(4)]
	public async Task ANewLevelIsAdded_AnExistingOneUpdated(int levelId)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		var (levels, fake) = ControllerFake.Create<IServiceLevelsController>((name, _) => name switch
		{
			nameof(IServiceLevelsController.AddServiceLevel) => Task.FromResult(17),
			nameof(IServiceLevelsController.UpdateServiceLevel) => Task.CompletedTask,
			_ => throw new InvalidOperationException(name)
		});
		context.Services.AddSingleton(levels);
		context.Services.AddSingleton(ControllerFake.Create<IMicrosoftOnlineSharedController>((name, _) =>
			name == nameof(IMicrosoftOnlineSharedController.GetHostingPlanAddonsOffers)
				? Task.FromResult(new[] { new O365OfferRow { OfferId = "offer-e3", DisplayNameExtra = "E3" } })
				: throw new InvalidOperationException(name)).Controller);
		var level = new ServiceLevelUi { LevelId = levelId, LevelName = "Gold" };
		var saved = new List<int?>();

		var cut = context.Render<ServiceLevelEditor>(p => p.Add(x => x.Model, level).Add(x => x.OnSave, (int? id) => saved.Add(id)));
		await cut.InvokeAsync(() => cut.Instance.OpenDialog(levelId == 0));
		cut.Render();
		cut.WaitForAssertion(() => Assert.Contains(levelId == 0 ? "Button_Add" : "Button_Update", cut.Markup));
		Assert.Equal(levelId > 0, cut.FindAll("button").Any(b => b.TextContent.Contains("Cancel")));
		cut.FindAll("button").First(b => b.TextContent.Contains(levelId == 0 ? "Button_Add" : "Button_Update")).Click();

		cut.WaitForAssertion(() => Assert.Single(saved));
		var call = Assert.Single(fake.Calls);
		Assert.Equal(levelId == 0 ? nameof(IServiceLevelsController.AddServiceLevel) : nameof(IServiceLevelsController.UpdateServiceLevel), call.Name);
		Assert.Same(level, call.Args[0]);
		Assert.Equal(levelId == 0 ? 17 : null, saved[0]);
	}
}
