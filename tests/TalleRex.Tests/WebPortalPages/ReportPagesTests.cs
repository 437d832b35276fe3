using Bunit;
using Microsoft.Extensions.DependencyInjection;
using NodaTime;
using TalleRex.Core.WebPortal.Client.Pages.Reports.Components;
using TalleRex.Core.WebPortal.Dto.Reports;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Report pages (part 009): the overusage details of a hosting space. Only the no-model path renders
/// without localized text: the client assembly embeds no .resx yet, and LocalizationHelper throws for a type
/// without resources.</summary>
public class ReportPagesTests : BunitContext
{
	public ReportPagesTests()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Services.AddLocalization();
		Services.AddSingleton<IClock>(SystemClock.Instance);
	}

	private IRenderedComponent<HostingSpaceBandwidthOverusageDetailsReport> RenderReport(OverusageDetailsReportUi model) =>
		Render<HostingSpaceBandwidthOverusageDetailsReport>(p => p
			.Add(x => x.Model, model)
			.Add(x => x.StartDate, new DateTime(2024, 1, 1))
			.Add(x => x.EndDate, new DateTime(2024, 1, 31)));

	[Fact]
	public void WithoutAModelOnlyASpinnerShows()
	{
		var cut = RenderReport(null!);

		Assert.Empty(cut.FindAll("strong"));
		Assert.Empty(cut.FindAll("a"));
	}
}
