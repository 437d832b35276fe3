using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.ExchangePolicy.Components;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>Exchange policy's additional-group editor (part 016): a saved group (id above 0) gets Update and
/// Cancel instead of Add, and Cancel reports no id to the parent without updating.</summary>
public class AdditionalGroupEditorTests : BunitContext
{
	public AdditionalGroupEditorTests()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Services.AddLocalization();
	}

	[Fact]
	public void SavedGroupCancelReportsNoIdAndUpdatesNothing()
	{
		var updated = false;
		var cancelled = new List<int?>();

		var cut = Render<AdditionalGroupEditor>(p => p
			.Add(x => x.Model, new AdditionalGroupUi { GroupId = 4, GroupName = "Sales" })
			.Add(x => x.OnUpdate, (AdditionalGroupUi _) => updated = true)
			.Add(x => x.OnCancel, (int? id) => cancelled.Add(id)));
		var buttons = cut.FindAll("button");
		Assert.Equal(2, buttons.Count);
		buttons[1].Click();

		Assert.Equal(new int?[] { null }, cancelled);
		Assert.False(updated);
	}
}
