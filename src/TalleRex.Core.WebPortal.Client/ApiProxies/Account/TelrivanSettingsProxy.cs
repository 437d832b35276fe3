/*
 * Forwards settings reads and writes to the server through the Post helpers inherited from
 * ProxyBase. Each operation has a plain overload and a second one that also hands an optional
 * cancellation token and timeout to Post. The get and update calls wrap userId and packageId in an
 * anonymous object, the bot policy check posts the bare user id, and the search check posts an
 * empty object.
 */
using System.Threading;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Telrivan;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Account;

/// <summary>
/// Client-side implementation of the settings controller interface: every call is sent as a POST to
/// a route of the form "Account/TelrivanSettings/&lt;method name&gt;", so renaming a method here
/// does not rename the server endpoint.
/// </summary>
public class TelrivanSettingsProxy : ProxyBase<ITelrivanSettingsController>, ITelrivanSettingsController
{
    /// <summary>
    /// Passes both dependencies straight to the base class; the proxy keeps no state of its own.
    /// </summary>
    public TelrivanSettingsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(
        httpClientFactory, navigationManager)
    {
    }

    public async Task<TelrivanUi> GetTelrivanSettings(int userId, int packageId)
    {
        // Anonymous member names come from the parameter names, so renaming userId or packageId
        // changes the object handed to Post.
        return await Post<TelrivanUi>("Account/TelrivanSettings/GetTelrivanSettings", new { userId, packageId });
    }

    public async Task<TelrivanUi> GetTelrivanSettings(int userId, int packageId, CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<TelrivanUi>("Account/TelrivanSettings/GetTelrivanSettings", new { userId, packageId }, cancellationToken, timeout);
    }

    public async Task UpdateTelrivanSettings(int userId, int packageId, TelrivanUi telrivan)
    {
        // Only the update overloads send the settings body, named telrivan alongside the two ids.
        await Post("Account/TelrivanSettings/UpdateTelrivanSettings", new { userId, packageId, telrivan});
    }

    public async Task UpdateTelrivanSettings(int userId, int packageId, TelrivanUi telrivan, CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        await Post("Account/TelrivanSettings/UpdateTelrivanSettings", new { userId, packageId, telrivan }, cancellationToken, timeout);
    }

    public async Task<bool> IsBotPolicyEnabled(int userId)
    {
        // Unlike the other calls, the user id is posted as a bare int rather than wrapped in an
        // object.
        return await Post<bool>("Account/TelrivanSettings/IsBotPolicyEnabled", userId);
    }

    public async Task<bool> IsBotPolicyEnabled(int userId, CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<bool>("Account/TelrivanSettings/IsBotPolicyEnabled", userId, cancellationToken, timeout);
    }

    public async Task<bool> IsAzureTicketSearchConfigured()
    {
        // An empty anonymous object serves as the body because this check takes no arguments.
        return await Post<bool>("Account/TelrivanSettings/IsAzureTicketSearchConfigured", new {});
    }

    public async Task<bool> IsAzureTicketSearchConfigured(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("Account/TelrivanSettings/IsAzureTicketSearchConfigured", new { }, cancellationToken, timeout);
    }
}
