using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace TalleRex.Core.WebPortal.Dto.Auth
{
    /// <summary>
    /// Positional codes; Success is 0, the default value.
    /// </summary>
    public enum AuthResultCodeUi
    {
        Success,
        TwoFactorRequired,
        InvalidLoginPassword,
        InvalidTwoFactor,
        AccountIsBlocked,
        InvalidRecaprcha,
        PasswordExpired,
        NewPasswordInvalid,
        NewPasswordUsed,
        NewPasswordErrorSaving,
        PasswordChanged,
        FirstInstall,
        RequireExternalLogin,
        AuthenticatorOtpNotSetup,
        SuccessExternalLoginRequired,
        Error,
        // Names that the portal's login page and AuthController use for the codes above.
        NotInitialized = FirstInstall,
        Blocked = AccountIsBlocked,
        InvalidExternalAuth = RequireExternalLogin,
        InvalidRecaptcha = InvalidRecaprcha,
        BadParams = InvalidLoginPassword
    }

    public enum RestorePasswordResultCodeUi
    {
        Success,
        Used,
        Error,
        CodeExpired,
        InvalidRecaptcha,
        // Names that the portal's password reset page uses for the codes above: a null result is
        // General, an expired code forces a new verification.
        Ok = Success,
        General = Error,
        RecaptchaRequired = InvalidRecaptcha,
        ForceVerificationCode = CodeExpired
    }

    /// <summary>
    /// Each level includes the bits of the levels before it. Example: Delete is 15, so it contains
    /// View 1, Edit 3 and Add 7.
    /// </summary>
    [Flags]
    public enum RoleAccessTypeUi
    {
        None = 0,
        View = 1 << 0,
        Edit = View | 1 << 1,
        Add = Edit | 1 << 2,
        Delete = Add | 1 << 3,
        /// <summary>
        /// All is the same value as Delete.
        /// </summary>
        All = Delete,
        /// <summary>
        /// Yes/no permissions: Deny is no access (None) and Allow is the View bit that every granted level carries.
        /// </summary>
        Deny = None,
        Allow = View,
        /// <summary>
        /// Read (ReadOnly), Write, Create and FullAccess are the same levels as View, Edit, Add and All.
        /// </summary>
        Read = View,
        ReadOnly = View,
        Write = Edit,
        Create = Add,
        FullAccess = All,
        /// <summary>
        /// The flags the client's Authorize checks for its Write, Execute and Read access kinds
        /// (Edit, Add and View).
        /// </summary>
        WriteAllowed = Edit,
        ExecuteAllowed = Add,
        ReadAllowed = View,
        Full = All,
        VIEW = View,
        CanView = View,
        Access = View,
        CHANGE = Edit,
        CanCreate = Add,
        EditData = Edit,
        Update = Edit,
        List = View,
        /// <summary>
        /// ReadWrite is Edit; Control (taking over a running session, e.g. shadowing a remote desktop
        /// session) needs Edit too.
        /// </summary>
        ReadWrite = Edit,
        Control = Edit,
        /// <summary>
        /// Other names the page parts use: Modify is Edit, Crud is every level (All), and Use/UseAccess
        /// are the yes/no grant (Allow).
        /// </summary>
        Modify = Edit,
        Crud = All,
        Use = Allow,
        UseAccess = Allow,
        /// <summary>
        /// Names the WebPortal server uses: NoAccess, Hidden, Forbidden and NotAvailable are no access
        /// (None); Get, CanRead, User, Organization, ORGANIZATION_READ and Own (a view-only grant,
        /// which sees its own items only) are View; ReadEdit and ORGANIZATION_RW are Edit; Execute
        /// (as ExecuteAllowed) and ReadAdd are Add; DeleteData, ReadDelete, Uninstall and
        /// ORGANIZATION_READ_WRITE_DELETE are Delete; Administer is All.
        /// </summary>
        NoAccess = None,
        Hidden = None,
        Forbidden = None,
        NotAvailable = None,
        Get = View,
        CanRead = View,
        User = View,
        Organization = View,
        ORGANIZATION_READ = View,
        Own = View,
        ReadEdit = Edit,
        ORGANIZATION_RW = Edit,
        Execute = Add,
        ReadAdd = Add,
        DeleteData = Delete,
        ReadDelete = Delete,
        Uninstall = Delete,
        ORGANIZATION_READ_WRITE_DELETE = Delete,
        Administer = All,
        /// <summary>
        /// Names the account home page checks: UserElevated is the level above a plain user (User,
        /// View), which the reseller's home asks of its widgets' areas: Edit; Self, like Own, is the
        /// view grant on the user's own items: View.
        /// </summary>
        UserElevated = Edit,
        Self = View,
        /// <summary>
        /// The user roles page's letters: R (read) is View, X (execute, as ExecuteAllowed) is Add; the documents page's CRUD letters add U (Edit), C (Add) and D (Delete).
        /// </summary>
        R = View,
        X = Add,
        U = Edit,
        C = Add,
        D = Delete,
        /// <summary>
        /// Names the users' peer panels and the device settings use: Denied is no access (None); SeeOnly and Select
        /// are the view grant (View).
        /// </summary>
        Denied = None,
        SeeOnly = View,
        Select = View,
        /// <summary>The organization's domain names page: managing (deleting) a domain is Delete.</summary>
        Manage = Delete
    }

    /// <summary>
    /// NoneCode is 0, the default value.
    /// </summary>
    public enum TwoFactorProviders
    {
        NoneCode,
        SmsCode,
        EmailCode,
        OneTimePassword
    }
}
