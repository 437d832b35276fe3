using Bunit;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;

namespace TalleRex.Tests.Components;

/// <summary>The date input's popup and its placement script.</summary>
public class DateInputTests
{
	[Fact]
	public async Task FailedPlacementInstall_IsNotRetriedOnEachRender_AndThePopupStillShows()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		context.Services.AddLocalization();
		context.Services.AddTransient<CommonJS>();
		var js = new FailingInstallJs();
		context.Services.AddSingleton<IInnerJS<DateInput>>(js);
		var cut = context.Render<DateInput>();

		cut.Find(".brilalin-date-input-icon").Click();

		Assert.Equal(1, js.Installs);
		Assert.Contains("is-open", cut.Find(".brilalin-date-input").GetAttribute("class"));
	}

	/// <summary>The placement install fails three times, then gives no handle.</summary>
	private sealed class FailingInstallJs : IInnerJS<DateInput>
	{
		public int Installs;
		public event EventHandler<EventArgs> Disposing { add { } remove { } }
		public bool IsInitialized => true;
		public Task InnerInvokeVoidAsync(string identifier, params object[] args) => Task.CompletedTask;
		public Task<TValue> InnerInvokeAsync<TValue>(string identifier, params object[] args) =>
			++Installs <= 3 ? throw new JSException("installFlip is not a function") : Task.FromResult<TValue>(default!);
		public ValueTask<TValue> InvokeAsync<TValue>(string identifier, object?[]? args) => default;
		public ValueTask<TValue> InvokeAsync<TValue>(string identifier, CancellationToken cancellationToken, object?[]? args) => default;
		public ValueTask DisposeAsync() => default;
	}
}
