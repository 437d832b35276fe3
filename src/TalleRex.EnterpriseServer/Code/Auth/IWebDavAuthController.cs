using System;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.Common;

namespace TalleRex.EnterpriseServer.Code.Auth
{
    public interface IWebDavAuthController
    {
        ExternalAuthResult ExternalLogin(ExternalLoginType type, KeyValue[] args);
        WebDavAuthResult Login(WebDavAuthLogin data);
        AuthResultBase<UserPasswordPolicy> GetPasswordPolicy(string username, string code, string recaptcha, string ip);
        UserPasswordPolicy GetPasswordPolicyForAuthenticatedUser(int itemId);
        AuthResultBase<ReissueRestoreCodeResult> ReissuePasswordRestoreCode(string username, string code, string recaptcha, string ip);
        AuthResultBase<RestorePasswordResultCode> RestorePassword(string username, string code, string password, string recaptcha, string ip);
        AuthResultBase<bool> SendPasswordRestoreCode(string username, UserPasswordRestoreType type, string recaptcha, string ip);
        AuthResultBase<UserPasswordRestoreTypeAddress[]> GetPasswordRestoreTypes(string username, string recaptcha, string ip);
        string? GenerateChatBeaconIntegrationScriptWebDavPortal(WebDavLoginUserInfo userInfo);
    }
}
