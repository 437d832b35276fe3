namespace TalleRex.Core.WebDavPortal.Controllers
{
    using TalleRex.Core.WebDavPortal.Dto.Account;

    /// <summary>
    /// Actions of the WebDavPortal server's UsersController (the signed-in user's profile and sign-in settings), called by the client through its proxy.
    /// </summary>
    public interface IUsersController
    {
        Task<CountryUi[]> GetAllCountries();

        Task<string?> GetCurrentUserImage();

        Task<AccountEdit> GetProfile();

        Task<CurrentUserProfileUi> GetCurrentUserProfile();

        Task<MfaStatusUi> GetMfaStatus();

        Task UpdateProfile(AccountEdit model);

        Task<StateUi[]> GetStatesByCountry(string countryCode);

        Task<string?> GetDefaultCountry();

        Task<string?> GetExternalLoginIdentity();

        Task<bool> GetTwoFactorRequired();

        Task<bool> IsExternalLoginEnabled();

        Task DissociateExternalLogin();

        Task<AuthOtpSetupUi?> GetAuthOtpSetup();

        Task<bool> SetAuthOtpSetup(string secret, int? confirmCode);

        Task ResetAuthOtpSetup();

        Task<bool> HasAuthOtp();

        Task ChangePassword(string oldPassword, string newPassword);

        Task<bool> IsValidPhone(string phone, string countryCode);

        Task<VerifiedIdStatusUi> GetVerifiedIdStatus();

        Task<VerifiedIdStatusUi> CreateVerifiedIdIssuanceRequest();

        Task ResetVerifiedId();

        Task<bool> IsVerifiedIdAvailable();
    }
}
