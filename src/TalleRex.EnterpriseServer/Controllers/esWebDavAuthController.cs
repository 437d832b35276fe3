using System;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Auth;
using TalleRex.Providers.Base.Common;

namespace TalleRex.EnterpriseServer.Controllers
{
    public class esWebDavAuthController
    {
        private readonly IWebDavAuthController _webDavAuth;

        public esWebDavAuthController(IWebDavAuthController webDavAuth)
        {
            _webDavAuth = webDavAuth;
        }

        public ExternalAuthResult ExternalLogin(ExternalLoginType type, KeyValue[] args)
        {
            return _webDavAuth.ExternalLogin(type, args);
        }

        public WebDavAuthResult Login(WebDavAuthLogin data)
        {
            return _webDavAuth.Login(data);
        }

        public AuthResultBase<UserPasswordPolicy> GetPasswordPolicy(string username, string code, string recaptcha, string ip)
        {
            return _webDavAuth.GetPasswordPolicy(username, code, recaptcha, ip);
        }

        public UserPasswordPolicy GetPasswordPolicyForAuthenticatedUser(int itemId)
        {
            return _webDavAuth.GetPasswordPolicyForAuthenticatedUser(itemId);
        }

        public AuthResultBase<ReissueRestoreCodeResult> ReissuePasswordRestoreCode(string username, string code, string recaptcha, string ip)
        {
            return _webDavAuth.ReissuePasswordRestoreCode(username, code, recaptcha, ip);
        }

        public AuthResultBase<RestorePasswordResultCode> RestorePassword(string username, string code, string password, string recaptcha, string ip)
        {
            return _webDavAuth.RestorePassword(username, code, password, recaptcha, ip);
        }

        public AuthResultBase<bool> SendPasswordRestoreCode(string username, UserPasswordRestoreType type, string recaptcha, string ip)
        {
            return _webDavAuth.SendPasswordRestoreCode(username, type, recaptcha, ip);
        }

        public AuthResultBase<UserPasswordRestoreTypeAddress[]> GetPasswordRestoreTypes(string username, string recaptcha, string ip)
        {
            return _webDavAuth.GetPasswordRestoreTypes(username, recaptcha, ip);
        }

        public string? GenerateChatBeaconIntegrationScriptWebDavPortal(WebDavLoginUserInfo userInfo)
        {
            return _webDavAuth.GenerateChatBeaconIntegrationScriptWebDavPortal(userInfo);
        }
    }
}
