using Microsoft.AspNetCore.Http;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Documentation.Documents;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// The documentation menu: an entry needs its feature on for the effective user and its quota in the
/// space; assets are not for an administrator's view and privileged access is for a customer's only.
/// </summary>
public class DocumentationMenuBuilderTests
{
	// Assets, documents and notes are on; notes have no quota, passwords have a quota but are off.
	// No control of this menu names a permission, so no peer role service is asked.
	private static (DocumentationMenuBuilder, OrganizationServiceFakes) Builder()
	{
		var fakes = new OrganizationServiceFakes()
			.On("DocumentationEnabled", new DocumentationEnabled { Assets = true, Documents = true, Notes = true })
			.On("GetPackageContext", new PackageContext
			{
				GroupsArray = [],
				QuotasArray = new[] { "Assets", "Documents", "Passwords" }.Select(q => new QuotaValueInfo { QuotaName = "Documentation." + q, QuotaAllocatedValue = 1 }).ToArray()
			});
		var accessor = new HttpContextAccessor { HttpContext = new DefaultHttpContext() };
		return (new DocumentationMenuBuilder(new Keys<DocumentationMenuBuilder>(), null!, accessor, fakes.Provider, new PackageContextService(fakes.Provider, accessor)), fakes);
	}

	[Fact]
	public async Task Entries_need_the_feature_and_the_quota_and_follow_the_viewed_role()
	{
		// A peer of user 3 viewing customer 9: the features are those of user 3.
		var peer = new UserInfo { UserId = 40, OwnerId = 3, IsPeer = true, Role = UserRole.Reseller };
		var (builder, fakes) = Builder();
		var menu = await builder.Build(peer, new UserInfo { UserId = 9, Role = UserRole.User }, 12);
		Assert.Equal(3, fakes.ArgsOf("DocumentationEnabled")[0]);
		Assert.Equal(new[] { Control.DocumentationAssetManager_AssetIndex, Control.DocumentationDocuments_Index,
			Control.DocumentationPrivilegedAccessManagement_Index }.Select(c => UrlInfo.BuildUrl(c, 9)), menu!.Items.Select(i => i.Url));

		// An administrator's own view: no assets nor privileged access.
		var admin = new UserInfo { UserId = 1, Role = UserRole.Administrator };
		menu = await Builder().Item1.Build(admin, admin, 12);
		Assert.Equal([UrlInfo.BuildUrl(Control.DocumentationDocuments_Index, 1)], menu!.Items.Select(i => i.Url));

		// No space: no menu, not even privileged access.
		Assert.Null(await Builder().Item1.Build(admin, new UserInfo { UserId = 9, Role = UserRole.User }, null));
	}
}
