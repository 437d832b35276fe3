using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Global search results link to the page of the item found: the full type decides first, then
/// the column type, and anything else opens the space's home page.
/// </summary>
public class GlobalSearchHelperTests
{
	[Fact]
	public void A_found_item_links_to_the_page_its_full_type_or_column_type_names()
	{
		// Full type wins over column type: a peer opens the current user's peer editor with the peer's id.
		Assert.Equal(
			UrlInfo.BuildUrl(Control.UserPeers_Edit, 3, null, null, new QueryParams { { QueryParam.PeerId, "9" } }),
			GlobalSearchHelper.GetTextSearchItemAddress(new TextSearchItem { FullType = "accountpeer", ColumnType = "Domain", UserId = 9 }, 3));

		// Column type: a domain takes its item id as a query value, not as the organization.
		Assert.Equal(
			UrlInfo.BuildUrl(Control.SpaceDomains_EditItem, null, 4, null, new QueryParams { { QueryParam.SpaceDomains_EditItem_ItemId, "12" } }),
			GlobalSearchHelper.GetTextSearchItemAddress(new TextSearchItem { ColumnType = "Domain", PackageId = 4, ItemId = 12 }, 3));

		// Exchange accounts by their full type: a contact opens its settings with user and account, a deleted user without the user.
		Assert.Equal(
			UrlInfo.BuildUrl(Control.SpaceExchangeServer_ContactSettings, 2, 4, 12, new QueryParams { { QueryParam.SpaceExchangeServer_All_AccountId, "77" } }),
			GlobalSearchHelper.GetTextSearchItemAddress(new TextSearchItem { ColumnType = "ExchangeAccount", FullType = "Contact", UserId = 2, PackageId = 4, ItemId = 12, AccountId = 77 }, 3));
		Assert.Equal(
			UrlInfo.BuildUrl(Control.SpaceExchangeServer_ViewDeletedUser, null, 4, 12, new QueryParams { { QueryParam.SpaceExchangeServer_All_AccountId, "77" } }),
			GlobalSearchHelper.GetTextSearchItemAddress(new TextSearchItem { ColumnType = "ExchangeAccount", FullType = "DeletedUser", UserId = 2, PackageId = 4, ItemId = 12, AccountId = 77 }, 3));

		// Unknown or missing column type: the home page of the item's space.
		Assert.Equal(
			UrlInfo.BuildUrl(Control.SpaceHome_Index, packageId: 4),
			GlobalSearchHelper.GetTextSearchItemAddress(new TextSearchItem { PackageId = 4 }, 3));
		Assert.Throws<ArgumentNullException>(() => GlobalSearchHelper.GetTextSearchItemAddress(null, 3));
	}
}
