using System.Net;
using System.Reflection;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Tests.WebPortalClient;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Asset action pages (part 037): opening one writes its status for the asset of the query, then returns
/// to the current user's asset list.</summary>
public class AssetActionPagesTests : BunitContext
{
	private static readonly List<object?[]> Calls = new();

	public AssetActionPagesTests()
	{
		Calls.Clear();
		JSInterop.Mode = JSRuntimeMode.Loose;
		var server = new FakeServer(HttpStatusCode.OK, """{"IsAuthenticated":true,"UserName":"ann","UserId":42}""");
		Services.AddSingleton(new AuthStateProvider(new AuthProxy(server, new TestNavigation()), null!, null!, new TestNavigation()));
		Services.AddSingleton(DispatchProxy.Create<IAssetManagerAssetsController, RecordingController>());
	}

	[Fact]
	public void DecommissionMarksTheAssetDecommissionedAndGoesBackToTheList()
	{
		var navigation = Services.GetRequiredService<NavigationManager>();
		navigation.NavigateTo(navigation.GetUriWithQueryParameter("id", 7));

		Render<Decommission>();

		var call = Assert.Single(Calls);
		Assert.Equal(new object?[] { 7, AssetDispositionStatusUi.Decommissioned }, call);
		Assert.EndsWith("documentation/assets/index?userId=42", navigation.Uri, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>Records SetInactiveAsset, the only call the action pages make.</summary>
	public class RecordingController : DispatchProxy
	{
		protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
		{
			if (targetMethod?.Name != nameof(IAssetManagerAssetsController.SetInactiveAsset))
				throw new InvalidOperationException(targetMethod?.Name);
			Calls.Add(args);
			return Task.CompletedTask;
		}
	}
}
