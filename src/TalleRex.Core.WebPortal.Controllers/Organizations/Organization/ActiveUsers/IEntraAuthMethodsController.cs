namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;

    /// <summary>
    /// Actions of the WebPortal server's EntraAuthMethodsController, called by the client through its proxy.
    /// </summary>
    public interface IEntraAuthMethodsController
    {
        Task<AuthMethodUi[]> GetUserAuthMethods(int orgItemId, int accountId);

        Task<EmailAuthMethodUi> CreateEmailAuthMethod(int orgItemId, int accountId, string emailAddress);

        Task DeleteEmailAuthMethod(int orgItemId, int accountId, string emailMethodId);

        Task<PhoneAuthMethodUi> CreatePhoneAuthMethod(int orgItemId, int accountId, string phoneNumber, AuthPhoneTypeUi phoneType);

        Task DeletePhoneAuthMethod(int orgItemId, int accountId, string phoneMethodId);

        Task PhoneAuthMethodEnableSmsSignIn(int orgItemId, int accountId, string phoneMethodId);

        Task PhoneAuthMethodDisableSmsSignIn(int orgItemId, int accountId, string phoneMethodId);

        Task<TemporaryAccessPassAuthMethodUi> CreateTemporaryAccessPassAuthMethod(int orgItemId, int accountId, int? lifeTimeMinutes, bool? isUsableOnce, DateTimeOffset? startDateTime);

        Task DeleteTemporaryAccessPassAuthMethod(int orgItemId, int accountId, string temporaryAccessPassMethodId);

        Task DeleteFido2AuthMethod(int orgItemId, int accountId, string methodId);

        Task DeleteMicrosoftAuthenticatorMethod(int orgItemId, int accountId, string methodId);

        Task DeleteSoftwareOathMethod(int orgItemId, int accountId, string methodId);

        Task DeleteWindowsHelloForBusinessMethod(int orgItemId, int accountId, string methodId);

        Task RevokeMfaSessions(int orgItemId, int accountId);
    }
}
