namespace TalleRex.Core.WebPortal.Controllers.Account
{
    using System;
    using System.Data;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
    using TalleRex.Core.WebPortal.Dto.Users;

    /// <summary>
    /// Actions of the WebPortal server's HomeController, called by the client through its proxy.
    /// </summary>
    public interface IHomeController
    {
        Task<UsersSummary> GetUsersSummary(int? userId);

        Task<bool> ShowUserIcons(int? userId);

        Task ChangeUserStatus(int userId, UserStatusUi status);

        Task<DataTable> GetHostingSpaces(int? userId);

        Task<UserPeerEditDetailsModel> GetUserEditDetails(int userId);

        Task<UserPeerEditDetailsModel> GetEffectiveUserEditDetails();

        Task<WidgetSettingsUi> GetUserWidgetSettings(int userId);

        Task SaveUserWidgetSettings(int userId, WidgetSettingsUi settings);

        Task ResetUserWidgetViewSettings(int userId);

        Task InviteUser(int userId, bool selfCreatedUser);

        Task RejectUser(int userId, string reasonReject);

        Task UpdateUserReseller(int selectedUserId, int ownerId, Dto.Users.UserSpacesUi userSpaces);

        Task UpdateUserEditDetails(UserPeerEditDetailsModel user);
    }
}
