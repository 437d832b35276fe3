using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client.Services;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>TelemetrySignalRService against a telemetry hub stand-in on loopback.</summary>
public class TelemetrySignalRServiceTests
{
	[Fact]
	public async Task AFailedFirstHubSubscribeIsMadeAgainByTheNextSubscriber()
	{
		var builder = WebApplication.CreateBuilder();
		builder.WebHost.UseUrls("http://127.0.0.1:0");
		builder.Services.AddSignalR();
		builder.Services.AddSingleton<SubscribeCalls>();
		await using var app = builder.Build();
		app.MapPost("api/telemetry/authorize/{deviceId:int}", (int deviceId) => Results.Json(new { token = "token-" + deviceId }));
		app.MapHub<RefusesFirstSubscribeHub>("/hubs/telemetry");
		await app.StartAsync();
		var url = app.Urls.First() + "/";
		var calls = app.Services.GetRequiredService<SubscribeCalls>();
		await using var service = new TelemetrySignalRService(new BaseNavigation(url), new HttpClient { BaseAddress = new Uri(url) });

		await Assert.ThrowsAsync<HubException>(() => service.SubscribeAsync(3, _ => { }));
		await service.SubscribeAsync(3, _ => { });

		Assert.Equal(2, calls.Count);
	}

	private sealed class SubscribeCalls
	{
		public int Count;
	}

	private sealed class RefusesFirstSubscribeHub(SubscribeCalls calls) : Hub
	{
		public void SubscribeToDevice(int deviceId, string authToken)
		{
			if (Interlocked.Increment(ref calls.Count) == 1)
				throw new HubException("refused");
		}
	}

	private sealed class BaseNavigation : NavigationManager
	{
		public BaseNavigation(string baseUri) => Initialize(baseUri, baseUri);
	}
}
