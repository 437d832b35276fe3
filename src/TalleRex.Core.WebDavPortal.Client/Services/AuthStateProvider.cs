/*
 * Supplies the Blazor authentication state from the server's current-user endpoint. GetCurrentUser
 * caches the user only while it is authenticated, so an unauthenticated answer is fetched again on
 * every call. Logout and InvalidateCurrentUser clear the cache, so the next state query goes back
 * to the server.
 */
using System.Net.Http;
using System.Security.Claims;
using Microsoft.AspNetCore.Components.Authorization;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Auth;

namespace TalleRex.Core.WebDavPortal.Client.Services
{
    public class AuthStateProvider : AuthenticationStateProvider
    {
        private readonly IAuthController _api;

        private AuthorizedUser? _currentUser;

        public async Task<AuthorizedUser> GetCurrentUser()
        {
            if (_currentUser != null && _currentUser.IsAuthenticated)
            {
                return _currentUser;
            }

            var cui = await _api.CurrentUserInfo();
            _currentUser = cui;

            return _currentUser;
        }

        public AuthStateProvider(IAuthController api)
        {
            _api = api;
        }

        public override async Task<AuthenticationState> GetAuthenticationStateAsync()
        {
            // An identity with no authentication type counts as unauthenticated, so this default
            // means anonymous.
            ClaimsIdentity identity = new ClaimsIdentity();
            try
            {
                var userInfo = await GetCurrentUser();
                if (userInfo.IsAuthenticated)
                {
                    if (userInfo.UserName != null)
                    {
                        var claims = new[] { new Claim(ClaimTypes.Name, userInfo.UserName) };
                        // Supplying an authentication type is what marks the identity
                        // authenticated; a user with no UserName stays anonymous even when the
                        // server reports it authenticated.
                        identity = new ClaimsIdentity(claims, "Server authentication");
                    }
                }
            }
            catch (HttpRequestException ex)
            {
                // Only HTTP failures fall back to the anonymous principal; other exceptions
                // propagate to the caller.
                Console.WriteLine("Request failed:" + ex.ToString());
            }

            return new AuthenticationState(new ClaimsPrincipal(identity));
        }

        public async Task Logout()
        {
            // Cleared before the server call, so a failed logout still forces a fresh lookup.
            _currentUser = null;
            await _api.Logout();
        }

        public void InvalidateCurrentUser() => _currentUser = null;

        public async Task<AuthResultUi> Login(LoginModel loginData)
        {
            return await _api.Login(loginData);
        }
    }
}
