using Bunit;
using Bunit.TestDoubles;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;

namespace TalleRex.Tests.Components;

/// <summary>The button: its classes, loading state, navigation and access check.</summary>
public class ButtonTests : BunitContext
{
	public ButtonTests()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Services.AddLocalization();
	}

	[Fact]
	public void Loading_ShowsSpinnerInsteadOfIcon_AndDisables()
	{
		var cut = Render<Button>(p => p
			.Add(x => x.Style, ButtonStyle.Danger)
			.Add(x => x.Size, ButtonSize.Small)
			.Add(x => x.IconClass, "fa fa-trash")
			.Add(x => x.IsLoading, true));

		var button = cut.Find("button");
		Assert.Equal("btn btn-danger btn-sm btn-loading", button.GetAttribute("class"));
		Assert.True(button.HasAttribute("disabled"));
		Assert.NotEmpty(cut.FindAll(".cynedex-spinner"));
		Assert.Empty(cut.FindAll(".fa-trash"));
	}

	[Fact]
	public void Click_NavigatesThenRunsOnClick()
	{
		var clicks = 0;
		var cut = Render<Button>(p => p
			.Add(x => x.NavigateUrl, "/accounts")
			.Add(x => x.OnClick, () => clicks++));

		cut.Find("button").Click();

		Assert.EndsWith("/accounts", Services.GetRequiredService<NavigationManager>().Uri);
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void WithoutAccess_IsDisabledAndIgnoresClicks()
	{
		var clicks = 0;
		var cut = Render<CascadingValue<IAuthorizeControl>>(p => p
			.Add(x => x.Value, new Denied())
			.AddChildContent<Button>(b => b
				.Add(x => x.Access, AuthAccessType.Delete)
				.Add(x => x.OnClick, () => clicks++)));

		var button = cut.Find("button");
		Assert.True(button.HasAttribute("disabled"));
		button.Click();
		Assert.Equal(0, clicks);
	}

	private sealed class Denied : IAuthorizeControl
	{
		public Task<bool> HasAccess(AuthAccessType access) => Task.FromResult(false);
	}
}
