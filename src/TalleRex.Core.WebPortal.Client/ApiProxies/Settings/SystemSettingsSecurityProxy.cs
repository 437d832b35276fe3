/*
 * Lets client code call the security settings controller contract as if it were local: each method
 * becomes an HTTP POST made through the ProxyBase helpers on a fixed route of the form
 * Settings/SystemSettingsSecurity/ plus the method name. Each operation comes as a pair of
 * overloads, where the short one forwards null for both the cancellation token and the timeout and
 * the long one passes the caller's values through. Operations that take no input send a fresh
 * empty object as the body.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings
{
    /// <summary>
    /// Implements the same interface it hands to the base as its type argument, so it can stand in
    /// wherever that controller contract is injected.
    /// </summary>
    public class SystemSettingsSecurityProxy : ProxyBase<ISystemSettingsSecurityController>, ISystemSettingsSecurityController
    {
        public SystemSettingsSecurityProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager)
        {
        }

        public async Task<SecurityImprovementModel> GetSecurityImprovementModel()
        {
            return await Post<SecurityImprovementModel>("Settings/SystemSettingsSecurity/GetSecurityImprovementModel", new object(), null, null);
        }

        /// <summary>
        /// Calling this with a null token and a null timeout is identical to the shorter overload,
        /// which forwards exactly those two nulls.
        /// </summary>
        public async Task<SecurityImprovementModel> GetSecurityImprovementModel(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<SecurityImprovementModel>("Settings/SystemSettingsSecurity/GetSecurityImprovementModel", new object(), cancellationToken, timeout);
        }

        public async Task SaltAllPasswords()
        {
            await Post("Settings/SystemSettingsSecurity/SaltAllPasswords", new object(), null, null);
        }

        public async Task SaltAllPasswords(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/SystemSettingsSecurity/SaltAllPasswords", new object(), cancellationToken, timeout);
        }

        /// <summary>
        /// The password string itself is the request body instead of an empty object, and the
        /// result is read through PostNullable rather than Post.
        /// </summary>
        public async Task<SecurityImprovementModel> CreateMasterKey(string passwordString)
        {
            return await PostNullable<SecurityImprovementModel>("Settings/SystemSettingsSecurity/CreateMasterKey", passwordString, null, null);
        }

        public async Task<SecurityImprovementModel> CreateMasterKey(string passwordString, CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<SecurityImprovementModel>("Settings/SystemSettingsSecurity/CreateMasterKey", passwordString, cancellationToken, timeout);
        }

        public async Task<bool> AreAllPasswordsSalted()
        {
            return await Post<bool>("Settings/SystemSettingsSecurity/AreAllPasswordsSalted", new object(), null, null);
        }

        public async Task<bool> AreAllPasswordsSalted(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await Post<bool>("Settings/SystemSettingsSecurity/AreAllPasswordsSalted", new object(), cancellationToken, timeout);
        }

        public async Task ConvertEncryption()
        {
            await Post("Settings/SystemSettingsSecurity/ConvertEncryption", new object(), null, null);
        }

        public async Task ConvertEncryption(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            await Post("Settings/SystemSettingsSecurity/ConvertEncryption", new object(), cancellationToken, timeout);
        }

        /// <summary>
        /// Takes no input, yet like CreateMasterKey it reads the model through PostNullable, while
        /// GetSecurityImprovementModel reads the same type through Post.
        /// </summary>
        public async Task<SecurityImprovementModel> EncryptMoreFields()
        {
            return await PostNullable<SecurityImprovementModel>("Settings/SystemSettingsSecurity/EncryptMoreFields", new object(), null, null);
        }

        public async Task<SecurityImprovementModel> EncryptMoreFields(CancellationToken? cancellationToken, TimeSpan? timeout)
        {
            return await PostNullable<SecurityImprovementModel>("Settings/SystemSettingsSecurity/EncryptMoreFields", new object(), cancellationToken, timeout);
        }
    }
}
