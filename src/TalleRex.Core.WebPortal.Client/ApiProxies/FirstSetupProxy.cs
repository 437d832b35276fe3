using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.FirstSetup;
using TalleRex.Core.WebPortal.Dto.Shared;
using Microsoft.AspNetCore.Components;
using System;

namespace TalleRex.Core.WebPortal.Client.ApiProxies
{
    /// <summary>
    /// Implements IFirstSetupController so setup pages can work against the interface while calls
    /// go to the server.
    /// </summary>
    public class FirstSetupProxy : ProxyBase<IFirstSetupController>, IFirstSetupController
    {
        public FirstSetupProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// Returns the same ProxyStepModel type that SetProxySettings sends, so a caller can load,
        /// edit and post back one object.
        /// </summary>
        public async Task<ProxyStepModel> GetProxySettings()
        => await Post<ProxyStepModel>("FirstSetup/GetProxySettings", new { });

        public async Task<ProxyStepModel> GetProxySettings(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ProxyStepModel>("FirstSetup/GetProxySettings", new { }, cancellationToken, timeout);

        /// <summary>
        /// The model is the whole body, not wrapped in an anonymous object.
        /// </summary>
        public async Task SetProxySettings(ProxyStepModel model)
        => await Post("FirstSetup/SetProxySettings", model);

        public async Task SetProxySettings(ProxyStepModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("FirstSetup/SetProxySettings", model, cancellationToken, timeout);

        /// <summary>
        /// The anonymous object's property names, username and newPassword, come from the parameter
        /// names.
        /// </summary>
        public async Task ChangeUserFirstUsernameAndPassword(string username, string newPassword)
        => await Post("FirstSetup/ChangeUserFirstUsernameAndPassword", new { username, newPassword });

        public async Task ChangeUserFirstUsernameAndPassword(string username, string newPassword, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("FirstSetup/ChangeUserFirstUsernameAndPassword", new { username, newPassword }, cancellationToken, timeout);

        public async Task<bool> MasterKeyExists()
        => await Post<bool>("FirstSetup/MasterKeyExists", new { });

        public async Task<bool> MasterKeyExists(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("FirstSetup/MasterKeyExists", new { }, cancellationToken, timeout);

        /// <summary>
        /// The password goes as a bare string body rather than a named property.
        /// </summary>
        public async Task CreateMasterKey(string password)
        => await Post("FirstSetup/CreateMasterKey", password);

        public async Task CreateMasterKey(string password, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("FirstSetup/CreateMasterKey", password, cancellationToken, timeout);

        /// <summary>
        /// The reply is an UpdateStepModel rather than a bare version string.
        /// </summary>
        public async Task<UpdateStepModel> GetLatestVersionNumber()
        => await Post<UpdateStepModel>("FirstSetup/GetLatestVersionNumber", new { });

        public async Task<UpdateStepModel> GetLatestVersionNumber(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<UpdateStepModel>("FirstSetup/GetLatestVersionNumber", new { }, cancellationToken, timeout);

        public async Task<bool> CheckHasCryptoKeyForUpgrade()
        => await Post<bool>("FirstSetup/CheckHasCryptoKeyForUpgrade", new { });

        public async Task<bool> CheckHasCryptoKeyForUpgrade(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("FirstSetup/CheckHasCryptoKeyForUpgrade", new { }, cancellationToken, timeout);

        public async Task<bool> AreAllPasswordsSalted()
        => await Post<bool>("FirstSetup/AreAllPasswordsSalted", new { });

        public async Task<bool> AreAllPasswordsSalted(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("FirstSetup/AreAllPasswordsSalted", new { }, cancellationToken, timeout);

        /// <summary>
        /// Posts an empty body and reads no result; AreAllPasswordsSalted is the way to learn the
        /// outcome.
        /// </summary>
        public async Task SaltAllPasswords()
        => await Post("FirstSetup/SaltAllPasswords", new { });

        public async Task SaltAllPasswords(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("FirstSetup/SaltAllPasswords", new { }, cancellationToken, timeout);

        public async Task<bool> IsFirstInstallCheck()
        => await Post<bool>("FirstSetup/IsFirstInstallCheck", new { });

        public async Task<bool> IsFirstInstallCheck(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("FirstSetup/IsFirstInstallCheck", new { }, cancellationToken, timeout);

        /// <summary>
        /// Keyed by a bare integer user id, unlike the Auth route, which takes a user name and
        /// code.
        /// </summary>
        public async Task<PasswordPolicy> GetPasswordPolicy(int userId)
        => await Post<PasswordPolicy>("FirstSetup/GetPasswordPolicy", (userId));

        public async Task<PasswordPolicy> GetPasswordPolicy(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<PasswordPolicy>("FirstSetup/GetPasswordPolicy", (userId), cancellationToken, timeout);
    }
}
