using System.Reflection;
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>Azure Domain Service page (part 004): the status badge and the alert follow what the server says is
/// pending or provisioned; a failed load shows the retry state.</summary>
public class AzureDomainServicePageTests : BunitContext
{
	private static AzureDomainServiceModel? _answer;

	public AzureDomainServicePageTests()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Services.AddSingleton(DispatchProxy.Create<IAzureDomainServiceController, BindOnlyController>());
		ComponentFactories.AddStub<PageContainerExt>(ps => ps.Get(x => x.ChildContent));
	}

	[Fact]
	public void APendingCreateShowsThePendingBadgeAndAlert()
	{
		_answer = new AzureDomainServiceModel { DomainServicePendingVisible = true, RemoveDomainServiceVisible = true };

		var cut = Render<AzureDomainService>();

		Assert.Contains("ads-status--pending", cut.Find(".ads-header .ads-status").ClassName);
		Assert.NotEmpty(cut.FindAll(".ads-status-section"));
	}

	[Fact]
	public void AFailedLoadShowsTheErrorStateInsteadOfTheForm()
	{
		_answer = null;

		var cut = Render<AzureDomainService>();

		Assert.NotNull(cut.Find(".ads-error-state"));
		Assert.Empty(cut.FindAll(".ads-content"));
	}

	/// <summary>Answers BindAzureDomainServiceControls only (the page's load); a null answer fails the load.</summary>
	public class BindOnlyController : DispatchProxy
	{
		protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) =>
			targetMethod?.Name == nameof(IAzureDomainServiceController.BindAzureDomainServiceControls) && _answer != null
				? Task.FromResult(_answer)
				: throw new InvalidOperationException(targetMethod?.Name);
	}
}
