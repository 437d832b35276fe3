namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// A user or peer account of the control panel. Role, Status and LoginStatus are the typed views of
/// RoleId, StatusId and LoginStatusId; UserName is the same value as Username.
/// </summary>
public class UserInfo : ITinyUser
{
    public UserInfo() { }

    /// <summary>A shallow copy of another user, on which the menu sets a peer's lesser role.</summary>
    public UserInfo(UserInfo source)
    {
        foreach (var p in typeof(UserInfo).GetProperties().Where(p => p.CanRead && p.CanWrite))
            p.SetValue(this, p.GetValue(source));
    }

    public int UserId { get; set; }
    public int OwnerId { get; set; }
    public int RoleId { get; set; }
    public int StatusId { get; set; }
    public int LoginStatusId { get; set; }
    public bool IsPeer { get; set; }
    public int PeerRoleId { get; set; }
    public int EffectiveUserId { get; set; }
    public string Username { get; set; }
    public string Password { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Email { get; set; }
    public string SecondaryEmail { get; set; }
    public DateTime Created { get; set; }
    public DateTime Changed { get; set; }
    public string Comments { get; set; }
    public string Address { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string Country { get; set; }
    public string Zip { get; set; }
    public string PrimaryPhone { get; set; }
    public string SecondaryPhone { get; set; }
    public string Fax { get; set; }
    public bool HtmlMail { get; set; }
    public string CompanyName { get; set; }
    public bool EcommerceEnabled { get; set; }
    public string AdditionalParams { get; set; }
    public int FailedLogins { get; set; }
    public string SubscriberNumber { get; set; }
    public bool PeerAllLocations { get; set; }
    public string? TwoFactorProvider { get; set; }
    public DateTime? PasswordChanged { get; set; }
    public DateTime? LastLoginDate { get; set; }
    public int? PhotoFileId { get; set; }
    public int? ThumbnailFileId { get; set; }
    public bool RequireExternalLogin { get; set; }
    public bool NeedApproving { get; set; }
    public string PAMIdentity { get; set; }
    public List<int> PAMIdentityGroups { get; set; }
    public List<string> PimEligibleRolesAndGroups { get; set; }
    public string ConnectWiseCompanyId { get; set; }
    public bool HasAuthenticatorOtpSecret { get; set; }
    public bool RequireAuthorizationForSendingPasswords { get; set; }
    public bool UseDocNotesInAI { get; set; }
    public bool InitialIsPasswordMustResetInNextLogin { get; set; }

    public UserRole Role
    {
        get => (UserRole)RoleId;
        set => RoleId = (int)value;
    }

    public UserStatus Status
    {
        get => (UserStatus)StatusId;
        set => StatusId = (int)value;
    }

    public UserLoginStatus LoginStatus
    {
        get => (UserLoginStatus)LoginStatusId;
        set => LoginStatusId = (int)value;
    }

    public string UserName
    {
        get => Username;
        set => Username = value;
    }
    public string Organization { get; set; }
    public string PeerRoles { get; set; }
    public string PeerScopes { get; set; }
    public string PrimaryEmailAddress { get; set; }

    /// <summary>The typed view of TwoFactorProvider (held by name); empty or unknown names are None.</summary>
    public TwoFactorProvider GetTwoFactorProviderTyped()
        => Enum.TryParse(TwoFactorProvider, true, out TwoFactorProvider provider) ? provider : Users.TwoFactorProvider.None;

    /// <summary>The user's id under the name the WebPortal server's callers use; the same value as UserId.</summary>
    public int Id => UserId;

    /// <summary>First and last name joined by a space, trimmed when either is missing.</summary>
    public string GetFullName()
        => $"{FirstName} {LastName}".Trim();
}
