using System.Reflection;
using System.Reflection.Emit;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Server.Services.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// Every Control field that a menu builder adds leads to a page of the client: its address (UrlInfo.BuildUrl) is a
/// route of the client's assemblies. The fields are those that the builders' code reads (their methods and the
/// state machines of their async methods); the entries whose pages no part holds are the README's.
/// </summary>
public class MenuBuilderAddressesTests
{
	// The README's list of what stays out: no part holds their pages.
	private static readonly Control[] NoPage =
	[
		Control.SpaceOdbc_Index, Control.SpaceSharePointSites_Index, Control.SpaceSharePointUsers_Index,
		Control.SpaceVPS2016_VdcExternalNetwork, Control.SpaceVPS2016_VdcManagementNetwork, Control.SpaceVPS2016_VdcPrivateNetwork,
		Control.UserAccountPolicySettings_AssetManagerDeviceMappingIndex, Control.UsersInvitations_Index, Control.SpaceExchangeServer_ActiveUserRequests,
		Control.SpaceExchangeServer_SharepointSitecollections, Control.SpaceExchangeServer_SharepointStorageUsage, Control.SpaceExchangeServer_SharepointStorageSettings,
		Control.SpaceExchangeServer_SharepointEnterpriseSitecollections, Control.SpaceExchangeServer_SharepointEnterpriseStorageUsage,
		Control.SpaceExchangeServer_SharepointEnterpriseStorageSettings
	];

	private static readonly Dictionary<short, OpCode> OpCodesByValue = typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static)
		.Select(f => (OpCode)f.GetValue(null)!).ToDictionary(o => o.Value);

	internal static IEnumerable<FieldInfo> FieldsRead(MethodBase method)
	{
		var il = method.GetMethodBody()?.GetILAsByteArray() ?? [];
		for (var i = 0; i < il.Length;)
		{
			var op = il[i] == 0xFE ? OpCodesByValue[(short)(0xFE00 | il[i + 1])] : OpCodesByValue[il[i]];
			i += op.Size;
			if (op == OpCodes.Ldsfld)
			{
				FieldInfo? field = null;
				try { field = method.Module.ResolveField(BitConverter.ToInt32(il, i)); } catch (ArgumentException) { }
				if (field != null)
					yield return field;
			}
			i += op.OperandType switch
			{
				OperandType.InlineNone => 0,
				OperandType.ShortInlineBrTarget or OperandType.ShortInlineI or OperandType.ShortInlineVar => 1,
				OperandType.InlineVar => 2,
				OperandType.InlineI8 or OperandType.InlineR => 8,
				OperandType.InlineSwitch => 4 + 4 * BitConverter.ToInt32(il, i),
				_ => 4
			};
		}
	}

	internal static bool Answers(string template, string url)
	{
		var route = template.Trim('/').Split('/');
		var path = url.Split('?')[0].Split('/');
		return route.Length == path.Length && route.Zip(path).All(s => s.First.StartsWith('{') || string.Equals(s.First, s.Second, StringComparison.OrdinalIgnoreCase));
	}

	[Fact]
	public void Every_control_that_a_menu_builder_adds_leads_to_a_route_of_the_client()
	{
		var flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
		var builders = typeof(WebMenuBuilder).Assembly.GetTypes()
			.Where(t => (t.DeclaringType ?? t).Name.EndsWith("MenuBuilder", StringComparison.Ordinal));
		var controls = builders
			.SelectMany(t => t.GetMethods(flags).Cast<MethodBase>().Concat(t.GetConstructors(flags)))
			.SelectMany(FieldsRead)
			.Where(f => f.FieldType == typeof(Control))
			.Select(f => (Name: f.Name, Control: (Control)f.GetValue(null)!))
			.DistinctBy(f => f.Name)
			.Where(f => !NoPage.Contains(f.Control))
			.ToArray();

		var routes = new[] { typeof(TalleRex.Core.WebPortal.Client.Pages.Index).Assembly, typeof(TalleRex.Core.WebPortal.Components.FormControls.Button.Button).Assembly }
			.SelectMany(a => a.GetTypes())
			.SelectMany(t => t.GetCustomAttributes<RouteAttribute>(false))
			.Select(r => r.Template)
			.ToArray();

		// The organization, web and settings menus' entries of the issue among them.
		Assert.Contains(controls, c => c.Name == nameof(Control.SpaceExchangeServer_CreateOrganization));
		Assert.Contains(controls, c => c.Name == nameof(Control.SpaceWebIPAddresses_Index));
		Assert.Contains(controls, c => c.Name == nameof(Control.UserRoleTemplates_Index));
		Assert.All(controls, c => Assert.True(routes.Any(r => Answers(r, UrlInfo.BuildUrl(c.Control))), $"{c.Name}: {UrlInfo.BuildUrl(c.Control)}"));
	}
}
