using System.Reflection;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using EditDetails = TalleRex.Core.WebPortal.Client.Pages.Account.Home.EditDetails;

namespace TalleRex.Tests.WebPortalPages;

/// <summary>The account home's EditDetails link (UserDetailsHome_EditDetails) leads to the edit-details page (052).</summary>
public class AccountEditDetailsAddressTests
{
	[Fact]
	public void TheEditDetailsLink_IsTheRouteOfTheEditDetailsPage()
	{
		Assert.Contains(typeof(EditDetails).GetCustomAttributes<RouteAttribute>(), r => r.Template.TrimStart('/') == UrlInfo.BuildUrl(Control.UserDetailsHome_EditDetails));
	}
}
