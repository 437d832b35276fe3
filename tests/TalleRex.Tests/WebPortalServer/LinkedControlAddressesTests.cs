using System.Reflection;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Server.Services.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Every Control field that reaches a link through a component's parameter (AddControl, EditControl, SettingsControl,
/// RestoreControl), a tab list, a variable or a breadcrumb leads to a page of the client: the fields that those
/// components', tab lists' and breadcrumbs' code reads give a route of the client's assemblies, save the README's list
/// of fields that no part holds a page for.
/// </summary>
public class LinkedControlAddressesTests
{
	// The README's list: no part holds their pages (or they are tabs chosen by a query, or dialog titles).
	private static readonly Control[] NoPage =
	[
		Control.DocumentationAssetManager_AssetEditPasswords, Control.DocumentationAssetManager_AssetEditNotes,
		Control.Ecommerce_Transactions, Control.Ecommerce_SubscriptionsTransactions, Control.Ecommerce_PaymentProfiles, Control.Ecommerce_SubscriptionsAddons,
		Control.Ecommerce_TransactionsEdit, Control.Ecommerce_SubscriptionsTransactionsEdit, Control.SpaceExchangeServer_O365DomainVerification,
		Control.UserAccountPolicySettings_AssetManagerDeviceMappingIndex
	];

	// The components, tab lists, variables and breadcrumbs that hand the fields on.
	private static readonly string[] LinkTypes =
	[
		"Pages.Organizations.ExchangeServer.Mailboxes.EditMailboxHelper", "Pages.Organizations.Organization.DeletedUsers.DeletedUserTabs",
		"Pages.Settings.Servers.EditServerComponents.ServerTools", "Pages.Organizations.ExchangeOnline.DistributionList.SharedControls.DListTabs",
		"Pages.Organizations.ExchangeOnline.DynamicDistributionList.Edit.EditDistributionList`1",
		"Pages.Organizations.ExchangeServer.DynamicDistributionList.Edit.EditDistributionList`1",
		"Pages.Organizations.ExchangeServer.PublicFolders.EditPublicFolder`1", "Pages.Organizations.ExchangeServer.Contacts.EditContact`1",
		"Pages.Documentation.AssetManager.Assets.Components.AssetViewTabs",
		"Pages.Organizations.ExchangeServer.Disclaimers.Index", "Pages.Organizations.ExchangeServer.Disclaimers.Edit", "Pages.Organizations.ExchangeServer.Disclaimers.Users",
		"Pages.Organizations.ExchangeOnline.Disclaimer.Index", "Pages.Organizations.ExchangeOnline.Disclaimer.Edit", "Pages.Organizations.ExchangeOnline.Disclaimer.Users",
		"Pages.Organizations.ExchangeServer.Mailboxes.Signature.Index", "Pages.Organizations.ExchangeOnline.Signature.Index",
		"Pages.Organizations.ExchangeOnline.Signature.Edit", "Pages.Organizations.ExchangeOnline.Signature.Users",
		"Pages.Organizations.ExchangeServer.MailboxRules.Index", "Pages.Organizations.ExchangeOnline.MailboxRules.Index",
		"Pages.Databases.MySql.AddEdit", "Pages.Databases.SqlServer.AddEdit", "Pages.Databases.SqlServerLinux.AddEdit",
		"Pages.Dashboards.DiskSpaceDashboard.DiskSpaceDashboardPanel", "Pages.Dashboards.BandwidthDashboard.BandwidthDashboardPanel",
		"Pages.Ecommerce.TransactionsTab", "Pages.Ecommerce.Subscriptions.SubscriptionDetailsTab",
		"Pages.Organizations.Organization.ActiveUsers.SharedControls.GeneralSettings"
	];

	[Fact]
	public void Every_control_that_a_component_tab_list_or_breadcrumb_is_handed_leads_to_a_route_of_the_client()
	{
		var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
		var client = typeof(TalleRex.Core.WebPortal.Client.Pages.Index).Assembly;
		var types = client.GetTypes().Where(t => LinkTypes.Any(n => (t.DeclaringType ?? t).FullName == "TalleRex.Core.WebPortal.Client." + n))
			.Concat(typeof(BreadcrumbBuilder).Assembly.GetTypes().Where(t => (t.DeclaringType ?? t) == typeof(BreadcrumbBuilder)))
			.ToArray();
		Assert.Equal(LinkTypes.Length, types.Select(t => t.DeclaringType ?? t).Distinct().Count() - 1);
		var controls = types
			.SelectMany(t => t.GetMethods(flags).Cast<MethodBase>().Concat(t.GetConstructors(flags)))
			.SelectMany(MenuBuilderAddressesTests.FieldsRead)
			.Where(f => f.FieldType == typeof(Control))
			.Select(f => (Name: f.Name, Control: (Control)f.GetValue(null)!))
			.DistinctBy(f => f.Name)
			.Where(f => !NoPage.Contains(f.Control))
			.ToArray();

		var routes = new[] { client, typeof(TalleRex.Core.WebPortal.Components.FormControls.Button.Button).Assembly }
			.SelectMany(a => a.GetTypes())
			.SelectMany(t => t.GetCustomAttributes<RouteAttribute>(false))
			.Select(r => r.Template)
			.ToArray();

		// The disclaimers' add button, an Exchange Server mailbox's tab and the disk space dashboard's eye icon among them.
		Assert.Contains(controls, c => c.Name == nameof(Control.SpaceExchangeServer_DisclaimerAdd));
		Assert.Contains(controls, c => c.Name == nameof(Control.SpaceExchangeServer_MailboxMailflow));
		Assert.Contains(controls, c => c.Name == nameof(Control.DiskspaceReport_CustomerEdit));
		// An organization user's General tab's "Reset password".
		Assert.Contains(controls, c => c.Name == nameof(Control.SpaceExchangeServer_UserResetPassword));
		Assert.All(controls, c => Assert.True(routes.Any(r => MenuBuilderAddressesTests.Answers(r, UrlInfo.BuildUrl(c.Control))), $"{c.Name}: {UrlInfo.BuildUrl(c.Control)}"));
	}
}
