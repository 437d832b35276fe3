/*
 * Implements IHomeController on the client side, forwarding user home-page operations as POSTs to
 * routes under Account/Home through ProxyBase's Post helpers. These operations cover summaries,
 * status, hosting spaces, edit details, widget settings, invitations and reseller changes. Each
 * operation has a plain overload and one that adds an optional cancellation token and timeout, and
 * both build the same route from nameof, so the URL follows the method name. Single values are
 * posted directly, while several values are packed into an anonymous object whose property names
 * come from the parameter names.
 */
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.Core.WebPortal.Dto.Users;
using System;
using System.Data;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Account
{
    /// <summary>
    /// Implements the same interface it proxies, so callers typed against IHomeController can
    /// receive this class.
    /// </summary>
    public class HomeProxy: ProxyBase<IHomeController>, IHomeController
    {
        /// <summary>
        /// Hands the factory and the navigation manager to ProxyBase, and nothing else is stored
        /// here.
        /// </summary>
        public HomeProxy(IHttpClientFactory httpClientFactory, Microsoft.AspNetCore.Components.NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }

        /// <summary>
        /// The nullable userId is posted as a bare value, and the proxy does not swap a null for a
        /// default.
        /// </summary>
        public async Task<UsersSummary> GetUsersSummary(int? userId)
        {
            return await Post<UsersSummary>("Account/Home/" + nameof(GetUsersSummary) , userId);
        }

        public async Task<UsersSummary> GetUsersSummary(int? userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UsersSummary>("Account/Home/" + nameof(GetUsersSummary), userId, cancellationToken, timeout);
        }
        public async Task<bool> ShowUserIcons(int? userId) 
        {
            return await Post<bool>("Account/Home/" + nameof(ShowUserIcons), userId);
        }

        public async Task<bool> ShowUserIcons(int? userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("Account/Home/" + nameof(ShowUserIcons), userId, cancellationToken, timeout);
        }
        /// <summary>
        /// Packs the two values as { userId, status }, so renaming either parameter renames the
        /// field that is sent.
        /// </summary>
        public async Task ChangeUserStatus(int userId, UserStatusUi status)
        {
            await Post("Account/Home/" + nameof(ChangeUserStatus), new { userId, status });
        }

        public async Task ChangeUserStatus(int userId, UserStatusUi status, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Account/Home/" + nameof(ChangeUserStatus), new { userId, status }, cancellationToken, timeout);
        }
        /// <summary>
        /// Asks Post for a System.Data.DataTable, so the result arrives as rows and columns rather
        /// than a typed DTO.
        /// </summary>
        public async Task<DataTable> GetHostingSpaces(int? userId)
        {
            return await Post<DataTable>("Account/Home/" + nameof(GetHostingSpaces), userId);
        }

        public async Task<DataTable> GetHostingSpaces(int? userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<DataTable>("Account/Home/" + nameof(GetHostingSpaces), userId, cancellationToken, timeout);
        }
        /// <summary>
        /// Returns the same model type that UpdateUserEditDetails sends back, so an edit can load,
        /// change and resubmit one object.
        /// </summary>
        public async Task<UserPeerEditDetailsModel> GetUserEditDetails(int userId)
        {
            return await Post<UserPeerEditDetailsModel>("Account/Home/" + nameof(GetUserEditDetails), userId);
        }

        public async Task<UserPeerEditDetailsModel> GetUserEditDetails(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserPeerEditDetailsModel>("Account/Home/" + nameof(GetUserEditDetails), userId, cancellationToken, timeout);
        }
        /// <summary>
        /// Takes no user id and posts an empty anonymous object, so the request still has a body
        /// but names no user.
        /// </summary>
        public async Task<UserPeerEditDetailsModel> GetEffectiveUserEditDetails() 
        {
            return await Post<UserPeerEditDetailsModel>("Account/Home/" + nameof(GetEffectiveUserEditDetails), new { });
        }

        public async Task<UserPeerEditDetailsModel> GetEffectiveUserEditDetails(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<UserPeerEditDetailsModel>("Account/Home/" + nameof(GetEffectiveUserEditDetails), new { }, cancellationToken, timeout);
        }

        /// <summary>
        /// Reads the settings that SaveUserWidgetSettings writes for the same userId.
        /// </summary>
        public async Task<WidgetSettingsUi> GetUserWidgetSettings(int userId)
        {
            return await Post<WidgetSettingsUi>("Account/Home/" + nameof(GetUserWidgetSettings), userId);
        }

        public async Task<WidgetSettingsUi> GetUserWidgetSettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<WidgetSettingsUi>("Account/Home/" + nameof(GetUserWidgetSettings), userId, cancellationToken, timeout);
        }
        /// <summary>
        /// Sends { userId, settings } as one object, with the whole WidgetSettingsUi inside it.
        /// </summary>
        public async Task SaveUserWidgetSettings(int userId, WidgetSettingsUi settings)
        {
            await Post("Account/Home/" + nameof(SaveUserWidgetSettings), new { userId, settings });
        }

        public async Task SaveUserWidgetSettings(int userId, WidgetSettingsUi settings, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Account/Home/" + nameof(SaveUserWidgetSettings), new { userId, settings }, cancellationToken, timeout);
        }
        /// <summary>
        /// Returns nothing, so a caller who needs the settings after the reset must call
        /// GetUserWidgetSettings again.
        /// </summary>
        public async Task ResetUserWidgetViewSettings(int userId)
        {
            await Post("Account/Home/" + nameof(ResetUserWidgetViewSettings), userId);
        }

        public async Task ResetUserWidgetViewSettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Account/Home/" + nameof(ResetUserWidgetViewSettings), userId, cancellationToken, timeout);
        }
        /// <summary>
        /// The flag is sent next to the id as { userId, selfCreatedUser }, and the proxy does not
        /// read it.
        /// </summary>
        public async Task InviteUser(int userId, bool selfCreatedUser)
        {
            await Post("Account/Home/" + nameof(InviteUser), new { userId, selfCreatedUser });
        }

        public async Task InviteUser(int userId, bool selfCreatedUser, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Account/Home/" + nameof(InviteUser), new { userId, selfCreatedUser }, cancellationToken, timeout);
        }
        /// <summary>
        /// reasonReject is passed unchanged, with no check for empty or null text.
        /// </summary>
        public async Task RejectUser(int userId, string reasonReject)
        {
            await Post("Account/Home/" + nameof(RejectUser), new { userId, reasonReject });
        }

        public async Task RejectUser(int userId, string reasonReject, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Account/Home/" + nameof(RejectUser), new { userId, reasonReject }, cancellationToken, timeout);
        }
        /// <summary>
        /// Both ids are plain ints, so the compiler accepts them in either order, and the payload
        /// names them selectedUserId and ownerId.
        /// </summary>
        public async Task UpdateUserReseller(int selectedUserId, int ownerId, Dto.Users.UserSpacesUi userSpaces)
        {
            await Post("Account/Home/" + nameof(UpdateUserReseller), new { selectedUserId, ownerId, userSpaces });
        }

        public async Task UpdateUserReseller(int selectedUserId, int ownerId, Dto.Users.UserSpacesUi userSpaces, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Account/Home/" + nameof(UpdateUserReseller), new { selectedUserId, ownerId, userSpaces }, cancellationToken, timeout);
        }
        /// <summary>
        /// Posts the model itself as the body, not wrapped in an anonymous object.
        /// </summary>
        public async Task UpdateUserEditDetails(UserPeerEditDetailsModel user) 
        {
            await Post("Account/Home/" + nameof(UpdateUserEditDetails), user);
        }

        public async Task UpdateUserEditDetails(UserPeerEditDetailsModel user, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Account/Home/" + nameof(UpdateUserEditDetails), user, cancellationToken, timeout);
        }
    }
}
