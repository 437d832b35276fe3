namespace TalleRex.Core.WebPortal.Controllers
{
    using System;

    using TalleRex.Core.WebPortal.Dto.FirstSetup;
    using TalleRex.Core.WebPortal.Dto.Shared;

    /// <summary>
    /// Actions of the WebPortal server's FirstSetupController, called by the client through its proxy.
    /// </summary>
    public interface IFirstSetupController
    {
        Task<ProxyStepModel> GetProxySettings();

        Task SetProxySettings(ProxyStepModel model);

        Task ChangeUserFirstUsernameAndPassword(string username, string newPassword);

        Task<bool> MasterKeyExists();

        Task CreateMasterKey(string password);

        Task<UpdateStepModel> GetLatestVersionNumber();

        Task<bool> CheckHasCryptoKeyForUpgrade();

        Task<bool> AreAllPasswordsSalted();

        Task SaltAllPasswords();

        Task<bool> IsFirstInstallCheck();

        Task<PasswordPolicy> GetPasswordPolicy(int userId);
    }
}
