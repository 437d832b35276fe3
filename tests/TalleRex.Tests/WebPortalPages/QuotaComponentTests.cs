using Bunit;
using Bunit.TestDoubles;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The quota line of a space's pages (part 053's Quota, e.g. the virtual machines grid's RAM): the viewer is
/// given what is left of the quota (it read "(0 Available)" for every quota), unlimited staying -1.</summary>
public class QuotaComponentTests
{
	[Fact]
	public async Task TheViewerIsGivenWhatIsLeftOfTheQuota()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		Program.AddServices(context.Services, "http://portal.test/");
		context.Services.AddSingleton(ControllerFake.Create<IPackageQuotasController>((name, args) => name switch
		{
			nameof(IPackageQuotasController.GetQuota) => Task.FromResult((QuotaUi)args[1]! == QuotaUi.VpsRam
				? new QuotaValueInfoUi { QuotaName = "VPS2016.Ram", QuotaTypeId = 3, QuotaAllocatedValue = 4096, QuotaUsedValue = 1024 }
				: new QuotaValueInfoUi { QuotaName = "VPS2016.Hdd", QuotaTypeId = 3, QuotaAllocatedValue = -1, QuotaUsedValue = 40 }),
			_ => throw new InvalidOperationException(name)
		}).Controller);
		context.ComponentFactories.AddStub<QuotaViewer>();

		var ram = context.Render<Quota>(p => p.Add(x => x.PackageId, 3).Add(x => x.QuotaType, QuotaUi.VpsRam));
		var hdd = context.Render<Quota>(p => p.Add(x => x.PackageId, 3).Add(x => x.QuotaType, QuotaUi.VpsHdd));

		int Available(IRenderedComponent<Quota> quota) => quota.FindComponent<Stub<QuotaViewer>>().Instance.Parameters.Get(x => x.QuotaAvailable);
		ram.WaitForAssertion(() => Assert.Equal(3072, Available(ram)));
		hdd.WaitForAssertion(() => Assert.Equal(-1, Available(hdd)));
	}
}
