using Bunit;
using Microsoft.Extensions.Logging;
using TalleRex.Core.WebPortal.Client.Helpers;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>ToastErrorLogger (053): a log entry reaches the user as an error toast when it carries an exception, and
/// only then, whatever its level.</summary>
public class ToastErrorLoggerTests
{
	[Fact]
	public async Task OnlyEntriesWithAnException_BecomeToasts()
	{
		await using var context = new BunitContext();
		context.JSInterop.Mode = JSRuntimeMode.Loose;
		using var provider = new ToastErrorLoggerProvider(context.JSInterop.JSRuntime);
		var logger = provider.CreateLogger("Pages");

		logger.LogCritical("no exception here");
		logger.LogDebug(new InvalidOperationException("lost"), "while loading");

		var toast = Assert.Single(context.JSInterop.Invocations, i => i.Identifier == "showToast");
		Assert.Equal("error", toast.Arguments[0]);
		Assert.Equal("UnhandledException", toast.Arguments[2]);
	}
}
