/*
 * Supplies Blazor's authentication state by asking the server API for the current user and turning
 * the answer into a ClaimsPrincipal with a Name claim plus the user's own claims.
 * GetAuthenticationStateAsync caches the state after the first successful request. Login and
 * Logout call the API, then NotifyAuthenticationStateChanged, which recomputes the state and
 * raises the change event only when the user name differs. The currentUser field holds an
 * authenticated user so later lookups skip the API; Logout and ResetCurrentUser clear it. Disposal
 * releases the JS interop object and any .NET object reference.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Auth;
using System.Security.Claims;

namespace TalleRex.Core.WebPortal.Client.Services;

[InnerJsVersion("2")]
public class AuthStateProvider : AuthenticationStateProvider, IAsyncDisposable, IDisposable
{
    private readonly IAuthController api;
    private readonly IInnerJS<AuthStateProvider> js;
    private readonly IConfiguration configuration;
    private readonly NavigationManager _nav;
    
    private AuthUser? currentUser;

    private DotNetObjectReference<AuthStateProvider>? _dotNetObjRef;
    private AuthenticationState? _authState;

    /// <summary>
    /// Created lazily on first read and kept until Dispose(true) releases it and sets the field
    /// back to null.
    /// </summary>
    private DotNetObjectReference<AuthStateProvider> DotNetObjRef => _dotNetObjRef ??= DotNetObjectReference.Create(this);

    public AuthStateProvider(IAuthController api, IInnerJS<AuthStateProvider> js, IConfiguration configuration,
        NavigationManager navigation)
    {
        this.api = api;
        this.js = js;
        this.configuration = configuration;
        _nav = navigation;
    }
    
    /// <summary>
    /// Failed is true when the request for the current user could not be made.
    /// </summary>
    private async Task<(AuthenticationState State, bool Failed)> GetAuthenticationStateInternal()
    {
        // An identity built without an authentication type reports IsAuthenticated as false, so
        // the principal stays anonymous unless the user is authenticated and has a name.
        var identity = new ClaimsIdentity();
        var failed = false;
        try
        {
            var user = await GetCurrentUser();
            if (user.IsAuthenticated && user.UserName is not null)
            {
                var claims = new[]
                    {
                        new Claim(ClaimTypes.Name, user.UserName),
                    }.Concat(
                        user.Claims.Select(c => new Claim(c.Key, c.Value)));
                
                // A non-empty authentication type is what makes this identity count as
                // authenticated.
                identity = new ClaimsIdentity(claims, "Server authentication");
            }
        }
        catch (HttpRequestException ex)
        {
            Console.WriteLine("Request failed:" + ex);
            // Only HttpRequestException is caught and flagged as a failure; any other exception
            // propagates to the caller.
            failed = true;
        }

        // On failure the returned state is anonymous, and the flag lets callers tell that apart
        // from a real logged-out answer.
        return (new AuthenticationState(new ClaimsPrincipal(identity)), failed);
    }

    public override async Task<AuthenticationState> GetAuthenticationStateAsync()
    {
        // Computed once a request succeeds; later changes arrive only through NotifyAuthenticationStateChanged.
        if (_authState != null)
        {
            return _authState;
        }

        var (state, failed) = await GetAuthenticationStateInternal();
        // A failed request leaves the cache empty, so the next call retries instead of keeping an
        // anonymous state.
        if (!failed)
        {
            _authState = state;
        }

        return state;
    }

    public async Task<AuthUser?> GetCurrentUser()
    {
        // Only an authenticated result is reused; an unauthenticated or null result makes every
        // call ask the API again.
        if (currentUser?.IsAuthenticated == true)
        {
            return currentUser;
        }

        currentUser = await api.CurrentUserInfo();        
        return currentUser;
    }

    public async Task<bool> IsMicrosoftAuthenticated()
    {
        return await api.IsMicrosoftAuthenticated();
    }

    public async Task Logout()
    {
        await api.Logout();
        // Clearing the cached user makes the following state check ask the server again.
        currentUser = null;

        await NotifyAuthenticationStateChanged();
    }

    public async Task<AuthResultUi> Login(AuthLoginUi? data)
    {
        // A null request or an empty login or password returns Error without calling the API or
        // touching the state.
        if (data == null || string.IsNullOrEmpty(data.Login) || string.IsNullOrEmpty(data.Password))
        {
            return new AuthResultUi
            {
                Result = AuthResultCodeUi.Error
            };
        }

        var result = await api.Login(data);
        await NotifyAuthenticationStateChanged();
        return result;
    }

    public async Task NotifyAuthenticationStateChanged()
    {
        var (state, _) = await GetAuthenticationStateInternal();
        // Only names are compared. For example, null becoming "alice" after login, or "alice"
        // becoming null after logout, raises the event, while new claims under the same name do
        // not.
        if (state?.User?.Identity?.Name != _authState?.User?.Identity?.Name)
        {
            _authState = state;
            // The base method pushes the new state to every subscriber of
            // AuthenticationStateChanged.
            NotifyAuthenticationStateChanged(Task.FromResult(state));
        }
    }

    public async ValueTask DisposeAsync()
    {
        // JS cleanup is awaited first, then the same synchronous cleanup that Dispose runs.
        await DisposeAsyncCore().ConfigureAwait(false);

        Dispose(true);
        GC.SuppressFinalize(this);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Managed references are released only on the disposing path.
        if (!disposing)
        {
            return;
        }

        _dotNetObjRef?.Dispose();
        _dotNetObjRef = null;
    }

    protected virtual async ValueTask DisposeAsyncCore()
    {
        await js.DisposeAsync();
    }

    public void ResetCurrentUser()
    {
        // Forces the next GetCurrentUser call to fetch the user from the API.
        currentUser = null;
    }
}
