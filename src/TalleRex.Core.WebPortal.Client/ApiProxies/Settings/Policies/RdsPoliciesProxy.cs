/*
 * Implements IRdsPoliciesController on the client by forwarding every call to the inherited Post
 * helper, so this class keeps no state and adds no logic beyond building a route and a body. Each
 * route is Settings/Policies/RdsPolicies/ followed by nameof of the calling method. Each operation
 * comes as a pair of overloads that differ only in whether a cancellation token and timeout are
 * passed on. Get methods send the bare userId as the body, while Save methods wrap userId and
 * model in an anonymous object. The generic type given to Post is the type the caller gets back.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV.Rds;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies;

/// <summary>
/// Gets Post from ProxyBase, whose type argument is the same IRdsPoliciesController interface this
/// class implements, so callers can depend on the interface and receive this proxy.
/// </summary>
public class RdsPoliciesProxy : ProxyBase<IRdsPoliciesController>, IRdsPoliciesController
{
	#region Public and private methods

	/// <summary>
	/// Only hands the HTTP client factory and navigation manager to ProxyBase; nothing is stored or
	/// configured in this class itself.
	/// </summary>
	public RdsPoliciesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
	{
	}

	/// <summary>
	/// The route segment comes from nameof, so renaming this method also changes the route it posts
	/// to, even though no string literal here mentions the name.
	/// </summary>
	public async Task<IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi>> GetRdsCustomDefaultsSettings(int userId)
	{
		return await Post<IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi>>(
			$"Settings/Policies/RdsPolicies/{nameof(GetRdsCustomDefaultsSettings)}",
			userId);
	}

	/// <summary>
	/// Same request as the overload above; the nullable cancellationToken and timeout are forwarded
	/// unchanged, and how a null value is treated is up to Post.
	/// </summary>
	public async Task<IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi>> GetRdsCustomDefaultsSettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi>>(
			$"Settings/Policies/RdsPolicies/{nameof(GetRdsCustomDefaultsSettings)}",
			userId,
			cancellationToken,
			timeout);
	}

	public async Task<SettingsRdsDefaults> GetRdsDefaultsSettings(int userId)
	{
		return await Post<SettingsRdsDefaults>(
			$"Settings/Policies/RdsPolicies/{nameof(GetRdsDefaultsSettings)}",
			userId);
	}

	public async Task<SettingsRdsDefaults> GetRdsDefaultsSettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<SettingsRdsDefaults>(
			$"Settings/Policies/RdsPolicies/{nameof(GetRdsDefaultsSettings)}",
			userId,
			cancellationToken,
			timeout);
	}

	/// <summary>
	/// The body is the plain int userId, not an object with a userId member, which differs from the
	/// shape the Save methods below send.
	/// </summary>
	public async Task<SettingsRdsPolicy> GetRdsPolicySettings(int userId)
	{
		return await Post<SettingsRdsPolicy>(
			$"Settings/Policies/RdsPolicies/{nameof(GetRdsPolicySettings)}",
			userId);
	}

	public async Task<SettingsRdsPolicy> GetRdsPolicySettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<SettingsRdsPolicy>(
			$"Settings/Policies/RdsPolicies/{nameof(GetRdsPolicySettings)}",
			userId,
			cancellationToken,
			timeout);
	}

	public async Task<SettingsRdsProfileDisks> GetRdsProfileDisksSettings(int userId)
	{
		return await Post<SettingsRdsProfileDisks>(
			$"Settings/Policies/RdsPolicies/{nameof(GetRdsProfileDisksSettings)}",
			userId);
	}

	public async Task<SettingsRdsProfileDisks> GetRdsProfileDisksSettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<SettingsRdsProfileDisks>(
			$"Settings/Policies/RdsPolicies/{nameof(GetRdsProfileDisksSettings)}",
			userId,
			cancellationToken,
			timeout);
	}

	/// <summary>
	/// The anonymous object takes its member names from the parameter names, so the body has
	/// members userId and model; renaming either parameter renames that member in the body too.
	/// </summary>
	public async Task<IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi>> SaveRdsCustomDefaultsSettings(
		int userId,
		IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi> model)
	{
		return await Post<IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi>>(
			$"Settings/Policies/RdsPolicies/{nameof(SaveRdsCustomDefaultsSettings)}",
			new { userId, model });
	}

	public async Task<IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi>> SaveRdsCustomDefaultsSettings(int userId,
		IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi> model, CancellationToken? cancellationToken,
		TimeSpan? timeout)
	{
		return await Post<IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi>>(
			$"Settings/Policies/RdsPolicies/{nameof(SaveRdsCustomDefaultsSettings)}",
			new { userId, model },
			cancellationToken, 
			timeout);
	}

	/// <summary>
	/// Returns what Post yields as SettingsRdsDefaults, not the model passed in, so a caller that
	/// needs the resulting settings should read the returned value.
	/// </summary>
	public async Task<SettingsRdsDefaults> SaveRdsDefaultsSettings(int userId, SettingsRdsDefaults model)
	{
		return await Post<SettingsRdsDefaults>(
			$"Settings/Policies/RdsPolicies/{nameof(SaveRdsDefaultsSettings)}",
			new { userId, model });
	}

	public async Task<SettingsRdsDefaults> SaveRdsDefaultsSettings(int userId, SettingsRdsDefaults model, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<SettingsRdsDefaults>(
			$"Settings/Policies/RdsPolicies/{nameof(SaveRdsDefaultsSettings)}",
			new { userId, model },
			cancellationToken,
			timeout);
	}

	/// <summary>
	/// Same body shape as the other Save methods: userId plus model, with only the route and the
	/// generic type changing.
	/// </summary>
	public async Task<SettingsRdsPolicy> SaveRdsPolicySettings(int userId, SettingsRdsPolicy model)
	{
		return await Post<SettingsRdsPolicy>(
			$"Settings/Policies/RdsPolicies/{nameof(SaveRdsPolicySettings)}",
			new { userId, model });
	}

	public async Task<SettingsRdsPolicy> SaveRdsPolicySettings(int userId, SettingsRdsPolicy model, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<SettingsRdsPolicy>(
			$"Settings/Policies/RdsPolicies/{nameof(SaveRdsPolicySettings)}",
			new { userId, model },
			cancellationToken,
			timeout);
	}

	public async Task<SettingsRdsProfileDisks> SaveRdsProfileDisksSettings(int userId, SettingsRdsProfileDisks model)
	{
		return await Post<SettingsRdsProfileDisks>(
			$"Settings/Policies/RdsPolicies/{nameof(SaveRdsProfileDisksSettings)}",
			new { userId, model });
	}

	/// <summary>
	/// Like every second overload in this class, it differs from the one above only by forwarding
	/// cancellationToken and timeout to Post.
	/// </summary>
	public async Task<SettingsRdsProfileDisks> SaveRdsProfileDisksSettings(int userId, SettingsRdsProfileDisks model, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<SettingsRdsProfileDisks>(
			$"Settings/Policies/RdsPolicies/{nameof(SaveRdsProfileDisksSettings)}",
			new { userId, model },
			cancellationToken,
			timeout);
	}

	#endregion
}
