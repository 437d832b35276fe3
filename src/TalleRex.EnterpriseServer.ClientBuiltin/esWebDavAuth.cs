/*
 * Exposes WebDAV sign-in, password-policy, password-restore and chat-script operations as
 * task-returning methods. The constructor wraps the given IWebDavAuthController in a new
 * esWebDavAuthController. Each method then runs the matching synchronous controller call on the
 * thread pool with Task.Run and awaits its result. The only state is that one controller, which
 * every call shares, and the class itself imposes no call order.
 */
using System;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Auth;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.Common;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esWebDavAuth
    {
        /// <summary>
        /// Set once in the constructor and readonly, so every method works through the same
        /// controller instance for the object's lifetime.
        /// </summary>
        private readonly esWebDavAuthController _base;

        /// <summary>
        /// Each instance builds its own controller around the supplied interface, so separate
        /// instances share state only through that interface object.
        /// </summary>
        public esWebDavAuth(IWebDavAuthController webDavAuth)
        {
            _base = new esWebDavAuthController(webDavAuth);
        }

        public async Task<ExternalAuthResult> ExternalLoginAsync(ExternalLoginType type, KeyValue[] args)
        {
            // Task.Run keeps the blocking controller call off the caller's thread, and an
            // exception thrown inside it is rethrown at the await.
            return await Task.Run(() => { return _base.ExternalLogin(type, args); });
        }

        public async Task<WebDavAuthResult> LoginAsync(WebDavAuthLogin data)
        {
            return await Task.Run(() => { return _base.Login(data); });
        }

        public async Task<AuthResultBase<UserPasswordPolicy>> GetPasswordPolicyAsync(string username, string code, string recaptcha, string ip)
        {
            return await Task.Run(() => { return _base.GetPasswordPolicy(username, code, recaptcha, ip); });
        }

        public async Task<UserPasswordPolicy> GetPasswordPolicyForAuthenticatedUserAsync(int itemId)
        {
            return await Task.Run(() => { return _base.GetPasswordPolicyForAuthenticatedUser(itemId); });
        }

        public async Task<AuthResultBase<ReissueRestoreCodeResult>> ReissuePasswordRestoreCodeAsync(string username, string code, string recaptcha, string ip)
        {
            return await Task.Run(() => { return _base.ReissuePasswordRestoreCode(username, code, recaptcha, ip); });
        }

        public async Task<AuthResultBase<RestorePasswordResultCode>> RestorePasswordAsync(string username, string code, string password, string recaptcha, string ip)
        {
            return await Task.Run(() => { return _base.RestorePassword(username, code, password, recaptcha, ip); });
        }

        public async Task<AuthResultBase<bool>> SendPasswordRestoreCodeAsync(string username, UserPasswordRestoreType type, string recaptcha, string ip)
        {
            return await Task.Run(() => { return _base.SendPasswordRestoreCode(username, type, recaptcha, ip); });
        }

        public async Task<AuthResultBase<UserPasswordRestoreTypeAddress[]>> GetPasswordRestoreTypesAsync(string username, string recaptcha, string ip)
        {
            return await Task.Run(() => { return _base.GetPasswordRestoreTypes(username, recaptcha, ip); });
        }

        /// <summary>
        /// The result may be null, and it is passed to the caller unchanged.
        /// </summary>
        public async Task<string?> GenerateChatBeaconIntegrationScriptWebDavPortalAsync(WebDavLoginUserInfo userInfo)
        {
            return await Task.Run(() => { return _base.GenerateChatBeaconIntegrationScriptWebDavPortal(userInfo); });
        }
    }
}
