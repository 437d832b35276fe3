using System.Net;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using TalleRex.Core.Providers.RemoteDesktopServices.WorkerService;

namespace TalleRex.Tests.Programs;

/// <summary>Each program's start comes up and answers.</summary>
public class StartTests
{
	[Fact]
	public async Task WebPortalServer_ServesTheClientsIndexPage()
	{
		using var factory = new WebApplicationFactory<TalleRex.Core.WebPortal.Server.Program>();
		HttpClient client = factory.CreateClient();

		string index = await client.GetStringAsync("/");
		// A client route that the server doesn't know falls back to the same page.
		string deepLink = await client.GetStringAsync("/organizations/1");

		Assert.Contains("_framework/blazor.webassembly.js", index);
		Assert.Equal(index, deepLink);
	}

	[Fact]
	public async Task CoreServer_Answers()
	{
		using var factory = new WebApplicationFactory<TalleRex.Core.Server.Program>().WithWebHostBuilder(b => b.UseSetting("Security:Password", "s3cret"));
		HttpClient client = factory.CreateClient();
		client.DefaultRequestHeaders.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String("server:s3cret"u8.ToArray()));

		HttpResponseMessage response = await client.PostAsync("/AutoDiscovery/AuthenticationCheck", new StringContent("{}", System.Text.Encoding.UTF8, "application/json"));

		Assert.Equal(HttpStatusCode.OK, response.StatusCode);
	}

	[Fact]
	public async Task WebDavPortalServer_ServesTheClientsIndexPage()
	{
		using var factory = new WebApplicationFactory<TalleRex.Core.WebDavPortal.Server.Program>();
		HttpClient client = factory.CreateClient();

		string index = await client.GetStringAsync("/");
		// A client route that the server doesn't know falls back to the same page.
		string deepLink = await client.GetStringAsync("/storage/documents");
		// The toast script that the page loads for the components' JsHelper.
		string toast = await client.GetStringAsync("/_content/TalleRex.Core.WebPortal.Components/js/toast.js");

		Assert.Contains("_framework/blazor.webassembly.js", index);
		Assert.Contains("_content/TalleRex.Core.WebPortal.Components/js/toast.js", index);
		Assert.Contains("window.showToast", toast);
		Assert.Equal(index, deepLink);
	}

	[Fact]
	public async Task RdsWorker_RunsAPassAndStopsWhenCancelled()
	{
		var logs = new ListLogger();
		IConfiguration config = new ConfigurationBuilder()
			.AddInMemoryCollection(new Dictionary<string, string?> { ["Interval"] = "00:00:30" })
			.Build();
		var worker = new Worker(logs, config);

		await worker.StartAsync(CancellationToken.None);
		await Task.Delay(500);
		await worker.StopAsync(CancellationToken.None);

		Assert.Contains(logs.Messages, m => m.StartsWith("Worker running at:"));
		// No Servers section: only the local pass runs, and off Windows its registry failure is logged, not thrown.
		if (!OperatingSystem.IsWindows())
			Assert.Contains(logs.Messages, m => m.StartsWith("Error updating local settings"));
	}

	private sealed class ListLogger : ILogger<Worker>
	{
		public List<string> Messages { get; } = new();
		public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;
		public bool IsEnabled(LogLevel logLevel) => true;
		public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
		{
			lock (Messages) Messages.Add(formatter(state, exception));
		}
	}
}
