using System;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Users;

/// <summary>
/// The one place where a Users row becomes a <see cref="UserInfo"/> and back, shared by both halves of
/// <see cref="UserController"/>. The password hash and salt never leave the row: <see cref="UserInfo.Password"/> stays empty.
/// </summary>
internal static class UserMapping
{
    public static UserInfo ToUserInfo(this UsersEntity e)
    {
        if (e == null)
            return null;

        return new UserInfo
        {
            UserId = e.UserID,
            OwnerId = e.OwnerID ?? 0,
            RoleId = e.RoleID,
            StatusId = e.StatusID,
            LoginStatusId = e.LoginStatusID ?? 0,
            IsPeer = e.IsPeer,
            PeerRoleId = e.PeerRoleId ?? 0,
            // A peer acts for its owner; everyone else for itself.
            EffectiveUserId = e.IsPeer && e.OwnerID.HasValue ? e.OwnerID.Value : e.UserID,
            Username = e.Username,
            FirstName = e.FirstName,
            LastName = e.LastName,
            Email = e.Email,
            SecondaryEmail = e.SecondaryEmail,
            Created = e.Created ?? DateTime.MinValue,
            Changed = e.Changed ?? DateTime.MinValue,
            Comments = e.Comments,
            Address = e.Address,
            City = e.City,
            State = e.State,
            Country = e.Country,
            Zip = e.Zip,
            PrimaryPhone = e.PrimaryPhone,
            SecondaryPhone = e.SecondaryPhone,
            Fax = e.Fax,
            HtmlMail = e.HtmlMail ?? false,
            CompanyName = e.CompanyName,
            EcommerceEnabled = e.EcommerceEnabled ?? false,
            AdditionalParams = e.AdditionalParams,
            FailedLogins = e.FailedLogins ?? 0,
            SubscriberNumber = e.SubscriberNumber,
            PeerAllLocations = e.PeerAllLocations ?? false,
            TwoFactorProvider = e.TwoFactorProvider,
            PasswordChanged = e.PasswordChanged,
            LastLoginDate = e.LastLoginDate,
            PhotoFileId = e.PhotoFileId,
            ThumbnailFileId = e.ThumbnailFileId,
            RequireExternalLogin = e.RequireExternalLogin,
            NeedApproving = e.NeedApproving,
            PAMIdentity = e.PAMIdentity,
            ConnectWiseCompanyId = e.ConnectWiseCompanyId,
            HasAuthenticatorOtpSecret = !string.IsNullOrEmpty(e.AuthenticatorOtpSecret),
            RequireAuthorizationForSendingPasswords = e.RequireAuthorizationForSendingPasswords,
            UseDocNotesInAI = e.UseDocNotesInAI,
            // A password never set (a new install's serveradmin, an invited peer) must be chosen at the next sign-in.
            InitialIsPasswordMustResetInNextLogin = string.IsNullOrEmpty(e.Password)
        };
    }

    public static TinyUser ToTinyUser(this UsersEntity e)
        => e == null ? null : new TinyUser { UserId = e.UserID, Role = (UserRole)e.RoleID, UserName = e.Username, IsPeer = e.IsPeer };

    /// <summary>
    /// Copies the editable account fields of <paramref name="u"/> onto the row. Keys, owner, password, salt, tokens,
    /// login counters and creation date are left alone: they have their own members (MoveUser, ChangeUserPassword...).
    /// </summary>
    public static void CopyTo(this UserInfo u, UsersEntity e)
    {
        e.RoleID = u.RoleId;
        e.StatusID = u.StatusId;
        e.IsPeer = u.IsPeer;
        e.PeerRoleId = u.PeerRoleId > 0 ? u.PeerRoleId : null;
        e.Username = u.Username;
        e.FirstName = u.FirstName;
        e.LastName = u.LastName;
        e.Email = u.Email;
        e.SecondaryEmail = u.SecondaryEmail;
        e.Comments = u.Comments;
        e.Address = u.Address;
        e.City = u.City;
        e.State = u.State;
        e.Country = u.Country;
        e.Zip = u.Zip;
        e.PrimaryPhone = u.PrimaryPhone;
        e.SecondaryPhone = u.SecondaryPhone;
        e.Fax = u.Fax;
        e.HtmlMail = u.HtmlMail;
        e.CompanyName = u.CompanyName;
        e.EcommerceEnabled = u.EcommerceEnabled;
        e.AdditionalParams = u.AdditionalParams;
        e.SubscriberNumber = u.SubscriberNumber;
        e.PeerAllLocations = u.PeerAllLocations;
        e.TwoFactorProvider = u.TwoFactorProvider;
        // The portal's forms send 0 for "no picture".
        e.PhotoFileId = u.PhotoFileId > 0 ? u.PhotoFileId : null;
        e.ThumbnailFileId = u.ThumbnailFileId > 0 ? u.ThumbnailFileId : null;
        e.RequireExternalLogin = u.RequireExternalLogin;
        e.NeedApproving = u.NeedApproving;
        e.PAMIdentity = u.PAMIdentity;
        e.ConnectWiseCompanyId = u.ConnectWiseCompanyId;
        e.RequireAuthorizationForSendingPasswords = u.RequireAuthorizationForSendingPasswords;
        e.UseDocNotesInAI = u.UseDocNotesInAI;
    }

    /// <summary>A new row carrying <paramref name="u"/>'s fields, owned by <paramref name="ownerId"/>.</summary>
    public static UsersEntity ToEntity(this UserInfo u, int ownerId)
    {
        var e = new UsersEntity { OwnerID = ownerId > 0 ? ownerId : null, Created = DateTime.UtcNow, Changed = DateTime.UtcNow };
        u.CopyTo(e);
        return e;
    }
}
