using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;
using ProgressBar = TalleRex.Core.WebPortal.Components.FormControls.ProgressBar.ProgressBar;

namespace TalleRex.Tests.Components;

/// <summary>The pager: which rows it reports and which page buttons it shows.</summary>
public class PagerTests : BunitContext
{
	public PagerTests()
	{
		Services.AddLocalization();
	}

	[Fact]
	public void ShowsRowsOfCurrentPage_AndNextRaisesFollowingPage()
	{
		int? raised = null;
		var cut = Render<Pager>(p => p
			.Add(x => x.PageSize, 10)
			.Add(x => x.RecordsCount, 35)
			.Add(x => x.PageIndex, 1)
			.Add(x => x.PageIndexChanged, (int i) => raised = i));

		var numbers = cut.FindAll(".pager-info__text, .pager-info__count").Select(e => e.TextContent).ToList();
		Assert.Equal(["11", "20", "35"], new[] { numbers[1], numbers[3], numbers[5] });

		cut.FindAll(".pager-btn--nav")[1].Click();
		Assert.Equal(2, raised);
	}

	[Fact]
	public void ManyPages_ShowWindowAroundCurrentWithFirstLastAndGaps()
	{
		var cut = Render<Pager>(p => p
			.Add(x => x.PageSize, 10)
			.Add(x => x.RecordsCount, 200)
			.Add(x => x.PageIndex, 9));

		var full = cut.FindAll(".pager-pages--full button").Select(b => b.TextContent.Trim()).ToList();
		Assert.Equal(9, full.Count);
		Assert.Equal("1", full[0]);
		Assert.Equal("...", full[1]);
		Assert.Equal("...", full[^2]);
		Assert.Equal("20", full[^1]);
		Assert.Contains("10", full);
		Assert.Equal("10", cut.Find(".pager-btn--active").TextContent.Trim());
	}

	[Fact]
	public void SinglePage_HasNoNavigation()
	{
		var cut = Render<Pager>(p => p
			.Add(x => x.PageSize, 10)
			.Add(x => x.RecordsCount, 7));

		Assert.Empty(cut.FindAll(".pager-navigation button"));
	}

	[Fact]
	public void ProgressBar_WithEqualMinAndMax_RendersAnEmptyBar()
	{
		var cut = Render<ProgressBar>(p => p
			.Add(x => x.ValueMin, 5L)
			.Add(x => x.ValueMax, 5L)
			.Add(x => x.ValueNow, 5L)
			.Add(x => x.ProgressBarVisible, true));

		Assert.Equal("width: 0%; overflow: initial;", cut.Find(".progress-bar").GetAttribute("style"));
	}

	public enum Shade { Light, Dark }

	[Flags]
	public enum Rights { None = 0, Read = 1, Write = 2 }

	[Fact]
	public void CheckBoxEnum_ListsZeroMemberOfPlainEnum_ButNotTheEmptyFlag()
	{
		var list = Render<CheckBoxEnum<Shade>>(p => p
			.Add(x => x.IsFlags, false)
			.Add(x => x.Values, Array.Empty<Shade>()));
		Assert.Equal(2, list.FindAll("input[type=checkbox]").Count);

		var flags = Render<CheckBoxEnum<Rights>>(p => p.Add(x => x.Value, Rights.Read));
		Assert.Equal(2, flags.FindAll("input[type=checkbox]").Count);
	}
}
