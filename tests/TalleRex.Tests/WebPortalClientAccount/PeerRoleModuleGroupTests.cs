using Bunit;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Client.Pages.Account.PeerRoles.Components;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Tests.WebPortalClientAccount;

/// <summary>Peer role module table (part 052): which permission cells a module's PermType offers.</summary>
public class PeerRoleModuleGroupTests : BunitContext
{
	public PeerRoleModuleGroupTests()
	{
		JSInterop.Mode = JSRuntimeMode.Loose;
		Services.AddLocalization();
	}

	[Fact]
	public void FullOffersAllFourCellsReadOnlyViewPublicAccessOnlyCreate()
	{
		var cut = Render<ModuleGroup>(p => p
			.Add(x => x.Title, "Modules")
			.Add(x => x.Modules, new List<PeerRoleModuleModelUi>
			{
				new() { DisplayName = "Full", PermType = PeerPermTypeUi.Full },
				new() { DisplayName = "Read", PermType = PeerPermTypeUi.Read },
				new() { DisplayName = "Public", PermType = PeerPermTypeUi.PublicAccess },
			}));

		var filled = cut.FindAll("tbody tr").Select(row =>
			row.QuerySelectorAll("td.peer-role-perm-cell").Select(td => td.ChildElementCount > 0).ToArray()).ToArray();

		Assert.Equal([true, true, true, true], filled[0]);
		Assert.Equal([true, false, false, false], filled[1]);
		Assert.Equal([false, false, true, false], filled[2]);
	}
}
