using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Storage;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebDavPortal.Client.ApiProxies;

/// <summary>
/// Client-side proxy for feed app availability API.
/// </summary>
public class FeedAppsProxy : ProxyBase<IFeedAppsController>, IFeedAppsController
{
	/// <summary>
	/// Initializes an instance of the <see cref="FeedAppsProxy"/> class.
	/// </summary>
	public FeedAppsProxy(
		IHttpClientFactory httpClientFactory,
		NavigationManager navigationManager)
		: base(httpClientFactory, navigationManager)
	{}

	/// <inheritdoc />
	public async Task<FeedAppDto[]> GetFeedApps()
		=> await this.Post<FeedAppDto[]>("FeedApps/GetFeedApps", new { }, default, default);

	/// <inheritdoc />
	public async Task<FeedAppDto[]> GetFeedApps(CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<FeedAppDto[]>("FeedApps/GetFeedApps", new { }, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<bool> IsRemoteAppsAvailable()
		=> await this.Post<bool>("FeedApps/IsRemoteAppsAvailable", new { }, default, default);

	/// <inheritdoc />
	public async Task<bool> IsRemoteAppsAvailable(CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<bool>("FeedApps/IsRemoteAppsAvailable", new { }, cancellationToken, timeout);
}
