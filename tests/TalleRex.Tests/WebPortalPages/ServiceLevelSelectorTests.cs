using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The organization's service level picker (053): where a level is required the first level is chosen and
/// handed to the form at once; where it is optional the list starts with "select" and nothing is chosen.</summary>
public class ServiceLevelSelectorTests
{
	[Theory]
	[InlineData(true, "Gold|Silver", 4)]
	[InlineData(false, "SelectServiceLevel|Gold|Silver", null)]
	public async Task ARequiredLevel_PicksTheFirst_AnOptionalOneOffersNone(bool required, string options, int? chosen)
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPackageController>((name, _) => name == nameof(IPackageController.GetPackageContext)
			? Task.FromResult(new PackageContextUi { Groups = [ResourceGroupsUi.OrganizationServiceLevels] })
			: throw new InvalidOperationException(name)).Controller);
		context.Services.AddSingleton(ControllerFake.Create<IOrganizationSharedController>((name, _) => name switch
		{
			nameof(IOrganizationSharedController.GetOrganizationServiceLevels) => Task.FromResult(new[]
			{
				new ServiceLevelUi { LevelId = 4, LevelName = "Gold" }, new ServiceLevelUi { LevelId = 6, LevelName = "Silver" }
			}),
			nameof(IOrganizationSharedController.IsServiceLevelRequired) => Task.FromResult(required),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		var reported = new List<int>();

		var cut = context.Render<ServiceLevelSelector>(p => p.Add(x => x.PackageId, 2).Add(x => x.OrgItemId, 9)
			.Add(x => x.ServiceLevel, new ServiceLevelUi()).Add(x => x.ServiceLevelChanged, l => reported.Add(l.LevelId)));

		cut.WaitForAssertion(() => Assert.Equal(options, string.Join("|", cut.FindAll("option").Select(o => o.TextContent.Trim()))));
		Assert.Equal(chosen is null ? Array.Empty<int>() : new[] { chosen.Value }, reported);
	}
}
